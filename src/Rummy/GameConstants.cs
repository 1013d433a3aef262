/*
 * Static configuration for the rummy client: server addresses, timing and gameplay limits,
 * runtime-adjustable flags and location fields, and lookup tables that turn enum keys into socket
 * event names and HTTP endpoints. The lookup methods log through Debug.LogError and return a
 * fallback instead of throwing when a key has no mapping, so callers must cope with an empty
 * string or a default address. The nested ResolutionDetails class holds shared screen-scaling
 * state that its two methods overwrite in place, so readers see whatever the most recent call
 * computed. A free-text state name can be mapped back to a two-letter key of StateNames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rummy
{
    public static class GameConstants
    {
        public const string BASE_URL = "https://www.game-portal.example";
        public const string COMMON_API_URL = "https://www.game-portal.example:3000";

        /// <summary>
        /// The cash, practice and tournament addresses currently hold the same text, so the mode
        /// branches in GetSocketAPIURL produce identical bases until one of these changes.
        /// </summary>
        public const string CASH_GAME_URL = "https://www.game-portal.example:3013";
        public const string PRACTICE_GAME_URL = "https://www.game-portal.example:3013";
        public const string TOURNAMENT_GAME_URL = "https://www.game-portal.example:3013";
        public const string PHP_BASE = "https://www.game-portal.example";
        public const string CASHFREE_PAYMENT_URL = "https://www.game-portal.example";
        public const string ACTIVE_OFFER_IMAGE_BASE_URL = "https://www.game-portal.example";

        public const string WEBSITE_LINK = "";

        public const string RESPONSIBLE_GAMING = "";
        public const string PRIVACY_POLICY = "";
        public const string TERMS_N_CONDITION = "";

        /// <summary>
        /// Unlike the const links above, these are plain static fields, so other code can assign
        /// them at runtime and GetAppShareLink returns the value as it stands at the time of the
        /// call.
        /// </summary>
        public static string APP_DOWNLOAD_LINK = "";
        public static string APP_SHARE_LINK = "";

        /// <summary>
        /// DATA_SEND_BUFFER_TIME and INTERNET_CHECK_DELAY are marked as seconds; the two
        /// waiting-time limits below carry no unit here.
        /// </summary>
        public const int DATA_SEND_BUFFER_TIME = 3;//seconds
        public const int INTERNET_CHECK_DELAY = 2;//seconds
        public const int MAX_API_WAITING_TIME = 10;
        public const int MAX_WAITING_TIME_TO_DOWNLOAD_IMAGE = 120;

        public const float MAX_DIST_BETWEEN_CARDS = 0.039f;
        public static int MINIMUM_COINS_TO_DEPOSIT = 25;

        public static string WHATS_APP_SUPPPORT_NO = "+910000000000";
        public static int NO_PLAYER_FOUND_BONUS_PERCENT = 0;

        public const string SUPPORT_MAIL = "support@game-portal.example";


        public const int MAX_DEPOSIT_AMT = 25002;

        /// <summary>
        /// These flags and the location fields are mutable statics that other code can overwrite
        /// after startup; USER_STATE_NAME and USER_COUNTRY_CODE start as null until assigned.
        /// </summary>
        public static bool IsBankPaymentEnabled = true;
        public static bool IsUPIPaymentEnabled = true;
        public static bool IsAdharValidateForGamePlay = true;
        public static bool IsAdharValidateForAddCash = true;
        public static string LAT_LONG_LOCATION = "";
        public static string USER_STATE_NAME;
        public static string USER_COUNTRY_CODE;
        public const string STATE_BANNED_TEXT = "Looks like you've logged in from a jurisdiction which doen't allow playing games on our site. If you need more information, please email our Customer Support Team at support@game-portal.example";
        public static bool IsShowFakeOnlinePlayers = true;
        public static string GetAppShareLink()
        {
            return APP_SHARE_LINK;
        }

        /// <summary>
        /// Every branch, including the fallback after the error log for an unmapped mode, builds
        /// the address from CASH_GAME_URL plus the socket.io path. An unknown mode is therefore
        /// logged but still gets a usable Uri rather than null.
        /// </summary>
        public static Uri Get_Socket_URL(GameMode mode)
        {
            if(mode == GameMode.Cash || mode == GameMode.PrivateTable)
            {
                return new Uri(CASH_GAME_URL+"/socket.io/");
            }
            else if (mode == GameMode.Tournament)
            {
                return new Uri(CASH_GAME_URL + "/socket.io/");
            }
            else if (mode == GameMode.Practice)
            {
                return new Uri(CASH_GAME_URL + "/socket.io/");
            }
            else
            {
                Debug.LogError("Socket url not found for mode = " + mode);
            }

            return new Uri(CASH_GAME_URL + "/socket.io/");
        }

        /// <summary>
        /// The base address is picked by mode, with PrivateTable sharing the cash address; a mode
        /// outside Cash, PrivateTable, Practice and Tournament leaves the base as initialised. The
        /// request key then appends a path, for example Cash with PickCard gives CASH_GAME_URL +
        /// "/getCard".
        /// </summary>
        public static string GetSocketAPIURL(GameMode mode, WebRequestKey webRequest)
        {
            string m_socketBaseURL = "";
            if (mode == GameMode.Cash || mode == GameMode.PrivateTable)
            {
                m_socketBaseURL = CASH_GAME_URL;
            }
            else if (mode == GameMode.Practice)
            {
                m_socketBaseURL = PRACTICE_GAME_URL;
            }
            else if (mode == GameMode.Tournament)
            {
                m_socketBaseURL = TOURNAMENT_GAME_URL;
            }

            // Most of these paths match the socket request event names for the same action
            // (showCards, sendShowCards, dropRound, getCard, dropCard); DropInNextTurn maps to
            // autoDrop, which has no socket request event.
            if(webRequest == WebRequestKey.ShowCards)
            {
                return m_socketBaseURL + "/showCards";
            }
            if (webRequest == WebRequestKey.SubmitCards)
            {
                return m_socketBaseURL + "/sendShowCards";
            }
            if (webRequest == WebRequestKey.DropRound)
            {
                return m_socketBaseURL + "/dropRound";
            }
            if (webRequest == WebRequestKey.DropInNextTurn)
            {
                return m_socketBaseURL + "/autoDrop";
            }
            
            if (webRequest == WebRequestKey.PickCard)
            {
                return m_socketBaseURL + "/getCard";
            }
            if (webRequest == WebRequestKey.Discard)
            {
                return m_socketBaseURL + "/dropCard";
            }


            // Any other request key logs both the mode and the key and returns an empty string, so
            // callers receive no usable URL.
            Debug.LogError("Unahdled request found = " +mode + "  request = "+ webRequest);
            return "";
        }
        
        /// <summary>
        /// Reached only through GetResponseEvent. Several names here also appear in
        /// SOCKET_REQUEST_EVENTS (sendMessage, getDiscardDetails, userReJoin, oldMatchResult,
        /// getPrivateRoomDetails), so the same event name is used to send a request and to receive
        /// its reply.
        /// </summary>
        private static readonly Dictionary<SocketEvents,string> SOCKET_RESPONSE_EVENTS = new Dictionary<SocketEvents, string> ()
        {
            {SocketEvents.PLAYER_OBJECT ,"playerObject"},
            {SocketEvents.ON_TURN_CHANGE ,"remainingCardsAndTurn"},
            {SocketEvents.MATCH_MAKING_COUNT_DOWN ,"waitingCountdown"},
            {SocketEvents.PLAYER_TURN_COUNT_DOWN ,"cardDropTimeCount"},
            {SocketEvents.JOKER_CARD_DETAILS ,"jocker"},
            {SocketEvents.SHOW_CARD_TIME ,"showCardTime"},
            {SocketEvents.TABLE_RESULT ,"tableResults"},
            {SocketEvents.NEXT_ROUND_COUNT_DOWN ,"nextRoundTime"},
            {SocketEvents.GAME_OVER_COUNT_DOWN ,"gameOverTime"},
            {SocketEvents.DISCARDED_CARD_DATA ,"getDiscardDetails"},
            {SocketEvents.BOTS_DETAILS ,"getBotPoints"},
            {SocketEvents.ON_RECONNECTED ,"userReconnectMsg"},
            {SocketEvents.TOSS_DATA ,"tosData"},
            {SocketEvents.TOSS_TIMER ,"tosTimer"},
            {SocketEvents.ON_CHAT_RESPONSE_FOUND ,"sendMessage"},
            {SocketEvents.ON_RE_JOIN_SCCESS ,"userReJoin"},
            {SocketEvents.ON_PRIVATE_ROOM_DETAILS_FOUND ,"getPrivateRoomDetails"},
            {SocketEvents.ON_REMATCH_TIMER_FOUND,"rematchTimer"},
            {SocketEvents.ON_REMATCH_DETAILS_FOUND,"reMatchDetails" },
            {SocketEvents.ON_FORCE_LEFT_RESPONSE_FOUND,"forceLeft" },
            {SocketEvents.ON_LAST_ROUND_RESULT_FOUND,"oldMatchResult" },
            {SocketEvents.CHECK_CORRECT_SHOW_COUNT_DOWN,"showTime" },
            {SocketEvents.JOIN_ROOM_MESSAGE_FOUND,"joinRoomMessage" },
            {SocketEvents.MATCH_DETAILS_TEST,"getMatchData" },
            {SocketEvents.ONLINE_PLAYER_COUNT,"onlinePlayerCount" },
            {SocketEvents.SHUFFLE_CARDS,"shuffleCards" },
            { SocketEvents.ON_ADMIN_VALUES_CHANGED, "update-event"},
            { SocketEvents.PRIVATE_TABLE_START_RESP, "startPvtGameRes"}
        };

        /// <summary>
        /// Reached only through GetRequestEvent; adding a RequestEvents member without an entry
        /// here makes that lookup log an error and return an empty string.
        /// </summary>
        private static readonly Dictionary<RequestEvents, string> SOCKET_REQUEST_EVENTS = new Dictionary<RequestEvents, string> ()
        {
            {RequestEvents.JOIN_ROOM,"joinRoom" },
            {RequestEvents.JOIN_TOURNAMENT,"joinTournament" },
            {RequestEvents.PICK_CARD,"getCard" },
            {RequestEvents.DISCARD,"dropCard" },
            {RequestEvents.LEAVE_TABLE,"leftFromTable" },
            {RequestEvents.SHOW_CARD,"showCards" },
            {RequestEvents.SUBMIT_ALL_CARDS,"sendShowCards" },
            {RequestEvents.DROP_GAME,"dropRound" },
            {RequestEvents.GET_DISCARDED_CARD_DETAILS,"getDiscardDetails" },
            {RequestEvents.RECONECT_REQUEST,"userReconnect" },
            {RequestEvents.SEND_MESSAGE,"sendMessage" },
            {RequestEvents.SPLIT_REQUEST,"splitRequest" },
            {RequestEvents.REJOIN_REQUEST,"userReJoin" },
            {RequestEvents.ON_LAST_ROUND_RESULT_FOUND,"oldMatchResult" },
            {RequestEvents.GET_PRIVATE_TABLE_DETAILS,"getPrivateRoomDetails" },
            {RequestEvents.CREATE_PRIVATE_TABLE,"createPrivateRoom" },
            {RequestEvents.JOIN_PRIVATE_ROOM,"joinPrivateRoom" },
            {RequestEvents.DO_LOGIN,"doLogin" },
            {RequestEvents.START_PRIVATE_TABLE_GAME, "startPvtGame" }
        };

        /// <summary>
        /// Public and readonly, but readonly fixes only the reference: other code can still add or
        /// replace entries. Each address is built from COMMON_API_URL when the class is
        /// initialised.
        /// </summary>
        public static readonly Dictionary<WebRequestKey, string> URLS = new Dictionary<WebRequestKey, string>()
        {
            {WebRequestKey.GetUserDetails,COMMON_API_URL + "/user/getUserDetails" },
            {WebRequestKey.SetPlayerProgressData,COMMON_API_URL + "/user/updatePlayerProgress" },
            {WebRequestKey.GetPlayerProgressData,COMMON_API_URL + "/user/getPlayerProgress" },
            {WebRequestKey.GetRoomDetails,COMMON_API_URL + "/rummy/getRummyRoomsDetails" },
            {WebRequestKey.UpdateSessionTables,COMMON_API_URL + "/updateGameTable" },
        };

        /// <summary>
        /// Shared scaling state written by UpdateSafeArea and LoadScreenFactors; its fields keep
        /// their defaults until those methods are called.
        /// </summary>
        public static class ResolutionDetails
        {
            public static Vector2 HORIZONTAL_CURRENT_RESOLUTION;
            public static Vector2 HORIZONTAL_BASE_RESOLUTION = new Vector2(1280, 720);
            public static Vector2 VERTICAL_BASE_RESOLUTION = new Vector2(720, 1280);
            public static float HORIZONTAL_CANVAS_SCALER_VALUE = 0;
            public static float VERTICAL_CANVAS_SCALER_VALUE = 0;
            public static float SafeAreaFactor = 1;
            public static float CARD_GAP_FACTOR = 1;

            public static void UpdateSafeArea()
            {
                // Example: with a screen width of 2400 and a safe area starting at x = 120, the
                // ratio is 0.05 and the halving below leaves 0.025. With no left inset the ratio
                // is 0 and the halving is skipped.
                SafeAreaFactor = Screen.safeArea.x / Screen.width;
                if (SafeAreaFactor > 0)
                {
                    SafeAreaFactor /= 2; //because there is a safe area on both left and right side, we need only left so dividing by value of 2 because we having value double from SafeAreaFactor
                }
            }

            public static void LoadScreenFactors(Vector2 currentResolution)
            {
                // A portrait size is swapped to landscape first, so 1080x2340 becomes 2340x1080;
                // all later maths assumes width is the longer side.
                if (currentResolution.y > currentResolution.x)
                {
                    float rValue = currentResolution.x;
                    currentResolution.x = currentResolution.y;
                    currentResolution.y = rValue;
                }
                HORIZONTAL_CURRENT_RESOLUTION = currentResolution;

                float baseResAspect = HORIZONTAL_BASE_RESOLUTION.x / HORIZONTAL_BASE_RESOLUTION.y;
                float currentResAspect = currentResolution.x / currentResolution.y;

                // Exactly one of the two scaler values ends up 1 and the other 0. Example:
                // 2340x1080 has aspect 2.17, at least the base 1280/720 = 1.78, so the horizontal
                // value is 1. A 1024x768 screen has aspect 1.33, so the vertical value is 1
                // instead.
                if (currentResAspect >= baseResAspect)
                {
                    HORIZONTAL_CANVAS_SCALER_VALUE = 1;
                    VERTICAL_CANVAS_SCALER_VALUE = 0;
                }
                else
                {
                    HORIZONTAL_CANVAS_SCALER_VALUE = 0;
                    VERTICAL_CANVAS_SCALER_VALUE = 1;
                }
                // This ratio falls below 1 on screens wider than the base and rises above 1 on
                // narrower ones: 1.78 / 2.17 gives about 0.82 for 2340x1080, and 1.78 / 1.33 gives
                // about 1.33 for 1024x768.
                CARD_GAP_FACTOR = baseResAspect / currentResAspect;
            }
        }

        /// <summary>
        /// Durations and distances used for card and toss animations; the two ease values are
        /// DOTween Ease settings for picking and throwing cards.
        /// </summary>
        public struct Animations
        {
            public const float CARD_MOVE_DURATION = 0.3f;
            public const float SELECTED_CARD_UP_MOVE_AMOUNT = 20;
            public const float TOSS_ANIMATION_DURATION = 2;
            public const float TOSS_TOTAL_ANIMATION_TIME = 5;
            public const float CARD_DISTRIBUTION_TOTAL_ANIMATION_TIME = 4;
            public const float CARDD_PICK_ANIMATION_DURATION = 0.5f;
            public const float CARDD_THROW_ANIMATION_DURATION = 0.5f;
            public const float CARD_ALIGNMENT_DURATION = 0.5f;

            public const DG.Tweening.Ease CARD_PICK_EASE = DG.Tweening.Ease.InFlash;
            public const DG.Tweening.Ease CARD_THROW_EASE = DG.Tweening.Ease.OutFlash;
        }

        /// <summary>
        /// Keys are two-letter codes and values are lower-case names; GetStateCode searches the
        /// values, so new entries must also be lower case to be found.
        /// </summary>
        public static readonly Dictionary<string, string> StateNames = new Dictionary<string, string> {
                        {"an","andaman and nicobar islands"},
                        {"ap","andhra pradesh"},
                        {"ar","arunachal pradesh"},
                        {"as","assam"},
                        {"br","bihar"},
                        {"cg","chhattisgarh"},
                        {"ch","chandigarh"},
                        {"dn","dadra and nagar haveli"},
                        {"dd","daman and diu"},
                        {"dl","delhi"},
                        {"ga","goa"},
                        {"gj","gujarat"},
                        {"hr","haryana"},
                        {"hp","himachal pradesh"},
                        {"jk","jammu and kashmir"},
                        {"jh","jharkhand"},
                        {"ka","karnataka"},
                        {"kl","kerala"},
                        {"la","ladakh"},
                        {"ld","lakshadweep"},
                        {"mp","madhya pradesh"},
                        {"mh","maharashtra"},
                        {"mn","manipur"},
                        {"ml","meghalaya"},
                        {"mz","mizoram"},
                        {"nl","nagaland"},
                        {"or","odisha"},
                        {"py","puducherry"},
                        {"pb","punjab"},
                        {"rj","rajasthan"},
                        {"sk","sikkim"},
                        {"tn","tamil nadu"},
                        {"ts","telangana"},
                        {"tr","tripura"},
                        {"up","uttar pradesh"},
                        {"uk","uttarakhand"},
                        {"wb","west bengal"}
                    };

        /// <summary>
        /// Colours are #RRGGBB hex strings, not Color values, so callers must parse them or embed
        /// them as text.
        /// </summary>
        public struct ColorCode
        {
            public const string LightGreen = "#45FF00";
            public const string SkyBlue = "#53A2FF";
            public const string Yellow = "#FFEC00";
            public const string Pink = "#F17FFF";
        }

        /// <summary>
        /// Hand and scoring limits: a hand holds 13 cards, a group needs at least 3, at most 6
        /// groups are allowed, and single-card and total points are capped at 10 and 80.
        /// </summary>
        public struct GamePlay
        {
            public const int MAXIMUM_CARD_FOR_GAME = 13;
            public const int MAXIMUM_GAMES_ALLLOWED_AT_SAME_TIME = 3;
            public const int MINIMUM_CARD_REQUIRE_FOR_GROUPING = 3;
            public const int MAXIMUM_POINT_FOR_SINGLE_CARD = 10;
            public const int MAX_CARD_POINT = 80;
            public const int TURN_TIME_END_WARNING_TIME = 15;
            public const int MAXIMUM_GROUP_ALLOWED = 6;
            public const float MAX_GAP_BETWEEN_CARD_GROUPS = 0.035f;
        }
        /// <summary>
        /// ContainsKey is checked before indexing so an unmapped event logs an error and yields an
        /// empty string instead of throwing KeyNotFoundException.
        /// </summary>
        public static string GetResponseEvent(SocketEvents eventName)
        {
            if(SOCKET_RESPONSE_EVENTS.ContainsKey(eventName))
            {
                return SOCKET_RESPONSE_EVENTS[eventName];
            }
            Debug.LogError("Unhandled socket response event found = " + eventName);
            return "";
        }

        public static string GetRequestEvent(RequestEvents requestEvents)
        {
            if (SOCKET_REQUEST_EVENTS.ContainsKey(requestEvents))
            {
                return SOCKET_REQUEST_EVENTS[requestEvents];
            }
            Debug.LogError("Unhandled socket request event found = " + requestEvents);
            return "";
        }

        /// <summary>
        /// Same guard as the event lookups, but the log message does not include the missing key.
        /// </summary>
        public static string GetUrl(WebRequestKey m_webRequestKey)
        {
            if(URLS.ContainsKey(m_webRequestKey))
            {
                return URLS[m_webRequestKey];
            }
            Debug.LogError("Requested URL not found");
            return "";
        }

        public static string GetStateCode(string m_stateName)
        {
            // The input is lower-cased to match the stored values; a null name throws
            // NullReferenceException here.
            m_stateName = m_stateName.ToLower();
            foreach (KeyValuePair<string, string> entry in StateNames)
            {
                // Matching is a substring test, so a partial name is enough: "Kerala" becomes
                // "kerala" and returns "kl". A fragment shared by several states, such as
                // "pradesh", returns the first matching entry in enumeration order.
                if (entry.Value.Contains(m_stateName))
                {
                    return entry.Key;
                }
            }
            // No value contains the name, so an empty string is returned rather than an error
            // being logged.
            return "";
        }
    }
}
