using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    /// <summary>
    /// One seat at the Teen Patti table: who sits there and the chat bubble over it.
    /// </summary>
    public class PlayerScriptTeenPatti : MonoBehaviour
    {
        public string userId;
        public string userName;

        [SerializeField]
        private GameObject chatBubble;
        [SerializeField]
        private Text chatText;

        public void ShowChatMessage(bool isShow, string message)
        {
            chatText.text = message;
            chatBubble.SetActive(isShow);
        }
    }
}
