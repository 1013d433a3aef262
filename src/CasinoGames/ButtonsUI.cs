/*
 * Groups the betting-table action buttons and routes their clicks to two caller-supplied handlers:
 * the six fixed buttons report a ButtonEvent value, while each extra bet button reports its
 * configured eventName string. Init binds everything, then hides the fixed buttons and disables
 * the extra ones, so nothing is clickable until a Show method or ToggleBetPlaceButtons enables it.
 * The Show methods switch between phases: only take-bet, only previous-bet, or the submit, cancel,
 * clear-last and double-up set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CasinoGames
{
    [System.Serializable]
    public class ButtonsUI
    {
        public ButtonData submitBet;
        public ButtonData prevBet;
        public ButtonData takeBet;
        public ButtonData cancelBet;
        public ButtonData cancelSpecificBet;
        public ButtonData doubleUp;
        
        /// <summary>
        /// Extra bet buttons, each identified to the string handler by its eventName.
        /// </summary>
        public AdditionalButtons[] betButtons;

        public void Init(Action<ButtonEvent> callBackMethodForEnum, Action<string> callBackMethodForString)
        {
            submitBet.SetCallBackMethod(callBackMethodForEnum, ButtonEvent.SubmitBet);
            prevBet.SetCallBackMethod(callBackMethodForEnum, ButtonEvent.PrevBet);
            takeBet.SetCallBackMethod(callBackMethodForEnum, ButtonEvent.TakeBet);
            // The cancel button maps to ButtonEvent.Clear and the specific-cancel button to
            // ClearLastBet.
            cancelBet.SetCallBackMethod(callBackMethodForEnum, ButtonEvent.Clear);
            cancelSpecificBet.SetCallBackMethod(callBackMethodForEnum, ButtonEvent.ClearLastBet);
            doubleUp.SetCallBackMethod(callBackMethodForEnum, ButtonEvent.DoubleUp);


            for(int i=0;i<betButtons.Length;i++)
            {
                betButtons[i].SetCallBack(callBackMethodForString);
            }

            HideAll();

            for(int i=0;i<betButtons.Length;i++)
            {
                betButtons[i].ToggleButton(false);
            }
        }

        public void ToggleBetPlaceButtons(bool isShow)
        {
            for (int i = 0; i < betButtons.Length; i++)
            {
                betButtons[i].ToggleButton(isShow);
            }
        }

        public void HideAll()
        {
            submitBet.ToggleButton(false);
            prevBet.ToggleButton(false);
            takeBet.ToggleButton(false);
            cancelBet.ToggleButton(false);
            cancelSpecificBet.ToggleButton(false);
            doubleUp.ToggleButton(false);
        }

        public void ShowTakeBetButton()
        {
            HideAll();
            takeBet.ToggleButton(true);
        }

        public void ShowPrevBetButton()
        {
            HideAll();
            prevBet.ToggleButton(true);
        }
        public void ShowBetSubmitButtons()
        {
            // Unlike the other Show methods this does not call HideAll, but it turns off the two
            // fixed buttons it does not enable.
            prevBet.ToggleButton(false);
            takeBet.ToggleButton(false);

            doubleUp.ToggleButton(true);
            submitBet.ToggleButton(true);
            cancelBet.ToggleButton(true);
            cancelSpecificBet.ToggleButton(true);
        }

        [System.Serializable]
        public class AdditionalButtons :ButtonData
        {
            public string eventName;

            public void SetCallBack(Action<string> callBackMethod)
            {
                if (button)
                {
                    // Clearing listeners first keeps repeated SetCallBack calls from stacking
                    // duplicate handlers on one click.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        if(callBackMethod!=null)
                        {
                            callBackMethod(eventName);
                        }
                    });
                }
                   
            }
        }
        [System.Serializable]
        public class ButtonData
        {
            public Button button;
            public GameObject activeEffect;
            public bool isChangeButtonActiveStatus;
            /// <summary>
            /// When a button is bound, sets interactable and, if isChangeButtonActiveStatus is set,
            /// its GameObject's active state; the optional active effect follows isShow
            /// independently.
            /// </summary>
            public void ToggleButton(bool isShow)
            {
                if (button != null)
                {
                    button.interactable = isShow;
                    
                    if(isChangeButtonActiveStatus)
                    {
                        CommonUtility.SetActiveStatus(button.gameObject, isShow);
                    }
                }
                if (activeEffect != null)
                {
                    activeEffect.SetActive(isShow);
                }

            }

            public void SetCallBackMethod(Action<ButtonEvent> callBackMethod,ButtonEvent buttonEvent)
            {
                // The Unity object check skips binding when no button is assigned or it has been
                // destroyed.
                if (button)
                {
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        
                        // The event value is captured per button, so one shared handler can tell
                        // the buttons apart.
                        if (callBackMethod != null)
                        {
                            callBackMethod(buttonEvent);
                        }
                    });
                }

            }
        }
    }
}
