/*
 * Fills the popup from a MessageParameters object. isShowSingleButtomPopUp picks whether OK or the
 * Yes and No pair is visible. Every show relabels and rewires all three buttons, hidden ones
 * included.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    /// <summary>
    /// The popup: a message with OK alone or with Yes and No. A button hides the popup, then runs
    /// its action.
    /// </summary>
    public class MessageScript : MonoBehaviour
    {
        [SerializeField] private Text _messageText;
        [SerializeField] private Button _okButton;
        [SerializeField] private Button _yesButton;
        [SerializeField] private Button _noButton;

        public void ShowMessage(MessageUtilities.MessageParameters messageParameters)
        {
            _messageText.text = messageParameters.messageToShow;
            _okButton.gameObject.SetActive(messageParameters.isShowSingleButtomPopUp);
            _yesButton.gameObject.SetActive(!messageParameters.isShowSingleButtomPopUp);
            _noButton.gameObject.SetActive(!messageParameters.isShowSingleButtomPopUp);
            // Hidden buttons are set too, so no button keeps an action from an earlier popup.
            SetButton(_okButton, messageParameters.okButtonText, messageParameters.onClickOnOkButton);
            SetButton(_yesButton, messageParameters.yesButtonText, messageParameters.onClickOnYesButton);
            SetButton(_noButton, messageParameters.noButtonText, messageParameters.onClickOnNoButton);
        }

        void SetButton(Button button, string buttonText, Action callBack)
        {
            // A button with no Text on itself or its children keeps its old label.
            Text label = button.GetComponentInChildren<Text>();
            if (label != null)
            {
                label.text = buttonText;
            }
            // Removes only listeners added from code, so a reused button runs just the current
            // action; listeners set in the inspector stay.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // Hiding first lets the action open a new popup on this same object without that
                // popup being hidden right after.
                gameObject.SetActive(false);
                callBack?.Invoke();
            });
        }
    }
}
