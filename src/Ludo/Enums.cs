namespace Ludo
{
    /// <summary>
    /// The AI's situation lists, in the order AIManager indexes them (0..8); NormalMove is the
    /// fallback list.
    /// </summary>
    public enum ActionStates
    {
        EnterAble,
        KillAbleWithDice,
        HomeStretch,
        FleeFromHome,
        StopPointNearHome,
        StopPoint,
        FleeFromKillZone,
        KillAble,
        NormalMove
    }

    /// <summary>
    /// Dice faces, 0-based: the value plus one is the number of pips and the value is the sprite
    /// index.
    /// </summary>
    public enum DiceNumber
    {
        ONE,
        TWO,
        THREE,
        FOUR,
        FIVE,
        SIX
    }

    /// <summary>
    /// PlayerPrefs keys of Ludo's own data.
    /// </summary>
    public enum PrefsKey
    {
        AIData,
        SettingsData,
        MatchDetails
    }

    /// <summary>
    /// Sound effects, in the order of SoundManager's sounds array.
    /// </summary>
    public enum Sounds
    {
        Click,
        Dice
    }

    /// <summary>
    /// OFFLINE is the game without a server: no room, and each seat rolls its own dice.
    /// </summary>
    public enum GameMode
    {
        ONLINE,
        OFFLINE,
        PlAY_WITH_FRIENDS
    }

    /// <summary>
    /// Ludo's scenes; each value is the scene's name.
    /// </summary>
    public enum GameScenes
    {
        MainMenu,
        InGame
    }

    /// <summary>
    /// Main menu screens, in the order of the prefab list given to ScreenLoader.Init.
    /// </summary>
    public enum MainMenuScreens
    {
        Splash,
        ColorSelection,
        LoadingScreen,
        AddCash
    }

    /// <summary>
    /// In-game screens, in the order of the prefab list given to ScreenLoader.Init.
    /// </summary>
    public enum InGameScreens
    {
        Chat,
        Settings
    }

    /// <summary>
    /// Board colours, set as ints on the colour buttons.
    /// </summary>
    public enum BoardColors
    {
        Red,
        Green,
        Yellow,
        Blue
    }

    public enum SocketResponseEvents
    {
        PLAY_GAME,
        SINGLE_PLAYER_OBJECT,
        MATCH_MAKING_COUNT_DOWN,
        ROLL_DICE_COUNT_DOWN,
        ON_DICE_RESULT_FOUND,
        ON_TOKEN_MOVE_EVENT_FOUND,
        ON_RECONNECTED,
        ON_MESSAGE_FOUND,
        ON_ROOM_DETAILS_FOUND,
        IS_BOT_WINNER,
        ONLINE_PLAYER_COUNT,
        ON_ADMIN_VALUE_CHANGED,
        QUIZ,
        ON_GAME_OVER_COUNT_DOWN_FOUND,
        ON_QUIZ_RESULT_FOUND
    }

    public enum SocketRequestEvents
    {
        Login,
        JoinRoom,
        RollDice,
        MoveToken,
        LeaveTable,
        SendMessage,
        CreatePrivateRoom,
        GetPrivateRoomDetails,
        JoinPrivateRoom,
        SendReconnectRequest,
        OnlinePlayers,
        SubmitQuizAns
    }

    /// <summary>
    /// A screen or panel that handles the back button.
    /// </summary>
    public interface BackClickHandller
    {
        void OnClickedOnBackButton();
    }
}
