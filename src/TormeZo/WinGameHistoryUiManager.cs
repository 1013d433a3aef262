/*
 * Shows one column of the result history at a time in a fixed set of text slots. The history list
 * is replaced from table messages, and the column chosen in the betting handler picks which block
 * of ten results is shown.
 */
using UnityEngine;

using System.Collections.Generic;

using TMPro;
namespace TormeZo
{

    public class WinGameHistoryUiManager : MonoBehaviour
    {
        public static WinGameHistoryUiManager instance;
        public const int NUMBER_OF_CONTEST_IN_ONE_COLUMN = 10;
        public List<string> resultHistory;
        public TMP_Text[] historyText;
        private void Awake()
        {
            instance = this;
        }


        private void Start()
        {
            for (int index = 0; index < historyText.Length; index++)
            {
                historyText[index].text = "";
            }
        }

        /// <summary>
        /// A null list is ignored, so the last history stays on screen. Any other list replaces it
        /// and redraws the betting handler's last selected column.
        /// </summary>
        public void SetResultHistory(List<string> m_resultHistory)
        {
            if (m_resultHistory == null)
            {
                return;
            }
            else
            {
                this.resultHistory = m_resultHistory;
                ShowHistoryOfContest(WinBettingHandller.instance.GetLastSelectedContestColumn());
            }

        }
        /// <summary>
        /// Shows the results starting at column × 10, one per text slot. For example, with column 2
        /// and ten slots, indices 20–29 are shown; if the history has 24 entries, the first four
        /// slots get results. Nothing is drawn while no history has been received.
        /// </summary>
        public void ShowHistoryOfContest(int m_contestColumn)
        {
            int m_startIndex = (m_contestColumn) * NUMBER_OF_CONTEST_IN_ONE_COLUMN;
            int lastIndex = m_startIndex + historyText.Length;
            int textIndex = 0;
            // Slots past the end of the history are blanked, so a column the history only partly
            // fills shows its results and no older ones.
            if (resultHistory != null)
            {
                for (int index = m_startIndex; index < lastIndex; index++)
                {
                    if (textIndex < historyText.Length)
                    {
                        historyText[textIndex].text = index < resultHistory.Count ? resultHistory[index] : "";
                    }
                    else
                    {
                        Debug.LogError("Error found here");
                    }
                    textIndex++;
                }
            }
        }
    }
}
