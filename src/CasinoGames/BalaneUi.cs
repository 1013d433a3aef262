/*
 * Tracks the player's displayed wallet balance and running total bet, and writes them with
 * optional prefixes into the bound Text fields. Placing, removing, cancelling and doubling bets
 * move money between the two numbers, so their sum stays the same, then refresh the labels. Each
 * of those calls first stops any running win animation. The win animation is a coroutine hosted on
 * BetHandller.instance because this plain class cannot run coroutines itself; it counts the win
 * amount down while counting the balance up.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    [System.Serializable]
    public class BalaneUi
    {
        public Text balanceText;
        public Text totalBetText;
        public Text winAmtText;
        public Text balanceText2;
      
        public double availableBalance;
        public double totalBet;

        public string betPrefix;
        public string winPrefix;

        public Color winColor;
        public Color normalColor;
        public bool isApplyWinColor;

        System.Collections.IEnumerator _updateBalanceRoutine;
        private double _lastBalance;

        public void Init()
        {
            ToggleWinAmtAnim(false);
            // Init reloads the balance from stored player data and zeroes the bet, discarding any
            // in-progress bet total.
            availableBalance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
          
            totalBet = 0;
            if (winAmtText != null)
            {
                winAmtText.text = winPrefix + "0";
                if (isApplyWinColor)
                {
                    winAmtText.color = normalColor;
                }
            }
            UpdateAllText();
        }

        public void OnPlaceBet(double betAmt)
        {
            ToggleWinAmtAnim(false);
           
            totalBet += betAmt;
            availableBalance -= betAmt;

            UpdateAllText();
        }

        public void DoubleUp()
        {
            ToggleWinAmtAnim(false);
           
            // Takes the current total from the balance once more before doubling, e.g. bet 50 and
            // balance 200 become bet 100 and balance 150.
            availableBalance -= totalBet;
            totalBet *= 2;

            UpdateAllText();
        }

        public void OnRemoveBet(BetData betData)
        {
            ToggleWinAmtAnim(false);
            totalBet -= betData.totalBetAmt;
           
            availableBalance += betData.totalBetAmt;
            UpdateAllText();
        }

        public void OnCancelBet()
        {
            ToggleWinAmtAnim(false);
           
            availableBalance += totalBet;
            totalBet = 0;
            UpdateAllText();
        }

        public void ShowWinAmount(double amt)
        {
            ToggleWinAmtAnim(false);
            winAmtText.text = winPrefix + UIUtility.MakeString(amt);
            if (isApplyWinColor)
            {
                winAmtText.color = (amt > 0) ? winColor : normalColor;
            }
        }

        public void UpdateAvailableBalance(double amt)
        {
            ToggleWinAmtAnim(false);
            availableBalance = amt;
            balanceText.text = UIUtility.MakeString(availableBalance);
            if(balanceText2!=null)
            {
                balanceText2.text = UIUtility.MakeString(availableBalance);
            }
           
        }

        public void ShowLastMatchTotalBet(double amt)
        {
            // On the car race scene on Android the last-match bet is not written to the label.
            if((InGameManager.instance._currentScene == Scenes.CarRaceGame) && (GameConstants.currentPlatform == RuntimePlatform.Android))
            {
                return;
            }
            totalBetText.text = betPrefix + UIUtility.MakeString(amt);
        }

        public void UpdateAllText()
        {
            balanceText.text = UIUtility.MakeString(availableBalance);
            totalBetText.text = betPrefix + UIUtility.MakeString(totalBet);
            if (balanceText2 != null)
            {
                balanceText2.text = UIUtility.MakeString(availableBalance);
            }
           
        }
        public void UpdateTotalBet(double amt)
        {
            this.totalBet = amt;
            totalBetText.text = betPrefix + UIUtility.MakeString(totalBet);
        }

        /// <summary>
        /// Passing true starts the animation only if none is running; passing false stops a running
        /// one and blanks the win text, leaving the balance label at whatever step it had reached.
        /// </summary>
        public void ToggleWinAmtAnim(bool isShow, double m_winAmt = 0, double m_balance = 0)
        {
            if (BetHandller.instance)
            {
                if (isShow == true)
                {
                    if (_updateBalanceRoutine == null)
                    {
                        // The IEnumerator is kept so this exact routine instance can be stopped
                        // later.
                        _updateBalanceRoutine = WaitAndShowCoinAnim(m_winAmt, m_balance);
                        BetHandller.instance.StartCoroutine(_updateBalanceRoutine);
                    }
                }
                else
                {
                    if (_updateBalanceRoutine != null)
                    {
                        winAmtText.text = "";
                        BetHandller.instance.StopCoroutine(_updateBalanceRoutine);
                    }
                    _updateBalanceRoutine = null;
                }
            }
            else
            {
                Debug.LogError("cannot start coroutine as it requires MonoBehaviour");
            }
        }

        System.Collections.IEnumerator WaitAndShowCoinAnim(double m_winAmt, double m_balance)
        {
            _lastBalance = m_balance;
            // Balance before the win is credited; e.g. a win of 100 with a final balance of 1100
            // gives a base of 1000, and at i = 0.5 the labels show 1050 and 50.
            double baseBalance = m_balance - m_winAmt;
            float perStepsIncrement = 0.05f;
            // Advances in steps of 0.05 every 0.05 seconds, so the count-up runs for about one
            // second.
            for (float i = perStepsIncrement;i<=1.0f;i+= perStepsIncrement)
            {
                double tempAmountPerStep = m_winAmt * i;
                balanceText.text = UIUtility.MakeString(baseBalance+tempAmountPerStep);
                winAmtText.text = UIUtility.MakeString(m_winAmt - tempAmountPerStep);
                yield return new WaitForSeconds(0.05f);
            }


            // Ends on the exact final values whatever float rounding happened in the loop, and
            // clears the handle so a new animation can start.
            winAmtText.text = "0";
            balanceText.text = UIUtility.MakeString(m_balance);
            if (isApplyWinColor)
            {
                winAmtText.color = normalColor;
            }
            _updateBalanceRoutine = null;
            yield return new WaitForEndOfFrame();
        }

    }
}
