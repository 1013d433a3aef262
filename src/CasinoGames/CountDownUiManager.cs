/*
 * Drives the betting countdown display: each UpdateCountDown call takes the remaining and total
 * seconds, refreshes the mm:ss label, one or two fill bars, their colors and a blink effect, and
 * plays scene-dependent sounds. Init, run from Start, caches the current scene and the room's
 * betting seconds that those sound rules check. In Spin2WinProTimer it also shows last-chance and
 * no-more-bets warnings and refreshes the balance panel at set seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    
    public class CountDownUiManager : MonoBehaviour
    {
		[SerializeField] Text _countDownText;
		[SerializeField] GameObject _blinkEffect;
		[SerializeField] Image _imageBar;
		[SerializeField] Image _imageBar2;
		[SerializeField] string _countDownPrefix;
		[SerializeField] int blinkStartCountDown;
		[SerializeField] int blinkStopCountDown;

		[SerializeField] ColorData _colorData;

		[SerializeField] float barMaxFillAmount;

		[SerializeField] bool isLimitBar;
		[SerializeField] bool isRevereseMoveBar;

		Scenes currentScene;
		int _bettignSeconds;

		void Start () {
			Init();
		}

		public void Init()
		{
			currentScene = GameManager.instance.GetCurrentScene();
			_bettignSeconds = GameManager.instance.GetCurrentRoomData().bettingSeconds;
			CommonUtility.SetActiveStatus(_blinkEffect, false);
			if(_countDownText!=null)
			{
				_countDownText.text = "";
			}
		}

        public void SetBar(Image barImage)
        {
			_imageBar = barImage;
        }

        public void UpdateCountDown(ProcessedTimeData timeData)
		{

			if ((currentScene == Scenes.Spin2WinProTimer) || (currentScene == Scenes.AmericanRoulette) || (currentScene == Scenes.CarRaceGame) ||
				(currentScene == Scenes.DragonVsTiger) || (currentScene == Scenes.BullRace) ||
				(currentScene == Scenes.HorseGame) || (currentScene == Scenes.FunTarget) ||
				(currentScene == Scenes.FunTargetTimer))
			{
				SoundManager.instance.PlaySound(SoundTypes.CountDownSound);
			}
			else if(currentScene ==Scenes.PingPong)
			{
				// In PingPong the tick sound plays only once the remaining time is within the
				// room's betting seconds, and a no-more-bets sound plays on the blink start
				// second.
				if (timeData.remainingTime <= _bettignSeconds)
				{
					SoundManager.instance.PlaySound(SoundTypes.CountDownSound);
				}
				if(timeData.remainingTime == blinkStartCountDown)
				{
					SoundManager.instance.PlaySound(SoundTypes.NoMoreBets);
				}
			}
			if (currentScene == Scenes.Spin2WinProTimer)
            {
				if (timeData.remainingTime == blinkStartCountDown)
				{
					InGameUiManager.instance.ShowWarningPopUP(TableTextType.LastChance);
					BetHandller.instance.GetBalanceUI().UpdateAllText();
					BetHandller.instance.GetBalanceUI().ShowWinAmount(0);
					// At the last-chance second, chips are removed from the table when no bet
					// total remains.
					if(BetHandller.instance.GetBalanceUI().totalBet <=0)
                    {
						BetHandller.instance.DeleteChips();
                    }
				}
				if (timeData.remainingTime == blinkStopCountDown)
				{
					InGameUiManager.instance.ShowWarningPopUP(TableTextType.NoMoreBets);
				}
			}


			
			// Converts whole seconds to ticks at 10,000,000 per second; e.g. 75 seconds shows
			// 01:15.
			TimeSpan t = TimeSpan.FromTicks(10000000L * timeData.remainingTime);
			if (_countDownText != null)
			{
				_countDownText.text = t.Minutes.ToString("00")+":"+ t.Seconds.ToString("00");
				
				if(timeData.remainingTime<10)
				{
					_countDownText.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
				}
				else
				{
					_countDownText.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
				}
			}


			if (_imageBar != null)
			{
				// Fraction of time left, e.g. 15 of 60 seconds gives 0.25, or 0.75 when the bar is
				// reversed.
				float fillValue = (float)timeData.remainingTime / (float)timeData.totalTime;
				if(isRevereseMoveBar)
                {
					fillValue = 1.0f - fillValue;
                }
				_imageBar.fillAmount = fillValue;
				if(isLimitBar)
				{
					// The cap applies to the main bar only; the second bar receives the uncapped
					// value.
					if(fillValue> barMaxFillAmount)
					{
						_imageBar.fillAmount = barMaxFillAmount;
					}
				}
				if(_imageBar2!=null)
                {
					_imageBar2.fillAmount = fillValue;
				}
				if(_colorData.isApplyColorToBars)
                {
					_imageBar.color = _colorData.GetColor(timeData.remainingTime);
					if (_imageBar2 != null)
					{
						_imageBar2.color = _colorData.GetColor(timeData.remainingTime);
					}
				}
				
			}

			// Blinks while the remaining time lies between blinkStopCountDown and
			// blinkStartCountDown inclusive; if the stop value exceeds the start value the effect
			// never shows.
			if((timeData.remainingTime <= blinkStartCountDown) &&(timeData.remainingTime >= blinkStopCountDown))
            {
				CommonUtility.SetActiveStatus(_blinkEffect, true);
			}
			else
			{
				CommonUtility.SetActiveStatus(_blinkEffect, false);
			}
		}


        [System.Serializable]
		public class ColorData
        {
			public bool isApplyColorToBars;

			public System.Collections.Generic.List<Colors> colors;

            /// <summary>
            /// Returns the first entry in list order whose threshold is at least the countdown, so
            /// thresholds listed from smallest up form bands; e.g. 5 red, 15 yellow, 60 green gives
            /// yellow at 10. Past every threshold the last entry is used, and an empty list gives
            /// green.
            /// </summary>
            public Color GetColor(int countDown)
            {
				for(int i=0;i<colors.Count;i++)
                {
					if(colors[i].maxTimeToShowThisColor >= countDown)
                    {
						return colors[i].color;
                    }
                }

				if(colors.Count >0)
                {
					return colors[colors.Count - 1].color;
				}
				return Color.green;

				
            }

			[System.Serializable]
			public class Colors
            {
				public Color color;
				public int maxTimeToShowThisColor;
            }
        }
    }

}
