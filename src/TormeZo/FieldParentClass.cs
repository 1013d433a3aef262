/*
 * Shared base for grid cells and headers, holding an index, the input field, the typed amount, the
 * block flag and the visuals that go with them. Initialize must run after inputField is set. It
 * finds the overlay and label under the input, hides the overlay, empties the text and records the
 * current background colour as the default. ToggleBlock and UpdateText then switch interactivity,
 * overlay and colour from that state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    [Serializable]
    public class FieldParentClass
    {
        public int index;
        public TMP_InputField inputField;

        public bool isBlock;

        public int enteredAmount;

        public Image fieldOverlay;

        /// <summary>
        /// Static, so one filled colour is shared by every cell and header.
        /// </summary>
        public static Color valueFilledColor;
        public Color defaultColor;

        public TMP_Text label;

        public void Initialize()
        {
            fieldOverlay = inputField.transform.Find("InputFieldOverlay").GetComponent<Image>();
            CommonUtility.TryGetComponentInChild(inputField.transform, "Label", out label);

            fieldOverlay.gameObject.SetActive(false);

            inputField.text = "";

            // Captured here so UpdateText can restore it when the amount drops back to 0.
            defaultColor = inputField.image.color;
        }

        /// <summary>
        /// Blocking disables input and shows the overlay; unblocking reverses both.
        /// </summary>
        public void ToggleBlock(bool m_isBlock)
        {
            isBlock = m_isBlock;
            inputField.interactable = !isBlock;
            fieldOverlay.gameObject.SetActive(isBlock);
        }

        public void UpdateText(int total)
        {
            // Zero or negative totals show as empty text with the default colour.
            if (total > 0)
            {
                inputField.text = total.ToString();
                inputField.image.color = valueFilledColor;
            }
            else
            {
                inputField.text = "";
                inputField.image.color = defaultColor;
            }
        }
    }
}
