/*
 * Drives an integer amount picker made of a text input, plus and minus buttons that step by 1, and
 * preset buttons that each add the number printed on them. Init must run once before use; it shows
 * the starting amount of 2 and attaches every listener. Button changes go through AddOrDeduct,
 * which keeps the amount below 1000 and not below 0, while a typed value is taken as parsed. Every
 * change ends by writing currentAmount back into the input.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    [Serializable]
    public class BettingChips
    {
        public TMP_InputField inputField;
        public Button plusButton, minusButton;

        public Transform amtParent;

        /// <summary>
        /// Exclusive cap for button steps, so the highest amount reachable with the buttons is 999.
        /// </summary>
        const int MAX_AMT = 1000;
        public int currentAmount = 2;

        public void Init()
        {
            UpdateFieldText();

            plusButton.onClick.AddListener(() => {
                AddOrDeduct(1,true);
            });

            minusButton.onClick.AddListener(() => {
                AddOrDeduct(1, false);
            });

            for (int i = 0; i < amtParent.childCount; i++)
            {
                Button _amtButton = amtParent.GetChild(i).GetComponent<Button>();
                // Each preset's amount is read once, at Init, from its child named Text. A
                // per-iteration local is captured, so each button adds its own value, e.g. a
                // button labelled 50 adds 50.
                int m_showBtnAmt = int.Parse(_amtButton.transform.Find("Text").GetComponent<TMP_Text>().text);
                _amtButton.onClick.AddListener(() =>
                {
                    AddOrDeduct(m_showBtnAmt, true);
                });
            }

            inputField.onEndEdit.AddListener((string str) => 
            {
                // Empty input or a plain 0 sets the amount to 0; anything else is parsed from the
                // field's current text, and the cap does not apply.
                if(string.IsNullOrEmpty(str) || str == "0")
                {
                    currentAmount = 0;
                }
                else
                    currentAmount = int.Parse(inputField.text);
                UpdateFieldText();
            });
        }

        void AddOrDeduct(int amt,bool isAdd)
        {
            // A step that would reach 1000 or drop below 0 is ignored rather than clamped, e.g.
            // 995 + 10 leaves 995; the text is still refreshed.
            if (isAdd && (amt + currentAmount) < MAX_AMT)
            {
                currentAmount += amt;
            }
            else if (!isAdd && (currentAmount - amt) >= 0 )
            {
                currentAmount -= amt;
            }
            UpdateFieldText();
        }

        void UpdateFieldText()
        {
            inputField.text = currentAmount+"";
        }
    }
}
