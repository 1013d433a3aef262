/*
 * Represents one betting spot on a table: the amount staked on it, its chip object and label, and
 * the highlight objects for placed bets, winning numbers and the dragon/tiger click-to-play hint.
 * Static factory methods build an instance for each game by locating named child objects under the
 * spot's GameObject. Placing, doubling, removing and deleting bets change totalBetAmt and refresh
 * the visuals. The static IsTimeAvailableToBet flag and CHIPS_PREFIX are shared by every spot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [System.Serializable]
    public class BetData  {
        /// <summary>
        /// Shared across all spots; while it is false the click-to-play hint stays hidden.
        /// </summary>
        public static bool IsTimeAvailableToBet;
        public GameObject winningNumberHighLightEffect;
        public GameObject betPlaceHighLightEffect;

        public GameObject numberObj;
        public GameObject dragonTigerClickToPlayObj;
        public string betNumber;
        public string betTypeIndex;

        public Transform chipsSpawnPos;
        public GameObject chips;
        public Image chipsImage;
        public Text chipsText;


        public double totalBetAmt;

        public static string CHIPS_PREFIX;


        public void DoubleUp()
        {
            totalBetAmt *= 2;
            UpdateBetAmt();
        }

        public void OnClickOnPlaceBet(double amt)
        {
            totalBetAmt += amt;
            UpdateBetAmt();
        }

        public void RemoveBet()
        {
            totalBetAmt = 0;
            CommonUtility.SetActiveStatus(betPlaceHighLightEffect, false);
            ToggleDragonTigerClickToPlayObj(true);
            if (chips != null)
            {
                MonoBehaviour.Destroy(chips);
            }
        }

        /// <summary>
        /// Does nothing when no chip label is bound. A positive amount shows the placed-bet
        /// highlight and the prefixed amount and hides the hint; zero or less hides the highlight
        /// and clears the label.
        /// </summary>
        public void UpdateBetAmt()
        {
            if (chipsText != null)
            {
                if (totalBetAmt > 0)
                {
                    CommonUtility.SetActiveStatus(betPlaceHighLightEffect, true);
                    ToggleDragonTigerClickToPlayObj(false);
                    chipsText.text = CHIPS_PREFIX + UIUtility.MakeString(totalBetAmt);
                }
                else
                {
                    CommonUtility.SetActiveStatus(betPlaceHighLightEffect, false);
                    ToggleDragonTigerClickToPlayObj(true);
                    chipsText.text = "";
                }
            }
        }

        public void UpdateChipsImage(Sprite chipsSprite)
        {
            if(chips == null)
            {
                return;
            }
            if(chipsImage == null)
            {
                // Falls back to the Image on the chip object the first time and caches it for
                // later calls.
                chipsImage = chips.GetComponent<Image>();
            }
            chipsImage.sprite = chipsSprite;
        }

        /// <summary>
        /// Same reset as RemoveBet, but reports whether a chip object existed and was destroyed.
        /// </summary>
        public bool DeleteBet()
        {
            totalBetAmt = 0;
            ToggleDragonTigerClickToPlayObj(true);
            CommonUtility.SetActiveStatus(betPlaceHighLightEffect, false);
            if (chips!=null)
            {
                MonoBehaviour.Destroy(chips);
                return true;
            }
            return false;
        }

        public Vector3 GetChipsSpawnPos()
        {
            if(chipsSpawnPos!=null)
            {
                return chipsSpawnPos.position;
            }
            // Without a dedicated spawn point the chip is placed at the spot's own position.
            return numberObj.transform.position;
        }

        public void ToggleDragonTigerClickToPlayObj(bool isShow)
        {
            if(dragonTigerClickToPlayObj!=null)
            {
                // Either closed betting or an existing bet overrides a request to show the hint.
                if(IsTimeAvailableToBet==false)
                {
                    isShow = false;
                }
                if(totalBetAmt>0)
                {
                    isShow = false;
                }

                dragonTigerClickToPlayObj.SetActive(isShow);
            }
        }


        public static BetData CreateRouletteInstance(GameObject m_numberObj, string m_betTypeIndex)
        {
            var data= new BetData
            {
                numberObj = m_numberObj,
                betTypeIndex = m_betTypeIndex,
                betNumber = m_numberObj.name,
                chipsSpawnPos = m_numberObj.transform.Find("ChipsPos")
            };

            // Spots whose object name contains an underscore get no winning-number highlight;
            // others get one only if a HighLightEffect child exists, and it starts hidden.
            if (!data.betNumber.Contains("_") && (m_numberObj.transform.Find("HighLightEffect") != null))
            {
                data.winningNumberHighLightEffect = m_numberObj.transform.Find("HighLightEffect").gameObject;
              
                data.ToggleNumberHightLightEffect(false);
            }
            return data;
        }

        public static BetData CreateFunTargetInstance(GameObject m_numberObj,string m_number, string m_betTypeIndex)
        {
            BetData tempBetData = new BetData
            {
                numberObj = m_numberObj,
                betTypeIndex = m_betTypeIndex,
                betNumber = m_number
            };

           
            tempBetData.ToggleNumberHightLightEffect(false);
            return tempBetData;
        }

        public static BetData CreateFunTargetTimerInstance(GameObject m_numberObj, string m_number, string m_betTypeIndex)
        {
            BetData tempBetData = new BetData
            {
                numberObj = m_numberObj,
                betTypeIndex = m_betTypeIndex,
                betNumber = m_number
            };

            
            return tempBetData;
        }

        public static BetData CreateAndarBaharIntance(GameObject m_numberObj, string m_number, string m_betTypeIndex)
        {

            // Requires a HightLightEfect child under the spot; if it is missing, Find returns null
            // and reading gameObject throws.
            BetData tempBetData = new BetData
            {
                betPlaceHighLightEffect = m_numberObj.transform.Find("HightLightEfect").gameObject
            };
            CommonUtility.SetActiveStatus(tempBetData.betPlaceHighLightEffect, false);

            tempBetData.numberObj = m_numberObj;
            tempBetData.betTypeIndex = m_betTypeIndex;
            tempBetData.betNumber = m_number;
            return tempBetData;
        }

        public static BetData CreateDragonVsTigerInstance(GameObject m_numberObj, string m_number, string m_betTypeIndex)
        {
            BetData tempBetData = new BetData
            {
                numberObj = m_numberObj,
                dragonTigerClickToPlayObj = m_numberObj.transform.Find("ClickToPlay").gameObject
            };
            // Passing false hides the hint at creation; the ClickToPlay child must exist, as with
            // the other Find calls here.
            tempBetData.ToggleDragonTigerClickToPlayObj(false);
            tempBetData.betTypeIndex = m_betTypeIndex;
            tempBetData.betNumber = m_number;
            return tempBetData;
        }

        public void ToggleNumberHightLightEffect(bool isShow)
        {
            if (isShow)
            {
                // Outside American Roulette the winning highlight appears only when the round has
                // a positive winning amount and a reward is still claimable; American Roulette
                // shows it whenever asked.
                if (GameManager.instance.GetCurrentScene() != Scenes.AmericanRoulette)
                {
                    if (InGameManager.instance.GetResultData().winningAmount <= 0 || InGameManager.instance.GetFlags().IsRewardAvailableToClaim == false)
                    {
                        isShow = false;
                    }
                }
            }
            CommonUtility.SetActiveStatus(winningNumberHighLightEffect, isShow);
        }

        public void ShowLastBet(BetHistory m_betHistory, BetHandller.BettingPlaceData m_bettingPlaceData)
        {
            if (chips == null)
            {
                Transform tempSpawnParent = m_bettingPlaceData.chipsSpawnParent;
                // In Spin2WinProTimer the restored chip is parented to the spot itself rather than
                // to the shared chip parent.
                if (GameManager.instance.GetCurrentScene() == Scenes.Spin2WinProTimer)
                {
                    tempSpawnParent = numberObj.transform;
                }
                chips  = MonoBehaviour.Instantiate(m_bettingPlaceData.chipsPrefab, tempSpawnParent);
                chips.transform.position = GetChipsSpawnPos();
            }


            if (chipsText == null)
            {
               // Expects the chip prefab to have a child named Text carrying a Text component.
               chipsText = chips.transform.Find("Text").GetComponent<Text>();
            }
            // Only the label shows the history amount; totalBetAmt is not changed here.
            chipsText.text = CHIPS_PREFIX + UIUtility.MakeString(m_betHistory.betAmount);
        }

    }
}
