/*
 * Holds the selectable chip denominations and keeps exactly one of them selected, storing its
 * value in selectedAmount. Init wires every chip button to the shared selection handler, then
 * selects the first chip by firing its click event, so the first entry becomes the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [System.Serializable]
    public class AmountChipsData
    {
        public List<ChipsAmt> chipsList;
        public double selectedAmount;

        public void Init()
        {
            for(int i=0;i<chipsList.Count;i++)
            {
                chipsList[i].Init(OnChipsAmountChange);
            }
            if (chipsList.Count > 0)
            {
                // Invoking the click runs the same path as a player tap, so the default selection
                // also plays the selection sound.
                chipsList[0].button.onClick.Invoke();
            }
        }

        void OnChipsAmountChange(ChipsAmt chips)
        {
            SoundManager.instance.PlaySound(SoundTypes.ChipsSelection);
            for (int i = 0; i < chipsList.Count; i++)
            {
                chipsList[i].Toggle(false);
            }
            chips.Toggle(true);
            selectedAmount = chips.amt;
        }

        [System.Serializable]
        public class ChipsAmt
        {
            public GameObject activeEffect;
            public Button button;
            public double amt;
            
            public void Init(Action<ChipsAmt> callBack)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    if(callBack!=null)
                    {
                        callBack(this);
                    }
                });
            }

            public void Toggle(bool isSelected)
            {
                CommonUtility.SetActiveStatus(activeEffect, isSelected);
                if (button != null)
                {
                    // The selected chip is made non-interactable so it cannot be clicked again
                    // while chosen.
                    button.interactable = !isSelected;
                }
            }
        }
    }
}
