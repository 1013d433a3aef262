/*
 * Keeps a static, in-memory chat log and moves messages between the local player and the table.
 * Outgoing text is wrapped in a ChatData with the local user id and an empty title, then handed to
 * the in-game manager to send. Incoming server JSON is parsed, appended to the shared log, pushed
 * to the chat panel if one is open, and shown as a bubble over the sending player.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TeenPatti
{
    /// <summary>
    /// One chat line; title holds the server's title field, and the chat panel shows it in its time
    /// label.
    /// </summary>
    [System.Serializable]
    public class ChatData
    {
        public int senderId;
        public string message;
        public string title;
    }

    public class ChatManager : MonoBehaviour
    {
        [SerializeField]
        public static List<ChatData> chatHistoryData = new List<ChatData>();

        static int pendingMessageCount = 0;
        public static List<ChatData> GetChatHistory()
        {
            return chatHistoryData;
        }

        public static void ResetPendingMessageCounter()
        {
            pendingMessageCount = 0;
        }

        public static void SendMessageToServerTeenPatti(string messageToSend)
        {
            ChatData sendData = new ChatData();
            sendData.senderId = GlobalGameManager.USER_ID;
            sendData.message = messageToSend;
            sendData.title = "";
            InGameManagerTeenPatti.instance.SendChatMessage(sendData);
        }

        public static void OnChatMessageDataFound(string serverResponse)
        {
            // Expects a JSON array whose first element has from, desc and title fields; int.Parse
            // throws if from is not numeric.
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(serverResponse);

            ChatData currentChatData = new ChatData();
            currentChatData.senderId = int.Parse(data[0]["from"].ToString());
            currentChatData.message = data[0]["desc"].ToString();
            currentChatData.title = data[0]["title"].ToString();
            chatHistoryData.Add(currentChatData);
            if (ChatUiManager.instance != null)
            {
                ChatUiManager.instance.UpdateData(chatHistoryData);
            }

            PlayerScriptTeenPatti player = InGameManagerTeenPatti.instance.GetPlayerObject(currentChatData.senderId.ToString());

            if (player != null)
            {
                player.ShowChatMessage(true, currentChatData.message);
            }
            else
            {
                Debug.LogError("Null reference exception found player object is null in chatManager");
            }
        }
    }
}
