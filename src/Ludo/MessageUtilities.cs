/*
 * Static shortcuts that forward to scene singletons: toasts go to InGameUiManager and popups to
 * MainMenuController. Each call reads that manager's static instance, so the matching scene's
 * manager must have woken first.
 */
using System;

namespace Ludo
{
    /// <summary>
    /// Popups of the main menu and toasts of the game scene.
    /// </summary>
    public static class MessageUtilities
    {
        public static void ShowToast(string message)
        {
            InGameUiManager.instance.ShowToast(message);
        }

        public static void ShowSingleButtonPopUP(string message, Action onClickOnOkButton = null)
        {
            MainMenuController.instance.ShowSingleButtonWarning(message, onClickOnOkButton);
        }

        /// <summary>
        /// Only the Yes action is required; the No action may be null and the labels default to
        /// "Yes" and "No".
        /// </summary>
        public static void ShowDoubleButtonPopUP(string message, Action onClickOnYesButton, Action onClickOnNoButton = null, string yesButtonText = "Yes", string noButtonText = "No")
        {
            MainMenuController.instance.ShowDoubleButtonWarning(message, onClickOnYesButton, onClickOnNoButton, yesButtonText, noButtonText);
        }

        /// <summary>
        /// Holds the values MessageScript.ShowMessage reads when it builds the popup.
        /// </summary>
        public class MessageParameters
        {
            public bool isConvertIntoLocalLanguage;
            public bool isShowSingleButtomPopUp;
            public string messageToShow;
            public Action onClickOnOkButton;
            public string okButtonText;
            public Action onClickOnYesButton;
            public Action onClickOnNoButton;
            public string yesButtonText;
            public string noButtonText;
        }
    }
}
