/*
 * Hands the in-game screen prefabs to the inherited ScreenLoader Init when the object wakes, and
 * keeps three bits of table UI state: a flag that gates taps on tokens, the dice glow object, and
 * a single toast text that is shown for a fixed time. Other scripts reach it through the static
 * instance, which each Awake overwrites.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    /// <summary>
    /// The game scene's screens, dice glow, token taps and toasts.
    /// </summary>
    public class InGameUiManager : ScreenLoader
    {
        public static InGameUiManager instance;
        [SerializeField] private GameObject _diceGlowEffect;
        [SerializeField] private Text _toastText;
        private bool _canClickOnToken;

        void Awake()
        {
            instance = this;
            Init(PrefabContainer.Prefabs.inGame.GetPrefabsAsScreen());
        }

        /// <summary>
        /// Tokens take taps only between the player's roll and the move.
        /// </summary>
        public bool CanClickOnToken()
        {
            return _canClickOnToken;
        }

        public void ToggleTokenClick(bool canClickOnToken)
        {
            _canClickOnToken = canClickOnToken;
        }

        public void ToggleDiceGlowEffect(bool isShow)
        {
            _diceGlowEffect.SetActive(isShow);
        }

        public void ShowToast(string message)
        {
            // Stopping the running coroutines cancels an earlier toast's hide timer, so a new
            // message gets its full time and is not hidden early by the old one.
            StopAllCoroutines();
            StartCoroutine(ShowToastForAWhile(message));
        }

        IEnumerator ShowToastForAWhile(string message)
        {
            _toastText.text = message;
            _toastText.gameObject.SetActive(true);
            // WaitForSeconds uses scaled time, so with a time scale of 0 the toast stays up.
            yield return new WaitForSeconds(GameConstant.MESSAGE_POPUP_ACTIVE_DURATION);
            _toastText.gameObject.SetActive(false);
        }
    }
}
