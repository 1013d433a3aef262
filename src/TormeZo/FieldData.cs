/*
 * Represents one cell of the betting grid, whose shown total is its typed amount plus a row part
 * and a column part pushed from the headers. Typing into a cell clears the row and column parts,
 * and a header update clears the typed part. The cell reports through the callback given at
 * construction: with its text and false on every value change unless blocked, and with an empty
 * string and true when clicked or selected by code. Construction attaches the listeners before
 * Initialize sets up the overlay, label and default colour.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TormeZo
{
    [Serializable]
    public class FieldData : FieldParentClass
    {
        public int columnAmount, rowAmount;

        /// <summary>
        /// Receives (cell, text, isSelection); isSelection is true for clicks and SelectField and
        /// false for text changes.
        /// </summary>
        private Action<FieldData, string, bool> _valueChangeCallBack;

        public FieldData(int m_index, 
                            TMP_InputField m_inputField, 
                            Action<FieldData, string, bool> m_valueChangeCallBack)
        {
            index = m_index;
            _valueChangeCallBack = m_valueChangeCallBack;
            inputField = m_inputField;

            enteredAmount = columnAmount = rowAmount = 0;

            AddListner();
            Initialize();
        }

        /// <summary>
        /// Focuses the input and reports a selection; arrow-key navigation in BettingFields comes
        /// through here.
        /// </summary>
        public void SelectField()
        {
            inputField.Select();
            _valueChangeCallBack?.Invoke(this, "",true);
        }

        /// <summary>
        /// Restores the default colour only when the input is empty.
        /// </summary>
        public void UnSelectField()
        {
            if (string.IsNullOrEmpty(inputField.text))
            {
                inputField.image.color = defaultColor;
            }
        }

        /// <summary>
        /// Only the onValueChanged listeners are cleared first, so calling this again adds more
        /// onEndEdit handlers and click entries. The input needs an EventTrigger component.
        /// </summary>
        public void AddListner()
        {
            inputField.onValueChanged.RemoveAllListeners();
            inputField.onEndEdit.AddListener(OnEndEditCheck);
            // Value changes go to OnEndEdit despite its name, while the end of editing goes to
            // OnEndEditCheck.
            inputField.onValueChanged.AddListener(OnEndEdit);


            EventTrigger trigger = inputField.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback.AddListener((eventData) => 
            {
                _valueChangeCallBack?.Invoke(this, "", true);
            });
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Loads a stored cell and its label, then refreshes the shown total.
        /// </summary>
        public void UpdateBetDetails(AllContestBetDetails.FielBetData betData,string fieldLabel)
        {
            rowAmount = betData.rowAmount;
            columnAmount = betData.columnAmount;
            enteredAmount = betData.enteredAmount;

            label.text = fieldLabel;

            UpdateText();
        }

        /// <summary>
        /// Two-digit index text, e.g. 7 gives "07" and 42 gives "42".
        /// </summary>
        public string GetNumber()
        {
            if(index < 10)
            {
                return "0" + index.ToString();
            }
            else
                return index.ToString();
        }

        public int GetTotalBet()
        {
            return columnAmount + rowAmount + enteredAmount;
        }

        /// <summary>
        /// Sets the typed part; the row and column parts are cleared only when asked.
        /// </summary>
        public void SetTotalBet(int amt, bool isResetRowColumnValue)
        {
            enteredAmount = amt;
            if (isResetRowColumnValue)
            {
                rowAmount = 0;
                columnAmount = 0;
            }
            UpdateText();
        }

        public void OnEndEdit(string m_enteredText)
        {
            // A blocked cell reports no value changes.
            if (isBlock) return;
            _valueChangeCallBack?.Invoke(this, m_enteredText, false);
        }

        public void OnEndEditCheck(string m_enteredText)
        {
            UnSelectField();
        }

        /// <summary>
        /// Turns typed text into the typed part, e.g. "25" gives enteredAmount 25 with the row and
        /// column parts cleared; empty text gives 0.
        /// </summary>
        public void OnFieldValueChanged(string m_enteredText)
        {
            rowAmount = 0;
            columnAmount = 0;

            if (!string.IsNullOrEmpty(m_enteredText))
            {
                enteredAmount = int.Parse(m_enteredText);
            }
            else
            {
                enteredAmount = 0;
            }

            UpdateText();
        }

        public void ResetBet()
        {
            enteredAmount = 0;
            rowAmount = 0;
            columnAmount = 0;
            UpdateText();
        }

        public void UpdateText()
        {
            int total = enteredAmount + columnAmount + rowAmount;
            UpdateText(total);
        }

        /// <summary>
        /// Header push, ignored on blocked cells. Otherwise it sets only the matching part and
        /// drops the typed part, e.g. a cell with 7 typed and a column part of 3 shows 10, and
        /// after a row push of 5 it shows 8.
        /// </summary>
        public void OnRowOrColumnValueUpdated(bool isRow,int m_enteredAmount)
        {
            if (isBlock) return;

            if (isRow)
            {
                rowAmount = m_enteredAmount;
            }
            else
            {
                columnAmount = m_enteredAmount;
            }
            enteredAmount = 0;
            UpdateText();
        }
    }
}
