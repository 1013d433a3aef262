using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using CasinoGames;
using LitJson;
using SocketIOClient;
using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// Ludo's table socket at WebConstants.LUDO_SOCKET_URL: sends the dice and chat requests and
    /// hands the server's answers to the game on the main thread.
    /// </summary>
    public class SocketController : MonoBehaviour
    {
        public static SocketController instance;
        private SocketIO _socket;
        private List<SocketResponse> _pendingResponses = new List<SocketResponse>();

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            _socket = new SocketIO(new Uri(WebConstants.GetServerUrl(WebConstants.LUDO_SOCKET_URL)));
            _socket.On(SocketResponseEvents.ON_DICE_RESULT_FOUND.GetEvent(), response =>
            {
                lock (_pendingResponses)
                {
                    _pendingResponses.Add(new SocketResponse(SocketResponseEvents.ON_DICE_RESULT_FOUND, response.GetValue<JsonElement>(0).GetRawText()));
                }
                return Task.CompletedTask;
            });
            _socket.ConnectAsync();
        }

        void Update()
        {
            List<SocketResponse> responses;
            lock (_pendingResponses)
            {
                responses = new List<SocketResponse>(_pendingResponses);
                _pendingResponses.Clear();
            }
            foreach (SocketResponse response in responses)
            {
                if (response.eventType == SocketResponseEvents.ON_DICE_RESULT_FOUND && InGameManager.instance != null)
                {
                    InGameManager.instance.SERVER_GIVEN_DICE_NUMBER = (int)JsonMapper.ToObject(response.data)["diceNumber"];
                }
            }
        }

        void OnDestroy()
        {
            _socket?.Dispose();
        }

        /// <summary>
        /// type is "m" for a text and "e" for an emoji, whose index is the message.
        /// </summary>
        public void SendMessage(string userId, string type, string message)
        {
            Emit(SocketRequestEvents.SendMessage, new Dictionary<string, string> { { "userId", userId }, { "type", type }, { "message", message } });
        }

        /// <summary>
        /// Tells the server the number the player rolled (1..6); it answers with the next one.
        /// </summary>
        public void SendDiceRequest(DiceNumber diceNumber)
        {
            Emit(SocketRequestEvents.RollDice, new Dictionary<string, object> { { "userId", PlayerDataManager.GetPlayerGameDetails().userId }, { "roomId", GlobalGameManager.instance.GetMatchDetails().roomId }, { "diceNumber", (int)diceNumber + 1 } });
        }

        void Emit(SocketRequestEvents requestEvent, object data)
        {
            _socket.EmitAsync(requestEvent.GetEvent(), new object[] { data });
        }
    }
}
