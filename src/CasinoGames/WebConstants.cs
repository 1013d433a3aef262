/*
 * Holds the fixed server endpoints, timing values and message text shared by the client, and maps
 * request keys and socket-response enums to endpoint paths and event names. GetApiUrl returns an
 * empty string for keys it does not map, and GetSocketResponseEvent does the same after logging an
 * error. GetServerUrl can move any address to another host through the CASINO_SERVER environment
 * variable, and GetSocketURL builds the socket.io endpoint from SOCKET_URL.
 */
using System;
using UnityEngine;

namespace CasinoGames
{
    public static class WebConstants
    {
        #region BASE URLS
        public const string BASE_URL = "https://casino-server.example";
        /// <summary>
        /// Each service endpoint is the base host plus a port suffix, joined at compile time as
        /// const string concatenation.
        /// </summary>
        public const string API_URL = BASE_URL + ":3000";
        public const string SOCKET_URL = BASE_URL + ":3001";
        public const string RUMMY_SOCKET_URL = "https://casino-server.example" + ":3013";
        public const string LUDO_SOCKET_URL = "https://casino-server.example" + ":3012";
        public const string TEEN_PATTI_SOCKET_URL = BASE_URL + ":3014/";
        public const string BUNDLE_URL = "https://bundles.example/roulette/gamescenes";
        #endregion BASE URLS

        #region OTHER CONSTANTS
        public const int MAX_API_WAITING_TIME = 10;
        public const int MAX_WAITING_TIME_TO_DOWNLOAD_IMAGE = 120;
        public const int RESEND_OTP_COUNT_DOWN = 5;
        public const int INTERNET_CHECK_DELAY = 2;
        public const float DATA_SEND_BUFFER_TIME = 2f;
        public const string ACCOUNT_BLOCK_OR_BET_BLOCK_TEXT = "Your account is blocked please contact to your agent or distributor";
        #endregion OTHER CONSTANTS

        #region Server urls
        /// <summary>
        /// When the environment variable CASINO_SERVER is set (for example http://127.0.0.1), its
        /// scheme and host replace those of the address, keeping port and path; unset, the address
        /// stays as written.
        /// </summary>
        public static string GetServerUrl(string url)
        {
            string server = Environment.GetEnvironmentVariable("CASINO_SERVER");
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(url))
            {
                return url;
            }
            // new Uri throws UriFormatException when the variable does not hold an absolute URI,
            // so a malformed value makes every call fail rather than fall back.
            Uri serverUri = new Uri(server);
            UriBuilder address = new UriBuilder(url) { Scheme = serverUri.Scheme, Host = serverUri.Host };
            // AbsoluteUri normalizes the result, so an address with no path comes back with a
            // trailing slash, and the text can differ from the input in more than the host.
            return address.Uri.AbsoluteUri;
        }

        public static Uri GetSocketURL()
        {
            // Adds the socket.io path to SOCKET_URL, so the result points at the socket port's
            // /socket.io/ endpoint.
            return new Uri(SOCKET_URL + "/socket.io/");
        }

