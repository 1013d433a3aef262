using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using CasinoGames;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using UnityEngine;

namespace TeenPatti
{
    /// <summary>
    /// The Teen Patti table: its seats and its socket at WebConstants.TEEN_PATTI_SOCKET_URL, which
    /// carries the table chat. Messages arrive on other threads, so they are queued and handed to
    /// ChatManager in Update.
    /// </summary>
    public class InGameManagerTeenPatti : MonoBehaviour
    {
        public static InGameManagerTeenPatti instance;

        [SerializeField]
        private List<PlayerScriptTeenPatti> players = new List<PlayerScriptTeenPatti>();

        private const string CHAT_EVENT = "sendMessage";
        private SocketIO _socket;
        private readonly ConcurrentQueue<string> _pendingChatMessages = new ConcurrentQueue<string>();

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            _socket = new SocketIO(new Uri(WebConstants.GetServerUrl(WebConstants.TEEN_PATTI_SOCKET_URL)));
            _socket.On(CHAT_EVENT, context =>
            {
                // RawText holds the event name and then its values; ChatManager reads the values.
                JArray values = JArray.Parse(context.RawText);
                values.RemoveAt(0);
                _pendingChatMessages.Enqueue(values.ToString(Newtonsoft.Json.Formatting.None));
                return Task.CompletedTask;
            });
            _socket.ConnectAsync();
        }

        private void Update()
        {
            while (_pendingChatMessages.TryDequeue(out string message))
            {
                ChatManager.OnChatMessageDataFound(message);
            }
        }

        private void OnDestroy()
        {
            instance = null;
            _socket?.Dispose();
        }

        /// <summary>
        /// Sends a chat message to the table; nothing is sent while the socket is not connected.
        /// </summary>
        public void SendChatMessage(ChatData chatData)
        {
            if (_socket == null || !_socket.Connected)
            {
                Debug.LogError("Teen Patti socket not connected, chat message not sent");
                return;
            }
            _socket.EmitAsync(CHAT_EVENT, new object[] { System.Text.Json.JsonDocument.Parse(chatData.ParseIntoString()).RootElement.Clone() });
        }

        /// <summary>
        /// Returns the seat of the player with this id, or null when the player is not seated.
        /// </summary>
        public PlayerScriptTeenPatti GetPlayerObject(string userId)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].userId == userId)
                {
                    return players[i];
                }
            }
            return null;
        }

        public string GetPlayerName(string userId)
        {
            PlayerScriptTeenPatti player = GetPlayerObject(userId);
            return player != null ? player.userName : null;
        }
    }
}
