/*
 * Tests for the Ludo module, with every scene assembled by hand from bare GameObjects. Private
 * fields are set through EngineHost.SetField the way the scene files would wire them. Login posts
 * straight to the server on port 3000 and stores the profile with its token. NewScene resets the
 * engine and player prefs, App adds the shared managers, and either Menu builds the main menu or
 * Match builds a four-seat board. The tests then read results through small helpers such as
 * Tables, Stats, PopupText and Played. Because prefs are wiped only in NewScene, a test that calls
 * EngineHost.Reset alone keeps saved settings across its simulated restart.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Ludo;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PlayerData = Ludo.SnakeLadder.PlayerData;

[Collection("server")]
public class LudoTests
{
    // ---- scene helpers ----

    /// <summary>The server's address the app uses (CASINO_SERVER) with a port.</summary>
    private static string Server(int port)
    {
        // Builds the base address from CASINO_SERVER plus a port; C# concatenation treats an unset
        // (null) variable as empty, which would give just ":3000".
        return Environment.GetEnvironmentVariable("CASINO_SERVER") + ":" + port;
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // Every helper object is a plain GameObject; with a null parent it stays at the scene
        // root.
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject.AddComponent<T>();
    }

    private static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // The template is inactive, so components added to it do not get Awake or Start while it
        // only serves as a prefab.
        prefab.SetActive(false);
        return prefab;
    }

    private static void NewScene()
    {
        EngineHost.Reset();
        // Player prefs hold settings, AI learning data and match details, so wiping them keeps one
        // test's saved state out of the next.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        // An empty in-game screen list is the default; GameUi replaces it when a test needs chat
        // or settings screens.
        PrefabContainer.Prefabs.inGame = new PrefabContainer.ScreenPrefabs { screens = new GameObject[0] };
    }

    /// <summary>Logs in on the server as the lobby does and keeps the profile with its token.</summary>
    private static PlayerGameDetails Login(string userName, string password)
    {
        using HttpClient client = new HttpClient();
        // The body is the JSON form of a pair, with the name as Item1 and the password as Item2,
        // built by plain concatenation.
        string body = "{\"Item1\":\"" + userName + "\",\"Item2\":\"" + password + "\"}";
        // Blocks on .Result for both the request and the body read, so the profile is ready before
        // any manager starts.
        JObject answer = JObject.Parse(client.PostAsync(Server(3000) + "/auth/login", new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
        PlayerGameDetails details = answer["data"].ToObject<PlayerGameDetails>();
        // The token comes from the answer's top level, not from its data object, so it is copied
        // onto the profile by hand.
        details.userToken = (string)answer["token"];
        // Publishing the profile globally lets later managers and the socket send this player's id
        // and token.
        PlayerDataManager.SetPlayerData(details);
        return details;
    }

    /// <summary>The app's services: Ludo's manager, the web client and the sounds (click, dice).</summary>
    private static Ludo.SoundManager App()
    {
        Add<GlobalGameManager>("GlobalGameManager");
        Add<CasinoGames.WebServices>("WebServices");
        Ludo.SoundManager sounds = Add<Ludo.SoundManager>("SoundManager");
        // The music source lives on the manager itself, while each effect is a separate object
        // named for its sound.
        sounds.bgMusic = sounds.gameObject.AddComponent<AudioSource>();
        sounds.sounds = new[] { "ClickSound", "DiceSound" }.Select(n =>
        {
            AudioSource source = Add<AudioSource>(n);
            // Each effect gets an empty clip, so an AudioSource exists to copy even though nothing
            // audible plays.
            source.clip = new AudioClip();
            return source.gameObject;
        }).ToArray();
        return sounds;
    }

    private static int Played(string sound)
    {
        // Unity names an instantiated copy after its source plus "(Clone)", so this counts the
        // live copies of one sound object, one per play that still exists.
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(a => a.gameObject.name == sound + "(Clone)");
    }

    private static Button AddButton(string name, Transform parent)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Add<Text>("Label", button.transform);
        return button;
    }

    private static string PopupText(MessageScript popup)
    {
        // Returns null while the popup is hidden, which lets tests assert that it closed.
        return popup.gameObject.activeSelf ? EngineHost.GetField<Text>(popup, "_messageText").text : null;
    }

    private static Button PopupButton(MessageScript popup, string button)
    {
        // The popup's buttons are private fields named "_okButton", "_yesButton" and "_noButton",
        // matching the names set in Menu.
        return EngineHost.GetField<Button>(popup, "_" + button + "Button");
    }

    /// <summary>The colour and table screen's prefab, wired as in the scene file.</summary>
    private static GameObject ColorSelectionPrefab()
    {
        GameObject prefab = Prefab("ColorSelection");
        ColorSelectionScript script = prefab.AddComponent<ColorSelectionScript>();
        // Builds one selectable option: a button, its value (a colour or a player count) and a
        // child image used as the highlight.
        ColorSelectionScript.ChildData.ButtonData Choice(string name, int value)
        {
            Button button = AddButton(name, prefab.transform);
            return new ColorSelectionScript.ChildData.ButtonData { buttonValue = value, button = button, activeEffect = Add<Image>(name + "Effect", button.transform).gameObject };
        }
        // Each table row must have children named EntryAmount, Win and ActiveIcon, because Tables
        // and the table tests find them by those names.
        GameObject room = Prefab("Room");
        room.AddComponent<Button>();
        Add<Text>("EntryAmount", room.transform);
        Add<Text>("Win", room.transform);
        Add<Image>("ActiveIcon", room.transform);
        // The colour screen reads all its parts from this private data; only two colours and two
        // player counts are offered here.
        EngineHost.SetField(script, "_childData", new ColorSelectionScript.ChildData
        {
            colorActiveEffect = new[] { Choice("Red", (int)BoardColors.Red), Choice("Yellow", (int)BoardColors.Yellow) },
            playersActiveEffect = new[] { Choice("TwoPlayers", 2), Choice("FourPlayers", 4) },
            roomPrefab = room,
            container = Add<Image>("Rooms", prefab.transform).transform,
            playButtonParent = Add<Image>("Play", prefab.transform).gameObject,
            roomSelectionParent = Add<Image>("RoomSelection", prefab.transform).gameObject,
        });
        return prefab;
    }

    /// <summary>Ludo's main menu scene for a logged-in player, run until the tables are listed.</summary>
    private static MessageScript Menu(string userName, string password, bool waitForTables = true, bool online = true)
    {
        NewScene();
        EngineHost.SetInternetReachable(online);
        Login(userName, password);
        App();
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        // The main menu's screen prefabs, with the colour and table screen second in the list.
        PrefabContainer.Prefabs.mainMenu = new PrefabContainer.ScreenPrefabs { screens = new[] { Prefab("Splash"), ColorSelectionPrefab(), Prefab("LoadingScreen"), Prefab("AddCash") } };
        GameObject menu = new GameObject("MainMenu");
        // The menu stays inactive while it is wired, so the controller's start-up code runs only
        // at SetActive below, after the popup is assigned.
        menu.SetActive(false);
        Ludo.MainMenuController controller = menu.AddComponent<Ludo.MainMenuController>();
        Add<Canvas>("Canvas", menu.transform).gameObject.AddComponent<CanvasScaler>();
        MessageScript popup = Add<MessageScript>("Popup", menu.transform);
        EngineHost.SetField(popup, "_messageText", Add<Text>("Message", popup.transform));
        foreach (string button in new[] { "ok", "yes", "no" })
        {
            EngineHost.SetField(popup, "_" + button + "Button", AddButton(button, popup.transform));
        }
        // The field name keeps the controller's own spelling.
        EngineHost.SetField(controller, "_warniningPopUpUI", new Ludo.MainMenuController.WarniningPopUpUI { messageScript = popup });
        menu.SetActive(true);
        if (waitForTables)
        {
            // Waits until the colour screen has listed at least one table and the loading screen
            // clone is gone.
            Assert.True(EngineHost.RunUntil(() => Rooms().Count > 0 && GameObject.Find("LoadingScreen(Clone)") == null));
        }
        return popup;
    }

    private static ColorSelectionScript Colors()
    {
        // Returns the colour screen's static instance under its own spelling; it is null until a
        // colour screen has been created.
        return ColorSelectionScript.instacne;
    }

    private static ColorSelectionScript.ChildData Choices()
    {
        return EngineHost.GetField<ColorSelectionScript.ChildData>(Colors(), "_childData");
    }

    private static List<Transform> Rooms()
    {
        Transform container = Colors() == null ? null : Choices().container;
        // Gives an empty list when no colour screen or container exists yet, so RunUntil can poll
        // safely.
        return container == null ? new List<Transform>() : Enumerable.Range(0, container.childCount).Select(container.GetChild).ToList();
    }

    private static string Tables()
    {
        // Unity removes destroyed objects only at the end of a frame, so one frame first keeps
        // rows being replaced out of the count.
        EngineHost.RunFrames(1);
        // Each row reads as "entry/win", e.g. "10/18", joined by spaces in container order.
        return string.Join(" ", Rooms().Select(r => r.Find("EntryAmount").GetComponent<Text>().text + "/" + r.Find("Win").GetComponent<Text>().text));
    }

    private static InGameUiManager GameUi(params GameObject[] screens)
    {
        // Sets the in-game screen prefabs before the UI manager is created, so it can spawn them
        // by index.
        PrefabContainer.Prefabs.inGame = new PrefabContainer.ScreenPrefabs { screens = screens };
        InGameUiManager ui = Add<InGameUiManager>("InGameUi");
        // The dice glow object is what Glows reads to tell whether the player's dice is rollable.
        EngineHost.SetField(ui, "_diceGlowEffect", new GameObject("DiceGlow"));
        EngineHost.SetField(ui, "_toastText", Add<Text>("Toast", ui.transform));
        return ui;
    }

    /// <summary>
    /// The game scene, wired as in the scene file, for the match the colour screen stored: its UI,
    /// the AI, the tap detector and the board's four seats (Red, Green, Yellow, Blue), each with
    /// four tokens in base (token i of seat s at 100i, 100s) and its dice. The player is Red.
    /// </summary>
    private static PlayerScript[] Match(GameMode mode, int players, params GameObject[] screens)
    {
        App();
        MatchDetails match = GlobalGameManager.instance.GetMatchDetails();
        (match.gameMode, match.numberOfPlayers, match.userChoosenColor) = (mode, players, BoardColors.Red);
        GameUi(screens);
        Add<AIManager>("AI");
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        Add<ClickDetector>("ClickDetector");
        PlayerScript[] seats = Enumerable.Range(0, 4).Select(s =>
        {
            PlayerScript seat = Add<PlayerScript>("Seat" + s);
            EngineHost.SetField(seat, "_tokens", Enumerable.Range(0, 4).Select(i =>
            {
                TokenScript token = Add<TokenScript>("Token" + i, seat.transform);
                token.gameObject.tag = "Token";
                token.gameObject.AddComponent<BoxCollider2D>();
                // Tokens sit on a 100-unit grid, token i at x = 100i and seat s at y = 100s, so
                // Tap(i, s) hits exactly that token.
                token.transform.position = new Vector3(100 * i, 100 * s, 0);
                // Each seat's start cell is 13 times its index: Red 0, Green 13, Yellow 26, Blue
                // 39.
                EngineHost.SetField(token, "_startGlobalPos", 13 * s);
                return token;
            }).ToArray());
            DiceScript dice = Add<DiceScript>("dice", seat.transform);
            dice.gameObject.AddComponent<Image>();
            dice.gameObject.AddComponent<Button>();
            return seat;
        }).ToArray();
        // All four seats are handed over; which ones stay in play is left to the match settings,
        // as the two-player test shows.
        EngineHost.SetField(Add<InGameManager>("InGameManager"), "_players", seats);
        // One frame lets every added component run Awake and Start before the test places tokens.
        EngineHost.RunFrames(1);
        return seats;
    }

    /// <summary>Puts the seat's tokens at these progress values, the rest in base.</summary>
    private static TokenScript[] Place(PlayerScript seat, params int[] positions)
    {
        TokenScript[] tokens = seat.GetAllTokens();
        for (int i = 0; i < tokens.Length; i++)
        {
            // Tokens beyond the given values go to 0, the base, so Place(seat) with no values
            // sends all four home to base.
            tokens[i].SetCurrentPos(i < positions.Length ? positions[i] : 0);
        }
        return tokens;
    }

    private static void Tap(int token, int seat)
    {
        // Points the mouse at the token's grid position, holds the button for one frame, then
        // releases it for another, so the press and release land in separate frames.
        EngineHost.SetMousePosition(new Vector3(100 * token, 100 * seat, 0));
        EngineHost.SetMouseButton(0, true);
        EngineHost.RunFrames(1);
        EngineHost.SetMouseButton(0, false);
        EngineHost.RunFrames(1);
    }

    private static bool Glows(InGameUiManager ui)
    {
        return EngineHost.GetField<GameObject>(ui, "_diceGlowEffect").activeSelf;
    }

    private static string Stats(MovableTokensData stats)
    {
        // Each list prints as "index:names", e.g. "1:Token1", with an empty name list when no
        // token qualifies.
        return string.Join(" ", stats.movableTokens.Select((list, i) => i + ":" + string.Join(",", list.Select(t => t.name))));
    }

    // ---- issue 7: play ----

    [Fact]
    public void AiSortsMovesPicksOneLearnsAndScores()
    {
        NewScene();
        // Match does not log in, so a minimal profile with an id is set for the managers to read.
        PlayerDataManager.SetPlayerData(new PlayerGameDetails { userId = "me" });
        PlayerScript[] seats = Match(GameMode.OFFLINE, 4);
        AIManager ai = AIManager.instance;
        // Ours start at cell 0: base, cell 9, home lane 53, star cell 47. Yellow's start at 26: cells 12 and 6.
        PlayerScript me = seats[0];
        TokenScript[] tokens = Place(me, 0, 10, 53, 48);
        Place(seats[2], 39, 33);

        // A three takes token 1 onto the opponent 3 cells ahead; the base token stays.
        MovableTokensData three = ai.GetTokenStats(me, DiceNumber.THREE);
        // Nine lists: Token1 appears in lists 1 and 6, list 8 holds Tokens 1 to 3, and Token0 is
        // in none because it is still in base.
        Assert.Equal("0: 1:Token1 2: 3: 4: 5: 6:Token1 7: 8:Token1,Token2,Token3", Stats(three));
        Assert.Same(tokens[1], ai.GetBestTokenToMove(three, me, DiceNumber.THREE));
        // A six lets the base token enter, and entering is always taken with the seeded odds.
        Assert.Same(tokens[0], ai.GetBestTokenToMove(ai.GetTokenStats(me, DiceNumber.SIX), me, DiceNumber.SIX));

        // Learning: the player moved token 1; successes and tries go up and are kept.
        ai.LearnPlayerAction(three, tokens[1]);
        ai.WriteActionParametrs();
        int[,] kept = JObject.Parse(PlayerPrefs.GetString("AIData"))["actions"].ToObject<int[,]>();
        // Reads the saved counts for rows 1, 8 and 6, the lists Token1 was in: column 1 is 11 for
        // each, and column 0 is 11, 6 and 2.
        Assert.Equal(new[] { 11, 11, 6, 11, 2, 11 }, new[] { kept[1, 0], kept[1, 1], kept[8, 0], kept[8, 1], kept[6, 0], kept[6, 1] });
        // A fresh AI manager loads the saved learning data during its first frame, so row 1's
        // first count is still 11.
        AIManager next = Add<AIManager>("NextAI");
        EngineHost.RunFrames(1);
        Assert.Equal(11, EngineHost.GetField<ActionParameters>(next, "actionParameters").actions[1, 0]);

        // 10+53+48 positions, +5 home lane, +2 star, +5 for the capture 3 ahead, -5 for the threat 3 behind.
        Assert.Equal(118, ai.GetWinningProbabilityPoint(me));

        // No opponent on the loop, no star or safe landing for a two: the furthest token moves.
        Place(me);
        Place(seats[2]);
        TokenScript[] green = Place(seats[1], 0, 0, 18, 30);
        // Green starts at cell 13, so progress 18 and 30 put its tokens on open loop cells; with
        // no other rule applying, the one at 30 is picked.
        Assert.Same(green[3], ai.GetBestTokenToMove(ai.GetTokenStats(seats[1], DiceNumber.TWO), seats[1], DiceNumber.TWO));
        // Blue's tokens are all in base and a five cannot free them, so no token is picked and the
        // result is null.
        Assert.Null(ai.GetBestTokenToMove(ai.GetTokenStats(seats[3], DiceNumber.FIVE), seats[3], DiceNumber.FIVE));
        // A home-lane token moves only when the throw fits, and finishing is its own list.
        Place(me, 54, 56);
        // With a three, 54 + 3 = 57 fits the home lane, but 56 + 3 = 59 overshoots it, so only
        // Token0 is listed.
        Assert.Equal("0: 1: 2:Token0 3: 4: 5: 6: 7: 8:Token0", Stats(ai.GetTokenStats(me, DiceNumber.THREE)));
    }

    [Fact]
    public void OfflineMatchGoesRoundThePlayerAndTheAi()
    {
        NewScene();
        PlayerDataManager.SetPlayerData(new PlayerGameDetails { userId = "me" });
        PlayerScript[] seats = Match(GameMode.OFFLINE, 2);
        InGameUiManager ui = InGameUiManager.instance;
        // Two players sit opposite: the player Red, the AI Yellow; Green and Blue stay empty.
        Assert.Equal(new[] { true, false, true, false }, InGameManager.instance.GetAllPlayers().Select(p => p != null));
        // Red's token on cell 13 lands on an unsafe cell (14..19) whatever the throw.
        TokenScript[] mine = Place(seats[0], 14), theirs = Place(seats[2], 20);
        DiceScript dice = seats[0].GetComponentInChildren<DiceScript>();
        // Waits until the match has handed the first turn to the player.
        Assert.True(EngineHost.RunUntil(() => dice.CanRollDice()));
        Assert.True(Glows(ui));
        // A tap on the AI's dice does not roll it, even while it could roll.
        DiceScript aiDice = seats[2].GetComponentInChildren<DiceScript>();
        // The AI dice is briefly made rollable, so the refused click shows that ownership, not
        // availability, blocks it.
        aiDice.ToggleDiceRollAvailability(true);
        aiDice.GetComponent<Button>().onClick.Invoke();
        aiDice.ToggleDiceRollAvailability(false);
        Assert.Equal(0, Played("DiceSound"));
        // Tokens take no tap before the roll.
        Tap(0, 0);
        Assert.Equal(14, mine[0].GetCurrentPos());
        dice.GetComponent<Button>().onClick.Invoke();
        // The second click is ignored once a roll has started, so exactly one dice sound plays.
        dice.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, Played("DiceSound"));
        Assert.False(Glows(ui));
        Assert.True(EngineHost.RunUntil(() => ui.CanClickOnToken()));
        // Sprite i shows number i + 1, so the index of the shown sprite gives the thrown value.
        int pips = Array.IndexOf(dice.diceNumberSprites, dice.diceImage.sprite) + 1;
        // An AI token waits where the player's lands; the AI's own tokens take no tap.
        theirs[1].SetCurrentPos(40 + pips);
        Tap(0, 2);
        Assert.Equal(20, theirs[0].GetCurrentPos());
        Tap(0, 0);
        // The player's token advances by the throw and the AI token on that cell is sent back to
        // 0.
        Assert.Equal((14 + pips, 0), (mine[0].GetCurrentPos(), theirs[1].GetCurrentPos()));
        Assert.False(ui.CanClickOnToken());
        // The player's move is learned straight away: row 8's second count is saved as 11.
        Assert.Equal(11, (int)JObject.Parse(PlayerPrefs.GetString("AIData"))["actions"][8][1]);

        // The AI rolls and moves by itself, then the turn comes back.
        Assert.True(EngineHost.RunUntil(() => Glows(ui)));
        int moved = theirs.Sum(t => t.GetCurrentPos());
        // Yellow's tokens summed to 20 before the AI turn, so a larger sum proves it moved one.
        Assert.True(moved > 20);

        // With every token home, no roll moves one: the turn passes on to the AI and back.
        Place(seats[0], 57, 57, 57, 57);
        dice.GetComponent<Button>().onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => theirs.Sum(t => t.GetCurrentPos()) > moved && dice.CanRollDice()));
    }

    [Fact]
    public void OnlineDiceShowsTheServersNumberOnThePlayersTurn()
    {
        NewScene();
        PlayerDataManager.SetPlayerData(new PlayerGameDetails { userId = "me" });
        PlayerScript[] seats = Match(GameMode.ONLINE, 2);
        Add<Ludo.SocketController>("LudoSocket");
        Place(seats[0], 14);
        DiceScript dice = seats[0].GetComponentInChildren<DiceScript>();
        // In online mode the throw comes from the server; the wait ends once it has arrived and
        // the player may roll.
        Assert.True(EngineHost.RunUntil(() => InGameManager.instance.SERVER_GIVEN_DICE_NUMBER != 0 && dice.CanRollDice()));
        int serverNumber = InGameManager.instance.SERVER_GIVEN_DICE_NUMBER;
        dice.GetComponent<Button>().onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => InGameUiManager.instance.CanClickOnToken()));
        // The shown face is the server's number, indexed from zero.
        Assert.Same(dice.diceNumberSprites[serverNumber - 1], dice.diceImage.sprite);
    }

    [Fact]
    public void SnakeLadderSeatDrivesItsProfileAndLives()
    {
        NewScene();
        App();
        Ludo.SnakeLadder.ProfileUI profile = Add<Ludo.SnakeLadder.ProfileUI>("Profile");
        DiceBehaviour dice = Add<DiceBehaviour>("dice", profile.transform);
        dice.gameObject.AddComponent<Image>();
        dice.gameObject.AddComponent<Button>();
        Image bar = Add<Image>("Bar", profile.transform);
        bar.fillAmount = 0.5f;
        Transform lives = Add<Image>("Life_Container", profile.transform).transform;
        Image[] life = Enumerable.Range(0, 3).Select(i => Add<Image>("Life" + i, lives)).ToArray();
        Sprite active = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Sprite lost = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        // The life helper takes the container of life images and the sprite that marks a live one.
        Ludo.SnakeLadder.LifeData lifeData = new Ludo.SnakeLadder.LifeData(lives, active);
        EngineHost.SetField(profile, "_diceScript", dice);
        EngineHost.SetField(profile, "_barImage", bar);
        EngineHost.RunFrames(1);
        // Binds the dice to no owner and to the colour "Red" before the seat uses it.
        dice.Initialize(null, "Red");

        Ludo.SnakeLadder.PlayerScript seat = Add<Ludo.SnakeLadder.PlayerScript>("Seat");
        seat.Init(profile, new PlayerData { userId = "u1", userName = "One" });
        seat.OnTurnStarted();
        Assert.True(dice.CanRollDice());
        seat.ResetTurn();
        // Resetting the turn disables rolling but keeps the dice image shown and empties the turn
        // bar.
        Assert.False(dice.CanRollDice());
        Assert.True(dice.diceImage.enabled);
        Assert.Equal(0f, bar.fillAmount);

        Assert.All(life, l => Assert.Same(active, l.sprite));
        lifeData.UpdateLifeCount(1, active, lost);
        // One life left keeps the first image active and marks the other two as lost.
        Assert.Equal(new[] { active, lost, lost }, life.Select(l => l.sprite));
    }

    [Fact]
    public void TextScriptSetsItsTextAndEmojiHolderGivesFrames()
    {
        NewScene();
        TextScript script = Add<TextScript>("Label");
        // The text component is a private field named "text", set here by reflection.
        EngineHost.SetField(script, "text", script.gameObject.AddComponent<Text>());
        script.SetText("Your turn");
        Assert.Equal("Your turn", script.GetText().text);

        EmojiSpriteHolder holder = Add<EmojiSpriteHolder>("Emoji");
        Sprite[] love = { Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) };
        holder.emojiSpriteHolder = new[] { new EmojiSpriteHolder.EmojiSpriteAnimations { emojiType = EmojiSpriteHolder.EmojiType.Love, sprites = love } };
        EngineHost.RunFrames(1);
        // The holder returns the stored array itself for a known emoji, and null for a type it
        // holds no frames for.
        Assert.Same(love, EmojiSpriteHolder.instance.GetEmojiSprites(EmojiSpriteHolder.EmojiType.Love));
        Assert.Null(EmojiSpriteHolder.instance.GetEmojiSprites(EmojiSpriteHolder.EmojiType.Angry));
    }

    // ---- issue 8: menus ----

    [Fact]
    public void StartUpListsTablesAndResumesTheUnfinishedGame()
    {
        // The tables are not awaited, because this player has an unfinished game that loads the
        // game scene directly.
        Menu("ludoresume", "secret5", false);
        Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "InGame"));
        // The resumed match's room id comes from the server's record of that unfinished game.
        Assert.Equal("ludo3", GlobalGameManager.instance.GetMatchDetails().roomId);
    }

    [Fact]
    public void StartUpWithoutInternetOffersRetryAndCancel()
    {
        const string noInternet = "Unable to fetch user details please check your internet connection and try again.";
        // The last argument makes the internet unreachable, so the user details fetch fails at
        // start-up.
        MessageScript popup = Menu("player1", "secret1", false, false);
        EngineHost.RunFrames(2);
        Assert.Equal(noInternet, PopupText(popup));
        Assert.Equal("Retry Cancel", PopupButton(popup, "yes").GetComponentInChildren<Text>().text + " " + PopupButton(popup, "no").GetComponentInChildren<Text>().text);
        // Retry hides the popup and fetches again, which fails again.
        PopupButton(popup, "yes").onClick.Invoke();
        // Retry hides the popup and fetches again; with no network the same message comes back at
        // once.
        Assert.Equal(noInternet, PopupText(popup));
        PopupButton(popup, "no").onClick.Invoke();
        Assert.Null(PopupText(popup));
        // Cancel closes the popup and quits the app exactly once.
        Assert.Equal(1, EngineHost.QuitCount);
    }

    [Fact]
    public void TablesArePagedAndChosen()
    {
        Menu("player1", "secret1");
        // Two players, classic: six tables by entry, four a page, 10% commission off the pot.
        Assert.Equal("10/18 20/36 50/90 100/180", Tables());
        // The first table is chosen as soon as the tables are listed.
        Assert.Equal("ludo2", GlobalGameManager.instance.GetMatchDetails().roomId);
        Colors().HandleClickEvent("next");
        Assert.Equal("200/360 500/900", Tables());
        Colors().HandleClickEvent("next");
        // Paging wraps around: next on the last page returns to the first, and prev on the first
        // goes to the last.
        Assert.Equal("10/18 20/36 50/90 100/180", Tables());
        Colors().HandleClickEvent("prev");
        Assert.Equal("200/360 500/900", Tables());

        // On the second page, index 1 is the 500 table, whose details become the match's.
        Rooms()[1].GetComponent<Button>().onClick.Invoke();
        Assert.True(Rooms()[1].Find("ActiveIcon").gameObject.activeSelf);
        Assert.False(Rooms()[0].Find("ActiveIcon").gameObject.activeSelf);
        MatchDetails match = GlobalGameManager.instance.GetMatchDetails();
        Assert.Equal(("ludo3", 500f, 900f, 10f), (match.roomId, match.entryAmount, match.winnigAmount, match.commission));

        Choices().playersActiveEffect[1].button.onClick.Invoke();
        // Switching to four players rebuilds the list with only the tables for that count.
        Assert.Equal("10/36 50/180", Tables());
        Choices().colorActiveEffect[1].button.onClick.Invoke();
        Assert.Equal((4, BoardColors.Yellow), (match.numberOfPlayers, match.userChoosenColor));
    }

    [Fact]
    public void PlayStoresTheMatchAndLoadsTheGame()
    {
        Menu("player2", "secret2");
        Colors().HandleClickEvent("play");
        Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "InGame"));
        // Play saves the match details to prefs as JSON before the game scene loads.
        Assert.Equal("ludo2", JObject.Parse(PlayerPrefs.GetString("MatchDetails"))["roomId"]);
    }

    [Fact]
    public void PlayIsRefusedOnLowBalanceOrBlockAndOfflineHasNoRoom()
    {
        MessageScript popup = Menu("newplayer", "secret3");
        Colors().HandleClickEvent("next");
        Tables();
        // Picks the 500 table on page two, which is more than this player's balance.
        Rooms()[1].GetComponent<Button>().onClick.Invoke();
        Colors().HandleClickEvent("play");
        Assert.Equal("You don't have sufficient balance.", PopupText(popup));
        Colors().HandleClickEvent("confirmPlay");
        // Confirming play gives a different insufficient-balance message from the plain play
        // click.
        Assert.Equal("You don't have sufficient balance please add balance to continue.", PopupText(popup));
        // A player count with no table clears the chosen one, and Play is refused.
        Colors().OnPlayerCountChange(3);
        Assert.Equal("", Tables());
        Assert.Equal(("", 0f), (GlobalGameManager.instance.GetMatchDetails().roomId, GlobalGameManager.instance.GetMatchDetails().entryAmount));
        Colors().HandleClickEvent("play");
        Assert.Equal("No table found for the selected players, please select another.", PopupText(popup));

        // Offline play loads the game with no room and no entry amount.
        Ludo.MainMenuController.instance.StartOfflineGame();
        Colors().HandleClickEvent("play");
        Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "InGame"));
        Assert.Equal(("", 0f), (GlobalGameManager.instance.GetMatchDetails().roomId, GlobalGameManager.instance.GetMatchDetails().entryAmount));

        popup = Menu("blocked", "secret4");
        Colors().HandleClickEvent("confirmPlay");
        // For a blocked account, confirming play shows the block message.
        Assert.Equal("Your account is blocked please contact to your agent or distributor", PopupText(popup));
    }

    [Fact]
    public void SettingsAreKeptAndDriveMusicAndSounds()
    {
        NewScene();
        Ludo.SoundManager sounds = App();
        SettingsManager settings = Add<SettingsManager>("Settings");
        // Each toggle is a pair of on and off objects, set into private fields; all six are kept
        // in order for the checks below.
        ChildData toggles = new ChildData { musicUI = new ChildData.SettingsUI(), sfxUI = new ChildData.SettingsUI(), vibrations = new ChildData.SettingsUI() };
        GameObject[] onOff = new[] { toggles.musicUI, toggles.sfxUI, toggles.vibrations }.SelectMany(ui =>
        {
            GameObject on = new GameObject("On"), off = new GameObject("Off");
            EngineHost.SetField(ui, "onObject", on);
            EngineHost.SetField(ui, "offObject", off);
            return new[] { on, off };
        }).ToArray();
        EngineHost.SetField(settings, "_childData", toggles);
        EngineHost.RunFrames(1);
        sounds.Init();
        Assert.True(sounds.bgMusic.isPlaying);
        // With fresh prefs every setting starts on, so each on object is shown and each off object
        // hidden.
        Assert.Equal(new[] { true, false, true, false, true, false }, onOff.Select(o => o.activeSelf));

        settings.OnClickOnButton("music");
        Assert.False(sounds.bgMusic.isPlaying);
        settings.OnClickOnButton("sfx");
        settings.OnClickOnButton("vibrations");
        // The three button clicks leave two ClickSound copies.
        Assert.Equal(2, Played("ClickSound"));
        Assert.Equal(new[] { false, true, false, true, false, true }, onOff.Select(o => o.activeSelf));

        // A new run reads the kept settings: no music, and no click sound.
        EngineHost.Reset();
        sounds = App();
        EngineHost.RunFrames(1);
        Assert.False(sounds.bgMusic.isPlaying);
        sounds.PlaySound(Sounds.Click);
        // With effects off, playing a click creates no sound copy.
        Assert.Equal(0, Played("ClickSound"));
        Assert.False(GlobalGameManager.instance.GetSettingsData().isVibrationsOn);
    }

    [Fact]
    public void ChatSendsTextTemplateAndEmojiOverTheLudoSocket()
    {
        NewScene();
        Login("player1", "secret1");
        GameObject chatPrefab = Prefab("Chat");
        chatPrefab.AddComponent<ChatManager>().inputField = Add<InputField>("Input", chatPrefab.transform);
        Match(GameMode.ONLINE, 2, chatPrefab, Prefab("Settings"));
        InGameUiManager ui = InGameUiManager.instance;
        Add<Ludo.SocketController>("LudoSocket");
        ConcurrentQueue<string> heard = new ConcurrentQueue<string>();
        using SocketIOClient.SocketIO listener = new SocketIOClient.SocketIO(new Uri(Server(3012)));
        listener.On("sendMessage", context =>
        {
            System.Text.Json.JsonElement message = context.GetValue<System.Text.Json.JsonElement>(0);
            // Each heard message is recorded as "type:message:userId" for the ordered comparison
            // below.
            heard.Enqueue(message.GetProperty("type") + ":" + message.GetProperty("message") + ":" + message.GetProperty("userId"));
            return System.Threading.Tasks.Task.CompletedTask;
        });
        listener.ConnectAsync().Wait();
        // Waits until the game socket has joined a match and received a throw, so chat has a live
        // connection.
        Assert.True(EngineHost.RunUntil(() => InGameManager.instance.SERVER_GIVEN_DICE_NUMBER != 0));
        ChatManager Chat()
        {
            // Sending closes the chat screen, so each send spawns a fresh one by its screen index.
            ui.SpawnScreen((int)InGameScreens.Chat, null);
            return UnityEngine.Object.FindObjectOfType<ChatManager>();
        }

        ChatManager chat = Chat();
        chat.OnClickOnButton("send");
        // An empty input is not sent; the toast asks for a message instead.
        Assert.Equal("Please enter any message to send", EngineHost.GetField<Text>(ui, "_toastText").text);
        chat.inputField.text = "Good game";
        chat.OnClickOnButton("send");
        EngineHost.RunFrames(1);
        Assert.Null(GameObject.Find("Chat(Clone)"));
        Text template = Add<Text>("Template");
        template.text = "Well played";
        Chat().OnClickOnChatTemplate(template);
        EngineHost.RunFrames(1);
        Chat().OnClickOnEmoji((int)EmojiSpriteHolder.EmojiType.Love);
        Assert.True(EngineHost.RunUntil(() => heard.Count >= 3));
        // Text and template messages carry type "m", and an emoji is sent as type "e" with its
        // enum value; the sender id is the one the server gave player1.
        Assert.Equal(new[] { "m:Good game:u1001", "m:Well played:u1001", "e:4:u1001" }, heard);
    }

    [Fact]
    public void BackAsksBeforeClosingAndTheColourScreenClosesAtOnce()
    {
        MessageScript popup = Menu("player1", "secret1");
        // The key is held for exactly one frame, so the back press is seen once.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunFrames(1);
        EngineHost.SetKey(KeyCode.Escape, false);
        Assert.Equal("Are you sure you wants to exit?", PopupText(popup));
        PopupButton(popup, "no").onClick.Invoke();
        Assert.Equal(0, EngineHost.QuitCount);

        // The lobby manager shares the menu's popup, with its own wording for the same exit
        // question.
        Add<LobbyUIManager>("Lobby");
        EngineHost.RunFrames(1);
        LobbyUIManager.instance.OnClickedOnBackButton();
        Assert.Equal("Are you sure you want to exit?", PopupText(popup));
        PopupButton(popup, "yes").onClick.Invoke();
        Assert.Equal(1, EngineHost.QuitCount);

        // Back on the colour screen quits at once with no popup and records that the splash screen
        // was shown.
        Colors().HandleClickEvent("back");
        Assert.Equal(2, EngineHost.QuitCount);
        Assert.Equal(1, PlayerPrefs.GetInt("SplashScreenShow"));
    }

    [Fact]
    public void ProgressIsSentWhenSetAndFetchedAtLogin()
    {
        NewScene();
        App();
        Login("player2", "secret2");
        // A random value keeps a result left on the server by an earlier run from passing the
        // check.
        int wins = new System.Random().Next(1, 1000000);
        PlayerProgressData progress = new PlayerProgressData(new PlayerProgressData.DataContainer());
        progress.data.values["wins"] = wins;
        // The true flag sends the progress to the server; the endpoint is polled until it reports
        // the new value.
        PlayerDataManager.SetPlayerProgressData(progress, true);
        using HttpClient client = new HttpClient();
        client.DefaultRequestHeaders.Add("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
        Assert.True(EngineHost.RunUntil(() => client.PostAsync(Server(3000) + "/ludo/getLudoPlayerProgress", null).Result.Content.ReadAsStringAsync().Result.Contains("\"wins\":" + wins)));

        // Local progress is emptied without sending, so only the fetch done at login can bring the
        // value back.
        PlayerDataManager.SetPlayerProgressData(new PlayerProgressData(), false);
        PlayerDataManager.OnLoginSuccess();
        Assert.True(EngineHost.RunUntil(() => PlayerDataManager.GetPlayerProgressData().data.values.TryGetValue("wins", out JToken kept) && (int)kept == wins));
    }
}
