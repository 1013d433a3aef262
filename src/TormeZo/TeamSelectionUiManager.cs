using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    /// <summary>
    /// Picks several contest columns at once: one Toggle per column under toggleParent.
    /// </summary>
    public class TeamSelectionUiManager : MonoBehaviour
    {
        public static TeamSelectionUiManager instance;
        public GameObject parentScreen;
        public Transform toggleParent;
        private Action<List<int>> _onApplied;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Opens with the given columns ticked; "apply" hands the ticked ones to the callback.
        /// </summary>
        public void ToggleScreen(bool isShow, List<int> m_selectedColumns, Action<List<int>> m_onApplied)
        {
            _onApplied = m_onApplied;
            for (int i = 0; i < toggleParent.childCount; i++)
            {
                toggleParent.GetChild(i).GetComponent<Toggle>().isOn = m_selectedColumns.Contains(i);
            }
            parentScreen.SetActive(isShow);
        }

        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "apply":
                    List<int> selectedColumns = new List<int>();
                    for (int i = 0; i < toggleParent.childCount; i++)
                    {
                        if (toggleParent.GetChild(i).GetComponent<Toggle>().isOn)
                        {
                            selectedColumns.Add(i);
                        }
                    }
                    // At least one column must stay selected to bet on.
                    if (selectedColumns.Count > 0)
                    {
                        _onApplied?.Invoke(selectedColumns);
                    }
                    parentScreen.SetActive(false);
                    break;
                case "back":
                    parentScreen.SetActive(false);
                    break;
                default:
                    Debug.LogError("Unhandled event name found = " + eventName);
                    break;
            }
        }
    }
}
