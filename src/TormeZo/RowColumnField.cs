/*
 * Header field for one row or one column of the grid. Its typed amount is shown on the header and
 * pushed into each associated FieldData, which stores it as its row or column part and drops its
 * own typed part; blocked cells ignore the push. It reports through the construction callback with
 * its text and false on each value change, and with an empty string and true while selected.
 * GetTotalAssociatedBets sums only the typed parts of those cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TormeZo
{
    [Serializable]
    public class RowColumnField : FieldParentClass
    {
        public bool isRow;

        /// <summary>
        /// Receives (header, text, isSelection).
        /// </summary>
        private Action<RowColumnField, string, bool> _valueChangeCallBack;

        /// <summary>
        /// Cells this header feeds; isRow decides whether they get a row part or a column part.
        /// </summary>
        public List<FieldData> associatedFields;

        public Color defaultRCColor;

        public RowColumnField()
        {
        }

        public RowColumnField(TMP_InputField m_inputField,int m_index,bool m_isRow,List<FieldData> m_associatedFields, Action<RowColumnField, string, bool> m_valueChangeCallBack)
        {
            index = m_index;
            isRow = m_isRow;
            _valueChangeCallBack = m_valueChangeCallBack;
            associatedFields = m_associatedFields;
            inputField = m_inputField;
            // Captured before Initialize, which records the same image colour as defaultColor.
            defaultRCColor = inputField.image.color;
            enteredAmount = 0;
            AddListner();
            Initialize();
        }
        
        public void AddListner() 
        {
            // As in FieldData, only the onValueChanged listeners are cleared before adding.
            inputField.onValueChanged.RemoveAllListeners();
            inputField.onEndEdit.AddListener(OnEndEditCheck);
            inputField.onValueChanged.AddListener(OnEndEdit);

            EventTrigger trigger = inputField.GetComponent<EventTrigger>();
            EventTrigger.Entry entry = new EventTrigger.Entry();
            // The event system sends UpdateSelected every frame while the input stays selected, so
            // the selection callback repeats for as long as focus remains.
            entry.eventID = EventTriggerType.UpdateSelected;
            entry.callback.AddListener((eventData) =>
            {
                _valueChangeCallBack?.Invoke(this, "", true);
            });
            trigger.triggers.Add(entry);
        }

        public void SelectField()
        {
            inputField.Select();
            _valueChangeCallBack?.Invoke(this, "", true);
        }

        public void UnSelectField()
        {
            Debug.Log("Unselecting....");
            if (string.IsNullOrEmpty(inputField.text))
            {
                inputField.image.color = defaultColor;
            }
        }

        /// <summary>
        /// There is no block check here, so a blocked header still reports changes.
        /// </summary>
        public void OnEndEdit(string m_enteredText)
        {
            _valueChangeCallBack?.Invoke(this, m_enteredText, false);
        }

        public void OnEndEditCheck(string m_enteredText)
        {
            UnSelectField();
        }

        /// <summary>
        /// For example, typing 5 on a row header sets each unblocked associated cell's row part to
        /// 5 and its typed part to 0; empty text pushes 0.
        /// </summary>
        public void OnFieldValueChanged(string m_enteredText)
        {
            if (!string.IsNullOrEmpty(m_enteredText))
            {
                enteredAmount = int.Parse(m_enteredText);
            }
            else
            {
                enteredAmount = 0;
            }
            UpdateText();
            UpdateAssociatedFieldAmount();
        }

        void UpdateAssociatedFieldAmount()
        {
            for (int i = 0; i < associatedFields.Count; i++)
            {
                associatedFields[i].OnRowOrColumnValueUpdated(isRow,enteredAmount);
            }
        }

        public void ResetBet()
        {
            enteredAmount= 0;
            UpdateText();
        }

        public void UpdateText()
        {
            UpdateText(enteredAmount);
        }

        /// <summary>
        /// Only typed parts are summed, so cells holding nothing but header-pushed amounts add 0.
        /// </summary>
        public int GetTotalAssociatedBets()
        {
            int _betAmount = 0;

            for (int i = 0; i < associatedFields.Count; i++)
            {
                _betAmount += associatedFields[i].enteredAmount;
            }

            return _betAmount;
        }
    }
}
