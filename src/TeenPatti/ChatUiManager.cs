/*
 * Draws the chat panel from the shared log kept by ChatManager and sends typed or preset messages
 * through it. The panel registers itself as the static instance while it is alive, so ChatManager
 * can push refreshes to it. On Start it rebuilds from the full history and clears the pending
 * counter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class ChatUiManager : MonoBehaviour
    {
        public static ChatUiManager instance = null;
        public GameObject myMsg;
        public GameObject opMsg;
        public Transform container;
        public InputField inputField;
        void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }
        // Start is called before the first frame update
        void Start()
        {
            UpdateData(ChatManager.GetChatHistory());
            ChatManager.ResetPendingMessageCounter();
        }

        public void UpdateData(List<ChatData> chatData)
        {
            if (instance == null)
            {
                return;
            }
            // Every existing bubble is removed and the whole list is redrawn, so each refresh
            // costs one instantiation per message in the history.
            for (int i =0; i < container.childCount; i++)
            {
                Destroy(container.GetChild(i).gameObject);
            }

            for(int c =0; c < chatData.Count; c++)
            {
                Debug.Log("Chat data  " + c.ToString() + "    title =   " + chatData[c].title + "  message " + chatData[c].message);
            GameObject messagePrefab = null;

           
                // Own messages use myMsg and everyone else's use opMsg; both prefabs need children
                // named Text, Time and Name that carry Text components.
                if (chatData[c].senderId == GlobalGameManager.USER_ID)
                    messagePrefab = myMsg;
                else
                    messagePrefab = opMsg;

            GameObject msg = GameObject.Instantiate<GameObject>(messagePrefab, container);
                Text txtMessage = msg.transform.Find("Text").GetComponent<Text>();
                Text txtTime = msg.transform.Find("Time").GetComponent<Text>();
                Text txtPlayerName = msg.transform.Find("Name").GetComponent<Text>();
               
                txtMessage.text =chatData[c].message;
                txtTime.text =chatData[c].title;
                // A null name from GetPlayerName shows as an empty label.
                txtPlayerName.text = InGameManagerTeenPatti.instance.GetPlayerName(chatData[c].senderId.ToString()) ?? "";
            }
    }

        public void SendManualMessage()
        {

            // The input field keeps its text after sending.
            if (!string.IsNullOrEmpty(inputField.text))
                ChatManager.SendMessageToServerTeenPatti(inputField.text);
        }

        public void OnClickOnTeenPattiMessage()
        {
        }


        public void SendFastMessage(Text txtMessage)
        {
            // Sends the text of a preset message label; a null label or empty text sends nothing.
            if (txtMessage != null && txtMessage.text.Length > 0)
                ChatManager.SendMessageToServerTeenPatti(txtMessage.text);
        }
    }
}
