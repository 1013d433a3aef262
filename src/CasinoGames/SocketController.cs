using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.Json;
using System.Threading.Tasks;
using LitJson;
using Newtonsoft.Json.Linq;
using SocketIOClient;
using TormeZo;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// The app's socket.io client for the table server. It connects after login, joins and leaves
    /// the current room's table, sends the events of WebConstants.SocketEmits, and hands each
    /// reply to the part of the app that takes it. Replies arrive on other threads, so they are
    /// queued and handed on in Update.
    /// </summary>
    public class SocketController : MonoBehaviour
    {
        public static SocketController instance;

        private SocketIO _socket;
        private readonly ConcurrentQueue<KeyValuePair<string, string>> _pendingResponses = new ConcurrentQueue<KeyValuePair<string, string>>();
        private Action<bool> _leaveMatchCallBack;
        private bool _isInTable;
        private bool _isJoinedTable;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            while (_pendingResponses.TryDequeue(out KeyValuePair<string, string> response))
            {
                OnResponseFound(response.Key, response.Value);
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                DisconnectSocket();
            }
        }

        /// <summary>
        /// Connects to the socket server with the logged-in player's token; does nothing while a
        /// connection is open or being made.
        /// </summary>
        public void Init()
        {
            if (_socket != null)
            {
                return;
            }

            Uri socketUrl = new Uri(WebConstants.GetServerUrl(WebConstants.GetSocketURL().AbsoluteUri));
            _socket = new SocketIO(new Uri(socketUrl.GetLeftPart(UriPartial.Authority)), new SocketIOOptions
            {
                Path = socketUrl.AbsolutePath.TrimEnd('/'),
                Query = new NameValueCollection { ["token"] = PlayerDataManager.GetPlayerGameDetails().userToken }
            });
            _socket.OnConnected += (sender, e) => Enqueue(WebConstants.GetSocketResponseEvent(SocketResponseEvents.CONNECT), "");
            _socket.OnDisconnected += (sender, reason) => Enqueue(WebConstants.GetSocketResponseEvent(SocketResponseEvents.DISCONNECT), reason);
            _socket.OnAny((eventName, context) =>
            {
                Enqueue(eventName, GetData(context.RawText));
                return Task.CompletedTask;
            });
            _socket.ConnectAsync();
        }

        /// <summary>
        /// Joins the table of the current room, at once when connected, else as soon as the
        /// connection opens.
        /// </summary>
        public void ConnectToTable()
        {
            _isInTable = true;
            _isJoinedTable = false;
            if (_socket != null && _socket.Connected)
            {
                JoinTable();
            }
            else
            {
                Init();
            }
        }

        /// <summary>
        /// Sends an event with a JSON payload; nothing is sent while the socket is not connected.
        /// </summary>
        public void SendToSocketServer(string eventName, string json)
        {
            if (_socket == null || !_socket.Connected)
            {
                Debug.LogError("Socket not connected, " + eventName + " not sent");
                return;
            }
            _socket.EmitAsync(eventName, new object[] { JsonDocument.Parse(string.IsNullOrEmpty(json) ? "{}" : json).RootElement.Clone() });
        }

        /// <summary>
        /// Drops the replies that arrived but were not handed on yet.
        /// </summary>
        public void ClearAllPendingResponse()
        {
            _pendingResponses.Clear();
        }

        /// <summary>
        /// Leaves the current table; the callback gets whether the server confirmed it, or false at
        /// once when there is no connection.
        /// </summary>
        public void SendLeaveMatchRequest(Action<bool> callBack)
        {
            _isInTable = false;
            if (_socket == null || !_socket.Connected)
            {
                callBack?.Invoke(false);
                return;
            }
            _leaveMatchCallBack = callBack;
            SendToSocketServer(WebConstants.SocketEmits.LeaveTable, JsonUtility.ParseIntoString(new { roomId = GetRoomId() }));
        }

        public void DisconnectSocket()
        {
            _isInTable = false;
            if (_socket == null)
            {
                return;
            }
            SocketIO socket = _socket;
            _socket = null;
            socket.DisconnectAsync().ContinueWith(task => socket.Dispose());
        }

        private void JoinTable()
        {
            string joinEvent = _isJoinedTable ? WebConstants.SocketEmits.ReJoin : WebConstants.SocketEmits.JoinGame;
            _isJoinedTable = true;
            SendToSocketServer(joinEvent, JsonUtility.ParseIntoString(new { roomId = GetRoomId() }));
        }

        private int GetRoomId()
        {
            RoomData roomData = GameManager.instance != null ? GameManager.instance.GetCurrentRoomData() : null;
            return roomData != null ? roomData.roulleteRoomId : 0;
        }

        private void Enqueue(string eventName, string data)
        {
            _pendingResponses.Enqueue(new KeyValuePair<string, string>(eventName, data));
        }

        /// <summary>
        /// The first value of an event, as JSON text (a string value is taken as it is).
        /// </summary>
        private static string GetData(string rawText)
        {
            JArray values = JArray.Parse(rawText);
            if (values.Count < 2)
            {
                return "";
            }
            return values[1].Type == JTokenType.String ? values[1].ToString() : values[1].ToString(Newtonsoft.Json.Formatting.None);
        }

        private void OnResponseFound(string eventName, string data)
        {
            if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.CONNECT))
            {
                SendToSocketServer(WebConstants.SocketEmits.Login, JsonUtility.ParseIntoString(new { token = PlayerDataManager.GetPlayerGameDetails().userToken }));
                if (_isInTable)
                {
                    JoinTable();
                }
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.LEAVE_TABLE))
            {
                Action<bool> callBack = _leaveMatchCallBack;
                _leaveMatchCallBack = null;
                callBack?.Invoke(IsSuccess(data));
            }
            OnTableResponseFound(eventName, data);
            OnTicketResponseFound(eventName, data);
        }

        private static bool IsSuccess(string data)
        {
            JsonData parsedData = JsonUtility.ParseIntoJsonObject(data);
            return parsedData != null && parsedData.IsObject && parsedData.Keys.Contains("success") && JsonUtility.IsSuccess(parsedData);
        }

        private static string GetMessage(string data)
        {
            JsonData parsedData = JsonUtility.ParseIntoJsonObject(data);
            return parsedData != null && parsedData.IsObject && parsedData.Keys.Contains("message") ? JsonUtility.GetMessage(parsedData) : "";
        }

        /// <summary>
        /// Hands the Win100 table's replies to WinGameManager: the table message, the player
        /// object, the bet reply and the join and rejoin replies.
        /// </summary>
        private void OnTableResponseFound(string eventName, string data)
        {
            if (WinGameManager.instance == null)
            {
                return;
            }
            if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.TABLE_MESSAGE))
            {
                WinGameManager.instance.OnTableMessageFound(data);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.PLAYER_OBJECT))
            {
                WinGameManager.instance.OnPlayerObjectFound(data);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.ON_BET_RESPONSE_FOUND))
            {
                WinGameManager.instance.OnBetSubmitResponseFound(data);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.ON_JOININNING_MESSAGE_FOUND))
            {
                WinGameManager.instance.OnReconnected(IsSuccess(data), GetMessage(data), true);
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.ON_RECONNECTED))
            {
                WinGameManager.instance.OnReconnected(IsSuccess(data), GetMessage(data), false);
            }
        }

        /// <summary>
        /// Hands claim replies to the claim and history screens, and a confirmed cancel to the
        /// history and cancel screens.
        /// </summary>
        private void OnTicketResponseFound(string eventName, string data)
        {
            if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.CLAIM_TICKET_REPONSE))
            {
                if (TicketClaimUiManager.instance != null)
                {
                    TicketClaimUiManager.instance.OnClaimTicketSocketResponseFound(data);
                }
                if (WinBetHistoryUiManager.instance != null)
                {
                    WinBetHistoryUiManager.instance.OnClaimTicketSocketResponseFound(data);
                }
            }
            else if (eventName == WebConstants.GetSocketResponseEvent(SocketResponseEvents.CANCEL_BET) && IsSuccess(data))
            {
                if (WinBetHistoryUiManager.instance != null)
                {
                    WinBetHistoryUiManager.instance.OnTicketCanceled();
                }
                if (WinCancelLastBetUiManager.instance != null)
                {
                    WinCancelLastBetUiManager.instance.OnBetCancled();
                }
            }
        }
    }
}
