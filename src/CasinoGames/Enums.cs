namespace CasinoGames
{
    /// <summary>
    /// The scenes of the app; each name is also the scene's name in the build.
    /// </summary>
    public enum Scenes
    {
        MainMenu,
        FunTargetTimer,
        FunTarget,
        PingPong,
        Spin2WinProTimer,
        AmericanRoulette,
        AB_Spin,
        RouletteTimer,
        FunCasino,
        Win100,
        AndarBahar,
        DragonVsTiger,
        HorseGame,
        CarRaceGame,
        BullRace,
        SuperOver
    }

    /// <summary>
    /// The games a room can hold. The values are the server's room ids, which the player's
    /// availableRoomIds list (-1 for all) and the room list's subType carry.
    /// </summary>
    public enum GameTypes
    {
        FunTargetTimer = 1,
        FunTarget = 2,
        Ping_Pong = 3,
        Spin2WinProTimer = 4,
        AmericanRoulette = 5,
        AB_Spin = 6,
        RouletteTimer = 7,
        RouletteTimerManualMode = 8,
        FunCasino = 9,
        Win100 = 10,
        AndarBahar = 11,
        DragonVsTiger = 12,
        HorseGame = 13,
        CarRaceGame = 14,
        BullRace = 15,
        SuperOver = 16,
        Ludo = 17,
        Rummy = 18,
        TeenPatti = 19
    }

    /// <summary>
    /// The screens of the main menu.
    /// </summary>
    public enum MainMenuScreens
    {
        SplashScreen,
        Login,
        Lobby,
        ChangePassword,
        AppDownload,
        Message
    }

    /// <summary>
    /// The server routes, mapped to addresses by WebConstants.GetApiUrl.
    /// </summary>
    public enum WebRequestKey
    {
        Login,
        GetRoomDetails,
        ChangePassword,
        GetSettings,
        GetUserDetails,
        GetNumberHistory,
        TakeBet,
        GetQuizHistory,
        ResultHistory,
        Support,
        GetReports,
        ClaimTickets,
        GetListOfTickets,
        GetAdvanceBetTickets,
        GetReportData,
        GetPlayerProgressData,
        SetPlayerProgressData,
        SetLudoPlayerProgressData,
        GetLudoPlayerProgressData,
        Logout,
        GetServerDateTime,
        GetGameLossEntries
    }

    /// <summary>
    /// How WebServices sends a request; any other value posts a WWWForm.
    /// </summary>
    public enum WebRequestMethod
    {
        Post,
        Get,
        GetTexture
    }

    /// <summary>
    /// The socket events the server sends, named by WebConstants.GetSocketResponseEvent.
    /// </summary>
    public enum SocketResponseEvents
    {
        TABLE_MESSAGE,
        PLAYER_OBJECT,
        ON_BET_RESPONSE_FOUND,
        CLAIM_TICKET_REPONSE,
        ON_RECONNECTED,
        ON_JOININNING_MESSAGE_FOUND,
        LEAVE_TABLE,
        CONNECT,
        DISCONNECT,
        ON_SETTINGS_CHANGED_FROM_ADMIN,
        TAKE_BET_RESPONSE,
        UPDATE_EVENT,
        LOGIN,
        CANCEL_BET
    }

    /// <summary>
    /// The sounds SoundManager plays.
    /// </summary>
    public enum SoundTypes
    {
        ChipsSelection,
        Chips,
        CountDownSound,
        NoMoreBets
    }
}
