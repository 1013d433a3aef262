/*
 * Builds two rows of multiplier buttons, a low set and a high set, from a UI description, and
 * keeps track of which multiplier is selected for bet submission. The constructor wraps each child
 * transform in a Multiplier that shares one selection handler. Category buttons switch which row
 * is visible and select that row's first entry. On construction the low row is shown and its first
 * entry is selected, so the caller's callback fires once before the constructor returns.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    [System.Serializable]
    public class BetMultiplierData
    {
        public GameObject highMultiplierParent;
        public GameObject lowMultiplierParent;
        public List<Multiplier> low;
        public List<Multiplier> high;
        /// <summary>
        /// Set only by the shared selection handler; it stays null until the first selection.
        /// </summary>
        private Multiplier _selectedMultiplier;
        /// <summary>
        /// Returns the selected low multiplier as text, for example "25". It returns "H" when the
        /// selection is a high entry or when nothing has been selected.
        /// </summary>
        public string GetMultiplierValueForBetSubmission()
        {
            if (_selectedMultiplier != null && _selectedMultiplier.isLow)
            {
                return _selectedMultiplier.multiplier.ToString();
            }
            else
            {
                return "H";
            }
        }

        /// <summary>
        /// Filled by the selection handler. A low pick writes its single value into the first
        /// low.Count slots. A high pick copies each high entry's own value into its slot. For
        /// example, picking low 25 gives 25 in every slot, and picking high gives 2, 2, 4, 6, 10,
        /// 10, 20, 40, 50, 50.
        /// </summary>
        public int[] MULTIPLIER = new int[10];

        private readonly int[] HIGH_MULTIPLIER = new int[]
        {
            2, 2, 4, 6, 10, 10, 20, 40, 50, 50
        };
        private readonly int[] LOW_MULTIPLIER = new int[]
        {
            2, 3, 5, 25, 50, 60, 70, 80, 90, 100
        };
        public BetMultiplierData(WinBettingHandller.ChildData.MultiplierUiData m_uiData, System.Action<Multiplier> m_callBack, System.Action m_OnMultiplierCategoryChanged)
        {
            highMultiplierParent = m_uiData.highMultiplierParent.gameObject;
            lowMultiplierParent = m_uiData.lowMultiplierParent.gameObject;
            low = new List<Multiplier>();
            high = new List<Multiplier>();

            // Shared by every Multiplier and both category buttons. It clears the highlight on
            // every entry in the chosen row, relabels low entries with the picked value,
            // highlights the pick, and then notifies the caller.
            System.Action<Multiplier> onMultiplierSelected = m_multiplier =>
            {
                _selectedMultiplier = m_multiplier;
                if (m_multiplier.isLow)
                {
                    for (int index = 0; index < low.Count; index++)
                    {
                        low[index].ToggleActiveEffect(false);
                        low[index].SetLabel("Pts " + m_multiplier.multiplier);
                        MULTIPLIER[index] = m_multiplier.multiplier;
                    }
                }
                else
                {
                    for (int index = 0; index < high.Count; index++)
                    {
                        high[index].ToggleActiveEffect(false);
                        MULTIPLIER[index] = high[index].multiplier;
                    }
                }
                m_multiplier.ToggleActiveEffect(true);
                m_callBack?.Invoke(m_multiplier);
            };

            // The low parent's child count drives both rows, so the high parent needs at least as
            // many children. Neither row can have more than ten, which is the length of the value
            // tables.
            for (int index = 0; index < m_uiData.lowMultiplierParent.childCount; index++)
            {
                high.Add(new Multiplier(m_uiData.highMultiplierParent.GetChild(index), false, HIGH_MULTIPLIER[index], onMultiplierSelected));
                low.Add(new Multiplier(m_uiData.lowMultiplierParent.GetChild(index), true, LOW_MULTIPLIER[index], onMultiplierSelected));
            }

            m_uiData.highMultiplierButton.onClick.RemoveAllListeners();
            m_uiData.highMultiplierButton.onClick.AddListener(() =>
            {
                CommonUtility.SetActiveStatus(highMultiplierParent, true);
                CommonUtility.SetActiveStatus(lowMultiplierParent, false);
                m_OnMultiplierCategoryChanged?.Invoke();

                onMultiplierSelected(high[0]);
            });

            m_uiData.lowMultiplierButton.onClick.RemoveAllListeners();
            m_uiData.lowMultiplierButton.onClick.AddListener(() =>
            {
                CommonUtility.SetActiveStatus(highMultiplierParent, false);
                CommonUtility.SetActiveStatus(lowMultiplierParent, true);
                m_OnMultiplierCategoryChanged?.Invoke();

                onMultiplierSelected(low[0]);
            });

            // Low is the starting category, and the call below runs the handler once during
            // construction.
            CommonUtility.SetActiveStatus(highMultiplierParent, false);
            CommonUtility.SetActiveStatus(lowMultiplierParent, true);

            onMultiplierSelected(low[0]);
        }
    }

    [System.Serializable]
    public class Multiplier
    {
        public TMP_Text label;
        public int multiplier;
        public GameObject activeEffect;
        public bool isLow;
        public void ToggleActiveEffect(bool isShow)
        {
            activeEffect.SetActive(isShow);
        }
        public bool IsActive()
        {
            return activeEffect.activeInHierarchy;
        }
        public void SetLabel(string str)
        {
            label.text = str;
        }
        /// <summary>
        /// Finds the "Text" label and the "Button/ActiveEffect" highlight under the given
        /// transform. Only low entries get a click listener, so a high entry is selected only
        /// through the high category button. Every entry starts unhighlighted.
        /// </summary>
        public Multiplier(Transform parentObj, bool m_isLow, int m_multiplier, System.Action<Multiplier> m_callBack)
        {
            this.multiplier = m_multiplier;
            this.isLow = m_isLow;
            CommonUtility.TryGetComponentInChild(parentObj, "Text", out this.label);
            CommonUtility.TryGetGameObjectInChild(parentObj, "Button/ActiveEffect", out this.activeEffect);
            Button m_button;
            CommonUtility.TryGetComponentInChild(parentObj, "Button", out m_button);
            if (m_button != null)
            {
                m_button.onClick.RemoveAllListeners();
                if (m_isLow)
                {
                    m_button.onClick.AddListener(() =>
                    {
                        m_callBack?.Invoke(this);
                    });
                }
            }
            ToggleActiveEffect(false);
        }
    }
}
