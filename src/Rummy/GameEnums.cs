namespace Rummy
{
    /// <summary>
    /// The kinds of Rummy table.
    /// </summary>
    public enum GameMode
    {
        Cash, PrivateTable, Practice, Tournament
    }

    /// <summary>
    /// Rummy's HTTP requests: the game routes of GameConstants.GetSocketAPIURL and the common
    /// routes of GameConstants.URLS.
    /// </summary>
    public enum WebRequestKey
    {
        ShowCards, SubmitCards, DropRound, DropInNextTurn, PickCard, Discard,
        GetUserDetails, SetPlayerProgressData, GetPlayerProgressData, GetRoomDetails, UpdateSessionTables
    }

    /// <summary>
    /// Events the Rummy server sends; GameConstants.GetResponseEvent gives their names.
    /// </summary>
    public enum SocketEvents
    {
        PLAYER_OBJECT, ON_TURN_CHANGE, MATCH_MAKING_COUNT_DOWN, PLAYER_TURN_COUNT_DOWN, JOKER_CARD_DETAILS, SHOW_CARD_TIME,
        TABLE_RESULT, NEXT_ROUND_COUNT_DOWN, GAME_OVER_COUNT_DOWN, DISCARDED_CARD_DATA, BOTS_DETAILS, ON_RECONNECTED,
        TOSS_DATA, TOSS_TIMER, ON_CHAT_RESPONSE_FOUND, ON_RE_JOIN_SCCESS, ON_PRIVATE_ROOM_DETAILS_FOUND, ON_REMATCH_TIMER_FOUND,
        ON_REMATCH_DETAILS_FOUND, ON_FORCE_LEFT_RESPONSE_FOUND, ON_LAST_ROUND_RESULT_FOUND, CHECK_CORRECT_SHOW_COUNT_DOWN,
        JOIN_ROOM_MESSAGE_FOUND, MATCH_DETAILS_TEST, ONLINE_PLAYER_COUNT, SHUFFLE_CARDS, ON_ADMIN_VALUES_CHANGED, PRIVATE_TABLE_START_RESP
    }

    /// <summary>
    /// Events the Rummy client sends; GameConstants.GetRequestEvent gives their names.
    /// </summary>
    public enum RequestEvents
    {
        JOIN_ROOM, JOIN_TOURNAMENT, PICK_CARD, DISCARD, LEAVE_TABLE, SHOW_CARD, SUBMIT_ALL_CARDS, DROP_GAME,
        GET_DISCARDED_CARD_DETAILS, RECONECT_REQUEST, SEND_MESSAGE, SPLIT_REQUEST, REJOIN_REQUEST, ON_LAST_ROUND_RESULT_FOUND,
        GET_PRIVATE_TABLE_DETAILS, CREATE_PRIVATE_TABLE, JOIN_PRIVATE_ROOM, DO_LOGIN, START_PRIVATE_TABLE_GAME
    }
}
