/*
 * Drives the message popup. Each Show method activates the popup and sets the message, then shows
 * one button group and hides the other. It labels the buttons and attaches their callbacks through
 * SetButton. The popup object is reused for every message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The message popup, with one button (Ok) or two (Yes/No). A button click closes the popup
    /// and then runs that button's callback.
    /// </summary>
    public class MessageScript : MonoBehaviour
    {
        [SerializeField]
        private Text _messageText;

        [SerializeField]
        private GameObject _singleButtonParent;
        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Text _okButtonText;

        [SerializeField]
        private GameObject _dualButtonParent;
        [SerializeField]
        private Button _yesButton;
        [SerializeField]
        private Text _yesButtonText;
        [SerializeField]
        private Button _noButton;
        [SerializeField]
        private Text _noButtonText;

        public void ShowSingleButtonPopUp(string message, Action callBack, string okButtonText)
        {
            gameObject.SetActive(true);
            _messageText.text = message;
            _singleButtonParent.SetActive(true);
            _dualButtonParent.SetActive(false);
            _okButtonText.text = okButtonText;
            SetButton(_okButton, callBack);
        }

        public void ShowDualButtonPopUp(string message, Action yesCallBack, Action noCallBack, string yesButtonText, string noButtonText)
        {
            gameObject.SetActive(true);
            _messageText.text = message;
            _singleButtonParent.SetActive(false);
            _dualButtonParent.SetActive(true);
            _yesButtonText.text = yesButtonText;
            _noButtonText.text = noButtonText;
            SetButton(_yesButton, yesCallBack);
            SetButton(_noButton, noCallBack);
        }

        private void SetButton(Button button, Action callBack)
        {
            // Removing listeners first stops earlier popups' callbacks from piling up;
            // RemoveAllListeners clears only the listeners added in code.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // The popup closes before the callback runs, so a callback that opens a new
                // message reactivates this object and the new message stays visible; a null
                // callback only closes the popup.
                gameObject.SetActive(false);
                callBack?.Invoke();
            });
        }
    }
}
