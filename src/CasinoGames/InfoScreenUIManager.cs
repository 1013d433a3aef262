/*
 * Drives an info panel with a rules view and a bet-history view, switched by button events.
 * OnEnable opens rules if a rules screen is assigned, otherwise history. ShowHistory rebuilds its
 * rows from HistoryUiManager's bet records each time the history view opens.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class InfoScreenUIManager : MonoBehaviour
    {
        [SerializeField] private ChildData _childData;

        private void OnEnable()
        {
            if (_childData.rulesScreen != null)
            {
                _childData.ShowRulesScreen();
            }
            else if (_childData.historyScreen != null)
            {
                _childData.ShowHistoryScreen();
                ShowHistory();
            }
        }

        /// <summary>
        /// Accepts "back", which hides the panel, plus "rules" and "history"; any other name does
        /// nothing.
        /// </summary>
        public void HandleClickEvent(string eventName)
        {
            if (eventName == "back")
            {
                gameObject.SetActive(false);
                return;
            }

            if (eventName == "rules")
            {
                _childData.ShowRulesScreen();
            }
            else if (eventName == "history")
            {
                _childData.ShowHistoryScreen();
                ShowHistory();
            }
        }

        private void ShowHistory()
        {
            // Old rows are deleted first, so reopening the view doesn't duplicate them.
            CommonUtility.DeleteAllChild(_childData.historyContainer);
            List<LocalBetHistoryData> tempHistoryList = HistoryUiManager.instance.GetLocalBetList();
            double tempTotalPlay = 0, tempTotalWin = 0;


            for (int i = 0; i < tempHistoryList.Count; i++)
            {
                tempTotalPlay += tempHistoryList[i].playPoint;
                tempTotalWin += tempHistoryList[i].winPoint;

                GameObject tempElement =
                    Instantiate(_childData.historyElement, _childData.historyContainer);
                // Rows are numbered from 1 and shown without the ball position.
                tempHistoryList[i].UpdateUI(tempElement, i+1 , false);
            }

            // Totals are summed as doubles and truncated once. Plays of 1.5 and 1.5 therefore
            // total 3, while the two rows each show 1.
            _childData.totalPlayText.text = ((long)tempTotalPlay + "")??"";
            _childData.totalWinText.text = ((long)tempTotalWin + "")??"";
        }


        [Serializable]
        public class ChildData
        {
            public GameObject rulesScreen; 
            public GameObject historyScreen; 
            public Button rulesButton; 
            public Button historyButton;
            public Transform historyContainer;
            public GameObject historyElement;
            public Text totalPlayText, totalWinText;
            /// <summary>
            /// The button for the view being shown is made non-interactable and the other one
            /// interactable.
            /// </summary>
            public void ShowHistoryScreen()
            {
             
                    CommonUtility.SetActiveStatus(historyScreen, true);
                    CommonUtility.SetActiveStatus(rulesScreen, false);
                    CommonUtility.SetInteractable(rulesButton, true);
                    CommonUtility.SetInteractable(historyButton, false);
                
             
            }

            

            public void ShowRulesScreen()
            {
              
                    CommonUtility.SetActiveStatus(historyScreen, false);
                    CommonUtility.SetActiveStatus(rulesScreen, true);
                    CommonUtility.SetInteractable(rulesButton, false);
                    CommonUtility.SetInteractable(historyButton, true);
                
            
            }
        }
    }
}