        /// <summary>
        /// Each case returns a complete literal that does not depend on BASE_URL or API_URL, so
        /// changing those constants does not change these results. GetNumberHistory and
        /// GetQuizHistory return the same endpoint.
        /// </summary>
        public static string GetApiUrl(WebRequestKey keyName)
        {
            switch (keyName)
            {
                case WebRequestKey.Login: return "https://casino-server.example:3000/auth/login";
                case WebRequestKey.GetRoomDetails: return "https://casino-server.example:3000/game/getRoomsDetails";
                case WebRequestKey.ChangePassword: return "https://casino-server.example:3000/auth/changePassword";
                case WebRequestKey.GetSettings: return "https://casino-server.example:3000/game/getSetting";
                case WebRequestKey.GetUserDetails: return "https://casino-server.example:3000/auth/getUserDetails";
                case WebRequestKey.GetNumberHistory: return "https://casino-server.example:3000/game/getGameResults";
                case WebRequestKey.TakeBet: return "https://casino-server.example:3000/game/takeBet";
                case WebRequestKey.GetQuizHistory: return "https://casino-server.example:3000/game/getGameResults";
                case WebRequestKey.ResultHistory: return "https://casino-server.example:3000/game/resultHistory";
                case WebRequestKey.Support: return "https://casino-server.example:3000/game/addSupport";
                case WebRequestKey.GetReports: return "https://casino-server.example:3000/game/resultHistorySum";
                case WebRequestKey.ClaimTickets: return "https://casino-server.example:3000/game/getGameResultUniqueIdClaim";
                case WebRequestKey.GetListOfTickets: return "https://casino-server.example:3000/game/getGameResultUniqueId";
                case WebRequestKey.GetAdvanceBetTickets: return "https://casino-server.example:3000/game/getAdvanceBetHistory";
                case WebRequestKey.GetReportData: return "https://casino-server.example:3000/game/getNetSellDetails";
                case WebRequestKey.GetPlayerProgressData: return "https://casino-server.example:3000/auth/getPlayerProgress";
                case WebRequestKey.SetPlayerProgressData: return "https://casino-server.example:3000/auth/updatePlayerProgress";
                case WebRequestKey.SetLudoPlayerProgressData: return "https://casino-server.example:3000/ludo/updateLudoPlayerProgress";
                case WebRequestKey.GetLudoPlayerProgressData: return "https://casino-server.example:3000/ludo/getLudoPlayerProgress";
                case WebRequestKey.Logout: return "https://casino-server.example:3000/auth/logout";
                case WebRequestKey.GetServerDateTime: return "https://casino-server.example:3000/game/getServerDateTime";
                case WebRequestKey.GetGameLossEntries: return "https://casino-server.example:3000/game/getGameLossEntries";
            }
            // Unmapped keys return an empty string without logging, unlike GetSocketResponseEvent.
            return "";
        }
        #endregion Server urls

        #region Socket Events
        /// <summary>
        /// Game-state names kept as const members of a struct, used as WebConstants.GameStates
        /// members; the struct holds no instance data.
        /// </summary>
        public struct GameStates
        {
            public const string BET_LOCK = "stopbetting";
            public const string RESULT = "result";
            public const string BETTING = "betting";
            public const string LastQuiz = "lastQuiz";
        }
        /// <summary>
        /// Event names passed when emitting on the socket; each string must match its receiver
        /// exactly, spelling included.
        /// </summary>
        public struct SocketEmits
        {
            public const string Login = "login";
            public const string JoinGame = "joinGame";
            public const string ReJoin = "reJoinGame";
            public const string LeaveTable = "leaveRoom";
            public const string SubmitBet = "submitBet";
            public const string SubmitManualMode = "submitManualBet";
            public const string SubmitBetFinal = "submitBetFinal";
            public const string SubmitBetForSpinWheel = "spinWheel";
            public const string TakeBet = "takeBet";
            public const string CancelBet = "cancleBet";
            public const string ClaimTicket = "claimTicket";
            public const string LoginAgain = "loginAgain";
        }

        /// <summary>
        /// Translates a response enum into the event name to listen for; CONNECT and DISCONNECT map
        /// to the socket.io connection event names.
        /// </summary>
        public static string GetSocketResponseEvent(SocketResponseEvents responseEvent)
        {
            switch (responseEvent)
            {
                case SocketResponseEvents.TABLE_MESSAGE: return "tableMessage";
                case SocketResponseEvents.PLAYER_OBJECT: return "playerObj";
                case SocketResponseEvents.ON_BET_RESPONSE_FOUND: return "submitBetRes";
                case SocketResponseEvents.CLAIM_TICKET_REPONSE: return "claimTicketRes";
                case SocketResponseEvents.ON_RECONNECTED: return "reJoinGameRes";
                case SocketResponseEvents.ON_JOININNING_MESSAGE_FOUND: return "joinGameRes";
                case SocketResponseEvents.LEAVE_TABLE: return "leaveRoomRes";
                case SocketResponseEvents.CONNECT: return "connect";
                case SocketResponseEvents.DISCONNECT: return "disconnect";
                case SocketResponseEvents.ON_SETTINGS_CHANGED_FROM_ADMIN: return "updateEvent";
                case SocketResponseEvents.TAKE_BET_RESPONSE: return "takeBetRes";
                case SocketResponseEvents.UPDATE_EVENT: return "update-event";
                case SocketResponseEvents.LOGIN: return "loginRes";
                case SocketResponseEvents.CANCEL_BET: return "cancleBetRes";
                // Any value without a case logs an error naming it and returns an empty string.
                default:
                    Debug.LogError("Unhadled request event found = " + responseEvent.ToString());
                    return "";
            }
        }
        #endregion Socket Events
    }
}
