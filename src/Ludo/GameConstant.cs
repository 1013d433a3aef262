/*
 * Holds the Ludo game's shared tuning values (animation speeds, delays, turn and network timings,
 * colour codes) and turns enum keys into the strings the game exchanges with its server. Three
 * private dictionaries map socket response events, socket request events and web-request keys to
 * event names or full endpoint URLs, and the GetEvent and GetURL extension methods look them up. A
 * key missing from its map logs an error through Unity's Debug and yields an empty string, so
 * callers get "" rather than an exception. Endpoint URLs are built once, when the type is
 * initialised, by joining the private API base with each path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebRequestKey = CasinoGames.WebRequestKey;

namespace Ludo
{
    public static class GameConstant
    {
        //Token animation constant
        public const int TOTAL_TOKENS = 4;
        public const float TOKEN_FORWARD_SPEED = 0.2f;
        /// <summary>
        /// Backward moves use a tenth of the forward step value, so the two speeds are not
        /// interchangeable.
        /// </summary>
        public const float TOKEN_BACKWARD_SPEED = 0.02f;
        public const float TOKEN_SCALE_SPEED = 0.2f;
        public const float DICE_ANIMATION_DELAY = 0.03f;
        public const float LOADING_DELAY_AFTER_MINIMIZE = 3f;
        public const int USER_TURN_TIME = 20;
        /// <summary>
        /// Offline play waits longer between turns than online play, where the socket round trip
        /// already adds delay.
        /// </summary>
        public const float TURN_SWITCH_DELAY_OFFLINE = 0.5f;
        public const float TURN_SWITCH_DELAY_ONLINE = 0.1f;
        public const float POS_VALIDATE_DELAY = 0.1f;
        public const float BUFFER_TIME_TO_SEND_DATA = 3f;
        public const float RECONNECT_DELAY = 3f;
        public const int  TOKEN_DEFAULT_LAYER_INDEX = 10;
        public const int  TOTAL_GLOBAL_POS          = 52; 
        //Socket ONLY communication 
        public const string MESSAGE_IDENTIFIER_TEXT = "m";
        public const string EMOJI_IDENTIFIER_TEXT = "e";
        /// <summary>
        /// Hex colour strings in #RRGGBB form, kept as constants so they can be used wherever a
        /// compile-time string is required.
        /// </summary>
        public struct ColorCode
        {
            public const string LightGreen = "#45FF00";
            public const string SkyBlue = "#53A2FF";
            public const string Yellow = "#FFEC00";
            public const string Pink = "#F17FFF";
        }

        public const float OUT_ANIMATION_TIME = 0.5f;
        public const float IN_ANIMATION_TIME = .4f;
        public const float NEXT_SCREEN_COME_DELAY = .2f;
        public const float SPLASH_SCREEN_DELAY = 8f;
        public const float MESSAGE_POPUP_ACTIVE_DURATION = 3f;
        public const float GIFT_ICON_ACTIVE_DURATION = 2f;
        /// <summary>
        /// Derived from TimeSpan ticks: 600,000,000 / 10,000,000 = 60 seconds per minute, times 4
        /// gives 240, so this is four minutes expressed in seconds.
        /// </summary>
        public const int MAX_WAITING_TIME_TO_DOWNLOAD_IMAGE = (int)(TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond * 4);
        public const int MAX_API_WAITING_TIME = 10;
        public const string DEFAULT_ERROR = "Server response not found";

        public const string BASE_URL = "https://www.game-server.example";
        /// <summary>
        /// Private, so other code reaches this host only through GetURL or GetInvitationLink. REST
        /// calls use port 3000 and the socket uses port 3012.
        /// </summary>
        private const string API_URL = "https://www.game-server.example:3000";
        public const string SOCKET_BASE_URL = "https://www.game-server.example:3012";
        public const float NETWORK_CHECK_DELAY = 2f;

        /// <summary>
        /// Declares two separate constants on one line.
        /// </summary>
        public const int API_RETRY_LIMIT = 2, API_TIME_OUT_LIMIT = 10;

        /// <summary>
        /// Several names, such as sendMessage, getPrivateRoomDetails and onlinePlayerCount, also
        /// appear in the request map, so the same server event name is used in both directions.
        /// </summary>
        private static readonly Dictionary<SocketResponseEvents, string> Socket_Response_Events = new Dictionary<SocketResponseEvents, string>
        {
            { SocketResponseEvents.PLAY_GAME , "playerObject"},
            { SocketResponseEvents.SINGLE_PLAYER_OBJECT , "singlePlayerObj"},
            { SocketResponseEvents.MATCH_MAKING_COUNT_DOWN , "startRoundWaiting"},
            { SocketResponseEvents.ROLL_DICE_COUNT_DOWN , "rollDiceTimer"},
            { SocketResponseEvents.ON_DICE_RESULT_FOUND , "diceResult"},
            { SocketResponseEvents.ON_TOKEN_MOVE_EVENT_FOUND , "moveTokenResult"},
            { SocketResponseEvents.ON_RECONNECTED , "userReconnectMsg"},
            { SocketResponseEvents.ON_MESSAGE_FOUND , "sendMessage"},
            { SocketResponseEvents.ON_ROOM_DETAILS_FOUND , "getPrivateRoomDetails"},
            { SocketResponseEvents.IS_BOT_WINNER , "isBotWinner"},
            { SocketResponseEvents.ONLINE_PLAYER_COUNT , "onlinePlayerCount"},
            { SocketResponseEvents.ON_ADMIN_VALUE_CHANGED , "updateEvent" },
            { SocketResponseEvents.QUIZ , "quiz"},
            { SocketResponseEvents.ON_GAME_OVER_COUNT_DOWN_FOUND , "gameOverTime"},
            { SocketResponseEvents.ON_QUIZ_RESULT_FOUND , "submitQuizAnsRes"}
        };

        private static readonly Dictionary<SocketRequestEvents, string> Socket_Request_Events = new Dictionary<SocketRequestEvents, string>
      {
          { SocketRequestEvents.Login , "doLogin"},
          { SocketRequestEvents.JoinRoom , "joinRoom"},
          { SocketRequestEvents.RollDice , "diceRoll"},
          { SocketRequestEvents.MoveToken , "moveToken"},
          { SocketRequestEvents.LeaveTable , "leftFromTable"},
          { SocketRequestEvents.SendMessage , "sendMessage"},
          { SocketRequestEvents.CreatePrivateRoom , "createPrivateRoom"},
          { SocketRequestEvents.GetPrivateRoomDetails , "getPrivateRoomDetails"},
          { SocketRequestEvents.JoinPrivateRoom , "joinPrivateRoom"},
          { SocketRequestEvents.SendReconnectRequest , "userReconnect"},
          { SocketRequestEvents.OnlinePlayers , "onlinePlayerCount"},
          { SocketRequestEvents.SubmitQuizAns , "submitQuizAns"}
      };

        /// <summary>
        /// Only these five keys resolve; GetURL returns "" for any other WebRequestKey value.
        /// </summary>
        private static readonly Dictionary<WebRequestKey, string> URLS = new Dictionary<WebRequestKey, string>
        {
            {WebRequestKey.GetUserDetails,API_URL+"/user/getUserDetails" },
            {WebRequestKey.GetRoomDetails,API_URL+"/ludo/getLudoRoomsDetails" },
            {WebRequestKey.GetSettings,API_URL+"/game/getSettings" },
            {WebRequestKey.SetLudoPlayerProgressData,API_URL+"/user/playerProgressSet" },
            {WebRequestKey.GetLudoPlayerProgressData,API_URL+"/user/playerProgressGet" },
        };

        /// <summary>
        /// The referral code is placed in the path exactly as passed, with no encoding, and no
        /// check for null or empty input.
        /// </summary>
        public static string GetInvitationLink(string m_refferralCode)
        {
            return $"{API_URL}/auth/inviteUsers/{m_refferralCode}";
        }
        /// <summary>
        /// Declared as an extension, so callers write key.GetURL(). Lookup failure is reported only
        /// in the log, and execution continues with an empty URL.
        /// </summary>
        public static string GetURL(this WebRequestKey requestKey)
        {
            if (URLS.ContainsKey(requestKey))
                return URLS[requestKey];

            Debug.LogError("Unhandled API key found = " + requestKey);
            return "";
        }

        public static string GetEvent(this SocketResponseEvents eventName)
        {
            if (Socket_Response_Events.ContainsKey(eventName))
                return Socket_Response_Events[eventName];

            Debug.LogError("Unhandled socket response event found = " + eventName);
            return "";
        }
        /// <summary>
        /// This overload takes the request enum and works the same way as the response overload,
        /// with its own map.
        /// </summary>
        public static string GetEvent(this SocketRequestEvents eventName)
        {
            if (Socket_Request_Events.ContainsKey(eventName))
                return Socket_Request_Events[eventName];

            Debug.LogError("Unhandled socket response event found = " + eventName);
            return "";
        }
    }
}
