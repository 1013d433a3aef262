/*
 * Handles the in-game chat screen's buttons: typed text or a preset template is sent through
 * SocketController under the local player's user id with type "m", an emoji index is sent with
 * type "e", and every successful send closes the chat screen. The back button closes the screen
 * without sending anything.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class ChatManager : MonoBehaviour, BackClickHandller
    {

        public InputField inputField;

        public void OnClickedOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            ScreenUtility.DestroyScreen(InGameScreens.Chat);
        }

        public void OnClickOnButton(string eventName)
        {
            // "back" skips the click sound here because OnClickedOnBackButton plays it itself, so
            // the sound is heard only once.
            if (eventName != "back")
            {
                SoundManager.instance.PlaySound(Sounds.Click);
            }

            switch (eventName)
            {
                case "back":
                    OnClickedOnBackButton();
                    break;

                case "send":

                    // Empty input shows a toast and keeps the screen open for typing; any text of
                    // one or more characters, even spaces only, is sent as is.
                    if (inputField.text.Length <= 0)
                    {
                        MessageUtilities.ShowToast("Please enter any message to send");
                    }
                    else
                    {
                        SocketController.instance.SendMessage(PlayerDataManager.GetPlayerGameDetails().userId, "m", inputField.text);
                        ScreenUtility.DestroyScreen(InGameScreens.Chat);
                    }

                    break;

                default:
                    Debug.LogError("UnHandlled Event found in ChatManager = " + eventName);
                    break;
            }
        }

        public void OnClickOnChatTemplate(Text templateText)
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            if (templateText != null)
            {
                SocketController.instance.SendMessage(PlayerDataManager.GetPlayerGameDetails().userId, "m", templateText.text);

            }
            else
            {
                Debug.LogError("Null reference exception found message template text is null");
            }


            // The screen closes even when the template text is null, so nothing is sent but the
            // chat still goes away.
            ScreenUtility.DestroyScreen(InGameScreens.Chat);
        }

        public void OnClickOnEmoji(int emojiTypeIndex)
        {
            // The emoji index is sent as its decimal string, for example 3 becomes "3".
            SocketController.instance.SendMessage(PlayerDataManager.GetPlayerGameDetails().userId, "e", emojiTypeIndex.ToString());
            ScreenUtility.DestroyScreen(InGameScreens.Chat);
        }

    }
}
