/*
 * Drives the table games' UI and betting components inside the EngineHost loop. Each test builds
 * GameObjects by hand, sets private serialized fields by name, advances frames and checks texts,
 * activity, colours and callbacks. Game resets the host and creates a GameManager with the scene
 * and room under test, so components that read the running game see them. Scene adds a component
 * to an inactive object and sets its fields before activating it, so Awake and OnEnable, which run
 * on activation, already see those values. TableBundleTests joins the server collection because
 * its loader downloads bundles from the local server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CasinoGames;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using JsonUtility = CasinoGames.JsonUtility;
using Layout = CasinoGames.PositionChangeData;
using State = CasinoGames.PositionChangeData.PositionState;

public class TableTests
{
    /// <summary>
    /// Sets the active flag before parenting and parents with worldPositionStays false, so the
    /// local transform keeps its defaults. A null parent leaves the object at the scene root.
    /// </summary>
    internal static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.SetParent(parent, false);
        return go;
    }

    internal static T Make<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The scene is written into the private _currentScene field, and a missing room becomes an
    /// empty RoomData, so components that read the current room find one.
    /// </summary>
    internal static void Game(Scenes scene, RoomData room = null)
    {
        EngineHost.Reset();
        GameManager game = Make<GameManager>("GameManager");
        EngineHost.SetField(game, "_currentScene", scene);
        game.SetCurrentRoomData(room ?? new RoomData());
    }

    /// <summary>Adds a component to an inactive object, sets its fields as a scene would, then activates it.</summary>
    internal static T Scene<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        GameObject go = Obj(name, null, false);
        T component = go.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            EngineHost.SetField(component, field, value);
        }
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// A blank 2×2 sprite, used only where a test checks which sprite was assigned.
    /// </summary>
    private static Sprite NewSprite()
    {
        return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
    }

    /// <summary>
    /// playOnAwake is off so the source plays only when the code under test starts it, and the clip
    /// is named so tests can tell sounds apart.
    /// </summary>
    private static AudioSource Source(string name)
    {
        AudioSource source = Make<AudioSource>(name);
        source.playOnAwake = false;
        source.clip = new AudioClip { name = name };
        return source;
    }

    private static string Texts(params Text[] texts)
    {
        return string.Join(",", texts.Select(t => t.text));
    }

    /// <summary>
    /// Sends pointer down, runs the given number of frames, then sends pointer up with the same
    /// event data. In Unity's event system, pointer id -1 is the left mouse button and -2 the
    /// right.
    /// </summary>
    private static void Press(BetButtonScript button, int pointerId, int frames)
    {
        PointerEventData data = new PointerEventData(null) { pointerId = pointerId };
        button.OnPointerDown(data);
        EngineHost.RunFrames(frames);
        button.OnPointerUp(data);
    }

    private static string Bets(IEnumerable<BetHistory> bets)
    {
        return string.Join(" ", bets.Select(h => h.betPosition + ":" + h.betAmount));
    }

    [Fact]
    public void ChipsSelectOneAtATimeAndSpotsKeepStakeChipAndText()
    {
        Game(Scenes.AmericanRoulette);
        Make<SoundManager>("Sound");
        // Three chips worth 10, 50 and 100, each with a button and an effect object.
        AmountChipsData chips = new AmountChipsData { chipsList = new[] { 10d, 50d, 100d }.Select(a => new AmountChipsData.ChipsAmt { amt = a, button = Make<Button>("Chip"), activeEffect = Obj("Effect") }).ToList() };
        // Init selects the first chip, showing its effect and making its button non-interactable.
        // Clicking the third chip moves both to it and makes the first chip clickable again.
        chips.Init();
        Assert.Equal(10, chips.selectedAmount);
        Assert.True(chips.chipsList[0].activeEffect.activeSelf && !chips.chipsList[0].button.interactable);
        chips.chipsList[2].button.onClick.Invoke();
        Assert.Equal(100, chips.selectedAmount);
        Assert.True(!chips.chipsList[0].activeEffect.activeSelf && chips.chipsList[0].button.interactable && chips.chipsList[2].activeEffect.activeSelf);

        // Betting is opened and the chip text prefix emptied, both static fields, so the chip
        // shows the bare amount.
        BetData.IsTimeAvailableToBet = true;
        BetData.CHIPS_PREFIX = "";
        GameObject chip = Obj("Chip");
        Image chipImage = chip.AddComponent<Image>();
        BetData spot = new BetData { betNumber = "17", chips = chip, chipsText = Make<Text>("Text", chip.transform), betPlaceHighLightEffect = Obj("HighLight", null, false), dragonTigerClickToPlayObj = Obj("ClickToPlay") };
        // A 100 stake writes 100 on the chip, shows the placed highlight and hides the
        // click-to-play prompt. DoubleUp makes it 200, and UpdateChipsImage sets the sprite on the
        // chip's Image.
        spot.OnClickOnPlaceBet(chips.selectedAmount);
        Assert.Equal("100", spot.chipsText.text);
        Assert.True(spot.betPlaceHighLightEffect.activeSelf && !spot.dragonTigerClickToPlayObj.activeSelf);
        spot.DoubleUp();
        Assert.Equal("200", spot.chipsText.text);
        Sprite sprite = NewSprite();
        spot.UpdateChipsImage(sprite);
        Assert.Same(sprite, chipImage.sprite);
        // After RemoveBet and one frame, the spot holds no stake or chip and is back to its
        // unplaced look, and DeleteBet then reports nothing to delete.
        spot.RemoveBet();
        EngineHost.RunFrames(1);
        Assert.True(spot.totalBetAmt == 0 && spot.chips == null && !spot.betPlaceHighLightEffect.activeSelf && spot.dragonTigerClickToPlayObj.activeSelf);
        Assert.False(spot.DeleteBet());
    }

    [Fact]
    public void BalanceLabelsFollowStakesAndCountTheWinIntoTheBalance()
    {
        Game(Scenes.AmericanRoulette);
        // The wallet of 100 is the balance that Init shows.
        PlayerDataManager.SetPlayerData(new PlayerGameDetails { totalWallet = 100 });
        Make<BetHandller>("BetHandller");
        BalaneUi ui = new BalaneUi { balanceText = Make<Text>("Balance"), totalBetText = Make<Text>("Bet"), winAmtText = Make<Text>("Win"), betPrefix = "Bet ", winPrefix = "Win " };
        // Each stake moves money from the balance to the bet total: placing 10 gives 90 and 10,
        // doubling adds 10 more, and removing a spot worth 5 returns it. Cancelling restores 100
        // and 0.
        ui.Init();
        Assert.Equal("100,Bet 0,Win 0", Texts(ui.balanceText, ui.totalBetText, ui.winAmtText));
        ui.OnPlaceBet(10);
        Assert.Equal("90,Bet 10", Texts(ui.balanceText, ui.totalBetText));
        ui.DoubleUp();
        Assert.Equal("80,Bet 20", Texts(ui.balanceText, ui.totalBetText));
        ui.OnRemoveBet(new BetData { totalBetAmt = 5 });
        Assert.Equal("85,Bet 15", Texts(ui.balanceText, ui.totalBetText));
        ui.OnCancelBet();
        Assert.Equal("100,Bet 0", Texts(ui.balanceText, ui.totalBetText));
        ui.ShowWinAmount(50);
        Assert.Equal("Win 50", ui.winAmtText.text);

        // The balance counts up from 50 to 150. After five frames it is strictly between the two,
        // and once the win text has counted down to 0, the balance shows 150.
        ui.ToggleWinAmtAnim(true, 50, 150);
        EngineHost.RunFrames(5);
        Assert.InRange(double.Parse(ui.balanceText.text), 101, 149);
        Assert.True(EngineHost.RunUntil(() => ui.winAmtText.text == "0", 5));
        Assert.Equal("150", ui.balanceText.text);
    }

    [Fact]
    public void ButtonPanelShowsEachPhasesButtonsAndReportsTheirEvents()
    {
        Game(Scenes.AmericanRoulette);
        // Six standard buttons and one AdditionalButtons with the event name red share one array
        // in field order, so Shown prints their interactable flags as a single string.
        ButtonsUI.ButtonData[] all = Enumerable.Range(0, 6).Select(i => new ButtonsUI.ButtonData { button = Make<Button>("B" + i) })
            .Append(new ButtonsUI.AdditionalButtons { button = Make<Button>("Red"), eventName = "red" }).ToArray();
        ButtonsUI ui = new ButtonsUI { submitBet = all[0], prevBet = all[1], takeBet = all[2], cancelBet = all[3], cancelSpecificBet = all[4], doubleUp = all[5], betButtons = new[] { (ButtonsUI.AdditionalButtons)all[6] } };
        List<string> events = new List<string>();
        // Standard events arrive through the first callback and are recorded by enum name;
        // additional buttons report their event name through the second.
        ui.Init(e => events.Add(e.ToString()), events.Add);
        string Shown() => string.Concat(all.Select(b => b.button.interactable ? "1" : "0"));
        // The flags run submit, previous, take, cancel, cancel-specific, double-up, red, and all
        // start off. The submit phase enables submit, cancel, cancel-specific and double-up; the
        // take phase enables only take; ToggleBetPlaceButtons(true) adds the red button.
        Assert.Equal("0000000", Shown());
        ui.ShowBetSubmitButtons();
        Assert.Equal("1001110", Shown());
        ui.ShowTakeBetButton();
        Assert.Equal("0010000", Shown());
        ui.ToggleBetPlaceButtons(true);
        Assert.Equal("0010001", Shown());
        // Clicking double-up, cancel and red reports DoubleUp, Clear and red, so the cancel
        // button's event is named Clear.
        foreach (int i in new[] { 5, 3, 6 })
        {
            all[i].button.onClick.Invoke();
        }
        Assert.Equal(new[] { "DoubleUp", "Clear", "red" }, events);
    }

    [Fact]
    public void SpotButtonTellsATapFromAHoldAndARightClick()
    {
        EngineHost.Reset();
        BetButtonScript button = Make<BetButtonScript>("17");
        List<string> bets = new List<string>(), longPresses = new List<string>();
        button.Init("17", bets.Add, longPresses.Add);
        // A 2-frame left press counts as a tap and places a bet, while a 12-frame press is a hold
        // and only reports a long press. A right press of no frames also goes to the long-press
        // callback, with the spot's number.
        Press(button, -1, 2);
        Assert.True(bets.Count == 1 && longPresses.Count == 0);
        Press(button, -1, 12);
        Assert.True(bets.Count == 1 && longPresses.Count == 1);
        Press(button, -2, 0);
        Assert.True(bets.Count == 1 && longPresses.Count == 2 && longPresses[1] == "17");
    }

    [Fact]
    public void TableClicksFindTheNumberUnderThePointerAndRepeatWhileHeld()
    {
        EngineHost.Reset();
        // Camera.main finds the camera by its MainCamera tag.
        Make<Camera>("Camera").tag = "MainCamera";
        // The 17 spot sits at (5,5) with a collider and the Number tag. The untagged wall collider
        // at the origin is where a click should place nothing.
        GameObject number = Obj("17");
        number.tag = "Number";
        number.transform.position = new Vector3(5, 5, 0);
        number.AddComponent<BoxCollider2D>();
        Obj("Wall").AddComponent<BoxCollider2D>();
        BetClickDetector detector = Make<BetClickDetector>("Detector");
        List<string> bets = new List<string>(), undos = new List<string>();
        detector.Init(bets.Add, undos.Add);
        detector.ToggleBetting(true);
        // Moves the mouse to (x,x), holds the button for the given frames, releases it and runs
        // five more frames.
        void Click(int button, float x, int frames)
        {
            EngineHost.SetMousePosition(new Vector3(x, x, 0));
            EngineHost.SetMouseButton(button, true);
            EngineHost.RunFrames(frames);
            EngineHost.SetMouseButton(button, false);
            EngineHost.RunFrames(5);
        }

        // A one-frame left click over 17 places one bet, and holding for 15 frames repeats it, for
        // 4 to 7 bets in all. A click on the wall adds nothing, and a right click on 17 undoes
        // instead of betting.
        Click(0, 5, 1);
        Assert.Equal(new[] { "17" }, bets);
        Click(0, 5, 15);
        Assert.InRange(bets.Count, 4, 7);
        int placed = bets.Count;
        Click(0, 0, 2);
        Click(1, 5, 1);
        Assert.Equal(placed, bets.Count);
        Assert.Equal(new[] { "17" }, undos);
    }

    [Fact]
    public void RouletteStakesGoToTheServerByCodeAndComeBackAsTheSamePositions()
    {
        Game(Scenes.AmericanRoulette);
        Transform table = Obj("Table").transform;
        // Spot names list the numbers they cover, joined by underscores: the dozen covers 1 to 12
        // and the even spot the even numbers up to 36.
        string dozen = "1_2_3_4_5_6_7_8_9_10_11_12", even = "2_4_6_8_10_12_14_16_18_20_22_24_26_28_30_32_34_36";
        Transform straight = Obj("Straight", table).transform;
        Obj("0", straight);
        Transform seventeen = Obj("17", straight).transform;
        Obj("ChipsPos", seventeen);
        Obj("HighLightEffect", seventeen);
        Obj("1_2", Obj("Split", table).transform);
        Obj(dozen, Obj("1st Twelve", table).transform);
        Transform special = Obj("Special", table).transform;
        Obj(even, special);
        Obj("1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36", special);

        // The init returns one BetData per spot in hierarchy order, with betTypeIndex set by
        // category: straight 0 for both 0 and 17, split 4, dozen 7, and 1 and 13 for the two
        // special spots, which are told apart by the numbers they cover. The 17 spot's highlight
        // is found and hidden, and its chips spawn at its ChipsPos child.
        List<BetData> bets = BetUtility.InitialiszeRouletteTable(table);
        Assert.Equal("0 0 4 7 1 13", string.Join(" ", bets.Select(b => b.betTypeIndex)));
        Assert.False(bets[1].winningNumberHighLightEffect.activeSelf);
        Assert.Same(seventeen.Find("ChipsPos"), bets[1].chipsSpawnPos);
        // Stakes of 10, 20, 30 and 40.5 go on 17, the split, the dozen and the even spot. The zero
        // spot has no stake and is left out of the payload.
        for (int i = 1; i <= 4; i++)
        {
            bets[i].totalBetAmt = i * 10 + (i == 4 ? 0.5 : 0);
        }
        // For American roulette, stakes are keyed by betTypeIndex. 17 is sent as number to amount,
        // the split as amount 20 to its numbers [1,2], and the dozen and even spots as a bare
        // amount. The even spot's 40.5 is sent as 40.
        string sent = JsonUtility.ParseIntoString(bets.ParseBetIntoServerReadableForm(Scenes.AmericanRoulette));
        Assert.Equal("{\"0\":[{\"17\":10}],\"4\":[{\"20\":[1,2]}],\"7\":30,\"1\":40}", sent);
        // Reading the payload back gives the same positions as underscore-joined names with their
        // amounts, including 40 for the even spot.
        Assert.Equal("17:10 1_2:20 " + dozen + ":30 " + even + ":40", Bets(BetUtility.ParseServerGivenBetData(JsonMapper.ToObject(sent))));
        // For FunTarget, every stake goes under key 0 as position name to amount, with the even
        // spot again as 40.
        Assert.Equal("{\"0\":[{\"17\":10},{\"1_2\":20},{\"" + dozen + "\":30},{\"" + even + "\":40}]}", JsonUtility.ParseIntoString(bets.ParseBetIntoServerReadableForm(Scenes.FunTarget)));
        // An empty object yields null, not an empty list.
        Assert.Null(BetUtility.ParseServerGivenBetData(JsonMapper.ToObject("{}")));
    }

    [Fact]
    public void ButtonTablesGiveOneSpotPerButtonWithItsCodeAndReportTaps()
    {
        Game(Scenes.AndarBahar);
        Transform funTarget = Obj("FunTarget").transform, chipsBg = Obj("ChipsBg", funTarget).transform, timer = Obj("Timer").transform, andarBahar = Obj("AndarBahar").transform, dragonTiger = Obj("DragonVsTiger").transform;
        // Adds a spot with a BetButtonScript and, when a child name is given, the highlight or
        // click-to-play child.
        void Spot(string name, Transform parent, string child = null)
        {
            GameObject spot = Obj(name, parent);
            spot.AddComponent<BetButtonScript>();
            if (child != null)
            {
                Obj(child, spot.transform);
            }
        }
        // Builds 13 card spots plus Heart, Seven and Andar under AndarBahar, ten number spots each
        // under ChipsBg and the timer, and three sides under DragonVsTiger.
        for (int i = 0; i < 13; i++)
        {
            Spot("Card", andarBahar, "HightLightEfect");
            if (i < 10)
            {
                Spot("Number", chipsBg);
                Spot("Number", timer);
            }
            if (i < 3)
            {
                Spot("Side", dragonTiger, "ClickToPlay");
                Spot(new[] { "Heart", "Seven", "Andar" }[i], andarBahar, "HightLightEfect");
            }
        }
        List<string> taps = new List<string>();
        string Spots(List<BetData> bets) => string.Join(" ", bets.Select(b => b.betNumber + ":" + b.betTypeIndex));
        // Given the FunTarget root, the init returns the ten spots placed under ChipsBg, numbered
        // 1 to 10 in child order with type 0.
        Assert.Equal(string.Join(" ", Enumerable.Range(1, 10).Select(i => i + ":0")), Spots(BetUtility.InitializeFunTargetTable(funTarget, taps.Add, null)));
        Assert.Equal(10, BetUtility.InitializeFunTargetTimerTable(timer, taps.Add, null).Count);
        List<BetData> andarBaharBets = BetUtility.InitializeAndarBaharTable(andarBahar, taps.Add, null);
        // Card spots are numbered 1 to 13 with type 28 and listed before the named spots, even
        // though they are interleaved among the children. The named spots keep their names, with
        // codes Heart 22, Seven 34 and Andar 18, and every highlight starts hidden.
        Assert.Equal(string.Join(" ", Enumerable.Range(1, 13).Select(i => i + ":28")) + " Heart:22 Seven:34 Andar:18", Spots(andarBaharBets));
        Assert.All(andarBaharBets, b => Assert.False(b.betPlaceHighLightEffect.activeSelf));
        List<BetData> dragonTigerBets = BetUtility.InitializeDragonVsTigerTable(dragonTiger, taps.Add, null);
        // The dragon and tiger sides are numbered 1 to 3 with type 0 and start with click-to-play
        // hidden.
        Assert.Equal("1:0 2:0 3:0", Spots(dragonTigerBets));
        Assert.All(dragonTigerBets, b => Assert.False(b.dragonTigerClickToPlayObj.activeSelf));

        // A tap reports the spot's betNumber: the third ChipsBg child gives 3, and a named spot
        // gives its name.
        Press(chipsBg.GetChild(2).GetComponent<BetButtonScript>(), -1, 1);
        Press(andarBahar.Find("Seven").GetComponent<BetButtonScript>(), -1, 1);
        Assert.Equal(new[] { "3", "Seven" }, taps);
    }

    [Fact]
    public void CountdownShowsMinutesAndSecondsFillsAndColoursTheBarAndTicks()
    {
        // A green room, so TableUIChanger should show the green table.
        Game(Scenes.AmericanRoulette, new RoomData { bettingSeconds = 30, isGreenTable = true });
        AudioSource tick = Source("Tick");
        Make<SoundManager>("Sound").SetSoundData(new List<SoundData> { new SoundData { soundSource = tick, soundType = SoundTypes.CountDownSound } }, null);
        Image greenBar = Make<Image>("GreenBar");
        Text time = Make<Text>("Time");
        GameObject blink = Obj("Blink");
        // Each colour applies up to its maximum time: red up to 10 seconds, green up to 1000.
        List<CountDownUiManager.ColorData.Colors> colors = new[] { (Color.red, 10), (Color.green, 1000) }.Select(c => new CountDownUiManager.ColorData.Colors { color = c.Item1, maxTimeToShowThisColor = c.Item2 }).ToList();
        // Blinking is set to run from 10 seconds down to 3.
        CountDownUiManager countDown = Scene<CountDownUiManager>("CountDown", ("_countDownText", time), ("_blinkEffect", blink), ("_colorData", new CountDownUiManager.ColorData { isApplyColorToBars = true, colors = colors }), ("blinkStartCountDown", 10), ("blinkStopCountDown", 3));
        SpriteRenderer table = Make<SpriteRenderer>("Table");
        Sprite green = NewSprite();
        Scene<TableUIChanger>("TableUI", ("_countDownUIManager", countDown), ("tableImage", table), ("greenTable", green), ("blueGreenTableTimerParent", Obj("Timer")), ("brownTableTimerParent", Obj("BrownTimer")), ("blueTableBarBg", Obj("BlueBg")), ("greenTableBarBg", Obj("GreenBg")), ("greenTableBar", greenBar));
        // The frame lets TableUIChanger apply the green sprite for a green room.
        EngineHost.RunFrames(1);
        Assert.Same(green, table.sprite);

        // 900 of 1000 seconds shows 15:00, fills the bar to 0.9 and colours it green, since 900 is
        // above red's limit of 10. The blink stays off above 10, and the tick sound starts.
        countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 900, totalTime = 1000 });
        Assert.Equal("15:00", time.text);
        Assert.Equal(0.9f, greenBar.fillAmount, 3);
        Assert.True(greenBar.color == Color.green && !blink.activeSelf && tick.isPlaying);
        // At 5 seconds, which is within red's band and the 10-to-3 blink window, the bar turns red
        // and the blink shows.
        countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 5, totalTime = 1000 });
        Assert.Equal("00:05", time.text);
        Assert.True(greenBar.color == Color.red && blink.activeSelf);
    }

    [Fact]
    public void LastChanceInSpin2WinShowsTheWarningAndClearsUnstakedChips()
    {
        Game(Scenes.Spin2WinProTimer);
        Make<SoundManager>("Sound");
        BalaneUi balance = new BalaneUi { balanceText = Make<Text>("Balance"), totalBetText = Make<Text>("Bet"), winAmtText = Make<Text>("Win") };
        BetData spot = new BetData { betNumber = "7", chips = Obj("Chip") };
        // The one spot holds a chip but no stake.
        Scene<BetHandller>("BetHandller", ("_balanceUi", balance), ("_betDataList", new List<BetData> { spot }));
        GameObject lastChance = Obj("LastChance", null, false), noMoreBets = Obj("NoMoreBets", null, false);
        // textType is each pop-up's list index cast to TableTextType, so the last-chance pop-up is
        // type 0 and no-more-bets is type 1.
        Scene<InGameUiManager>("InGameUi", ("_warningPopUps", new[] { lastChance, noMoreBets }.Select((p, i) => new InGameUiManager.WarningPopUpData { textType = (TableTextType)i, popUp = p }).ToList()));
        CountDownUiManager countDown = Scene<CountDownUiManager>("CountDown", ("blinkStartCountDown", 10), ("blinkStopCountDown", 3));
        EngineHost.RunFrames(1);

        // At 10 seconds, where blinking starts, the last-chance warning shows, and a frame later
        // the unstaked chip is gone. At 3 seconds, no-more-bets replaces the warning and hides
        // again within 40 frames.
        countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 10, totalTime = 60 });
        EngineHost.RunFrames(1);
        Assert.True(lastChance.activeSelf && spot.chips == null);
        countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 3, totalTime = 60 });
        Assert.True(noMoreBets.activeSelf && !lastChance.activeSelf);
        EngineHost.RunFrames(40);
        Assert.False(noMoreBets.activeSelf);
    }

    private static HistoryUiManager.HistoryElement[] Slots(HistoryUiManager history)
    {
        // historyTexts is private, so the slots are read by field name.
        return EngineHost.GetField<HistoryUiManager.HistoryElement[]>(history, "historyTexts");
    }

    private static HistoryUiManager History(int slots, Sprite red = null)
    {
        // Each slot gets a result text, a bonus text and a background image, and the frame after
        // activation lets the manager start up.
        HistoryUiManager.HistoryElement[] elements = Enumerable.Range(0, slots).Select(i => new HistoryUiManager.HistoryElement { historyText = Make<Text>("Result"), bonusText = Make<Text>("Bonus"), bgImage = Make<Image>("Bg") }).ToArray();
        HistoryUiManager history = Scene<HistoryUiManager>("History", ("historyTexts", elements), ("redSprite", red));
        EngineHost.RunFrames(1);
        return history;
    }

    private static string Strip(HistoryUiManager history)
    {
        return string.Join(",", Slots(history).Select(e => e.historyText.text + e.bonusText.text));
    }

    /// <summary>Server results, oldest first: "37x2" is number 37 with bonus 2.</summary>
    private static List<TableHistoryData> Results(params string[] results)
    {
        // A result without an x gets bonus 1.
        return results.Select(r => new TableHistoryData { number = r.Split('x')[0], bonusX = r.Contains('x') ? r.Split('x')[1] : "1" }).ToList();
    }

    [Fact]
    public void HistoryStripShowsTheServersLastResultsNewestLast()
    {
        Game(Scenes.AmericanRoulette);
        HistoryUiManager history = History(3);
        // Fetching before any server list has been set must not throw.
        history.FetchHistory(false);
        // With four results and three slots, false shows the newest three, newest last. The 37
        // with bonus 2 shows as 02X, with its number in red.
        history.SetServerGivenHistoryList(Results("5", "37x2", "12", "30"));
        Assert.Equal("02X,12,30", Strip(history));
        Assert.Equal(Color.red, Slots(history)[1].historyText.color);
        // true shows the oldest three instead, starting with 5.
        history.FetchHistory(true);
        Assert.Equal("5,02X,12", Strip(history));
        // With a single result, the slots past it are left empty.
        history.SetServerGivenHistoryList(Results("9"));
        history.FetchHistory(true);
        Assert.Equal("9,,", Strip(history));
    }

    [Fact]
    public void HistorySlotBackgroundComesBackAfterAResultWithoutOne()
    {
        Game(Scenes.FunCasino);
        Sprite red = NewSprite();
        HistoryUiManager history = History(1, red);
        Image bg = Slots(history)[0].bgImage;
        // In FunCasino, a 37 result turns the slot background off. A later 7 turns it back on,
        // reactivates its object and sets the red sprite.
        history.SetServerGivenHistoryList(Results("37"));
        history.FetchHistory(false);
        Assert.False(bg.enabled);
        history.SetServerGivenHistoryList(Results("7"));
        history.FetchHistory(false);
        Assert.True(bg.enabled && bg.gameObject.activeSelf && bg.sprite == red);
    }

    [Fact]
    public void ManualRoomsKeepTheirOwnStripAndTheInfoScreenListsPlayedRounds()
    {
        // In manual mode, the strip shows local rounds rather than the server's list.
        Game(Scenes.RouletteTimer, new RoomData { isManualMode = true });
        HistoryUiManager history = History(2);
        history.SetServerGivenHistoryList(Results("1", "2"));
        // Local rounds take an id, the amount played, the win and the result. With two slots, the
        // strip shows the last two rounds, 37 as 0 and then 9, with no bonus text.
        history.AddLocalHistoryData(new LocalBetHistoryData("H1", 10, 0, "5"));
        history.AddLocalHistoryData(new LocalBetHistoryData("H2", 0, 0, "37"));
        history.AddLocalHistoryData(new LocalBetHistoryData("H3", 20.5, 40, "9"));
        Assert.Equal("0,9", Strip(history));

        string[] columns = { "SrNo", "GameID", "Play", "Win" };
        // A row template with one Text per column; rows are filled by finding these children by
        // name.
        GameObject row = Obj("Row");
        foreach (string column in columns)
        {
            Make<Text>(column, row.transform);
        }
        Transform container = Obj("Container").transform;
        GameObject rules = Obj("Rules"), bets = Obj("Bets");
        InfoScreenUIManager.ChildData screens = new InfoScreenUIManager.ChildData { rulesScreen = rules, historyScreen = bets, rulesButton = Make<Button>("RulesButton"), historyButton = Make<Button>("BetsButton"), historyContainer = container, historyElement = row, totalPlayText = Make<Text>("TotalPlay"), totalWinText = Make<Text>("TotalWin") };
        // The info screen opens on the rules. Clicking history twice still gives two rows, one for
        // each round with a stake, so the rows are rebuilt rather than appended.
        InfoScreenUIManager info = Scene<InfoScreenUIManager>("Info", ("_childData", screens));
        Assert.True(rules.activeSelf && !bets.activeSelf);
        info.HandleClickEvent("history");
        info.HandleClickEvent("history");
        EngineHost.RunFrames(1);
        Assert.True(bets.activeSelf && !rules.activeSelf && container.childCount == 2);
        // The second row is round H3, with play 20.5 shown as 20 and win 40. The totals show 30
        // for 10 plus 20.5, and 40.
        Assert.Equal("2,H3,20,40", Texts(columns.Select(c => container.GetChild(1).Find(c).GetComponent<Text>()).ToArray()));
        Assert.Equal("30,40", Texts(screens.totalPlayText, screens.totalWinText));
        info.HandleClickEvent("rules");
        Assert.True(rules.activeSelf && !bets.activeSelf);
        // back deactivates the info screen's own object.
        info.HandleClickEvent("back");
        Assert.False(info.gameObject.activeSelf);
    }

    [Fact]
    public void LayoutPhasesMoveEachObjectToItsStatesPlace()
    {
        EngineHost.Reset();
        // The wheel starts at (1,1,0), and the reference sits at (10,0,0) with scale 2.
        Transform wheel = Obj("Wheel").transform, bettingPlace = Obj("BettingPlace").transform;
        wheel.localPosition = new Vector3(1, 1, 0);
        bettingPlace.localPosition = new Vector3(10, 0, 0);
        bettingPlace.localScale = new Vector3(2, 2, 2);
        // Only the Normal entry is marked to keep the object's original transform.
        Layout.ObjectPositionData Place(State state, Transform reference, bool active) => new Layout.ObjectPositionData { state = state, refPosition = reference, isActive = active, isKeepInOriginalState = state == State.Normal };
        Layout layout = new Layout { objectStateData = new List<Layout.ObjectStateData> { new Layout.ObjectStateData { objTransform = wheel, objectTransformData = new List<Layout.ObjectPositionData> {
            Place(State.Betting, bettingPlace, true), Place(State.Normal, null, true), Place(State.Wheel, null, false) } } } };
        layout.Init();
        // Moving to Betting tweens the wheel: it is part-way after 2 frames and at the reference's
        // position and scale after 12.
        layout.MoveObjectToState(State.Betting);
        EngineHost.RunFrames(2);
        Assert.InRange(wheel.localPosition.x, 1.5f, 9.5f);
        EngineHost.RunFrames(10);
        Assert.True(wheel.localPosition == new Vector3(10, 0, 0) && wheel.localScale == new Vector3(2, 2, 2));
        Assert.Equal(State.Betting, layout.GetPositionState());
        // Returning to Normal restores the starting position and unit scale within 12 frames.
        layout.MoveObjectToState(State.Normal);
        EngineHost.RunFrames(12);
        Assert.True(wheel.localPosition == new Vector3(1, 1, 0) && wheel.localScale == Vector3.one);
        // The Wheel entry is inactive, so the wheel is hidden at once, with no frames run.
        layout.MoveObjectToState(State.Wheel);
        Assert.False(wheel.gameObject.activeSelf);
    }

    [Fact]
    public void SoundsPlayStopAndMuteByTypeAndNumbersAreSpoken()
    {
        EngineHost.Reset();
        SoundManager sound = Make<SoundManager>("Sound");
        AudioSource tick = Source("Tick"), chip = Source("Chip");
        AudioClip two = new AudioClip();
        // Two typed sources and a number clip array, in which number 2 plays the second clip.
        sound.SetSoundData(new List<SoundData> { new SoundData { soundSource = tick, soundType = SoundTypes.CountDownSound }, new SoundData { soundSource = chip, soundType = SoundTypes.Chips } }, new[] { new AudioClip(), two });
        EngineHost.RunFrames(1);
        // Counts every source in the scene that is playing the given clip, including sources the
        // manager creates.
        int Playing(AudioClip clip) => Object.FindObjectsOfType<AudioSource>().Count(s => s.clip == clip && s.isPlaying);

        sound.PlaySound(SoundTypes.CountDownSound);
        Assert.True(tick.isPlaying);
        sound.StopSound(SoundTypes.CountDownSound);
        // With audio off, nothing plays. After audio is back on, AvoidOnceAudio silences the next
        // PlaySound call, so the tick stays stopped.
        sound.ToggleAudio(false);
        sound.PlaySound(SoundTypes.CountDownSound);
        sound.PlayNumberSound(2);
        sound.ToggleAudio(true);
        sound.AvoidOnceAudio();
        sound.PlaySound(SoundTypes.CountDownSound);
        Assert.False(tick.isPlaying);
        // Chip sounds play on new sources: two calls give two playing copies while the registered
        // chip source stays idle. After 25 frames the extra sources are gone and only the two
        // registered ones remain.
        sound.PlaySound(SoundTypes.Chips);
        sound.PlaySound(SoundTypes.Chips);
        sound.PlayNumberSound(2);
        Assert.True(Playing(chip.clip) == 2 && !chip.isPlaying && Playing(two) == 1);
        EngineHost.RunFrames(25);
        Assert.Equal(2, Object.FindObjectsOfType<AudioSource>().Length);
    }

    [Fact]
    public void QuizButtonFiresOnADoublePressAndQuizUiSpawnsItsParts()
    {
        EngineHost.Reset();
        QuizButton button = Make<QuizButton>("Quiz");
        int calls = 0;
        // The callback fires on the second left press made in quick succession.
        button.SetCallBack(() => calls++);
        void Down(PointerEventData.InputButton which) => button.OnPointerDown(new PointerEventData(null) { button = which });
        // Presses 1 and 2 fire once. Press 3 starts a new pair that lapses during the 600 ms
        // pause. Press 4 starts another, the right press neither fires nor breaks it, and press 6
        // completes it.
        Down(PointerEventData.InputButton.Left);
        Down(PointerEventData.InputButton.Left);
        Down(PointerEventData.InputButton.Left);
        Thread.Sleep(600);
        Down(PointerEventData.InputButton.Left);
        Down(PointerEventData.InputButton.Right);
        Assert.Equal(1, calls);
        Down(PointerEventData.InputButton.Left);
        Assert.Equal(2, calls);

        GameObject circle = Obj("Circle"), square = Obj("Square"), answer = Obj("Answer"), sign = Obj("Sign");
        circle.AddComponent<Image>();
        square.AddComponent<Image>();
        answer.AddComponent<Text>();
        Make<Text>("Text", sign.transform);
        QuizUI quiz = ScriptableObject.CreateInstance<QuizUI>();
        // Prefabs are picked by shape, and colours by colour type.
        quiz.shapeData = new[] { square, circle }.Select(p => new QuizUI.ShapeData { shape = p == circle ? Shapes.Circle : Shapes.Square, shapePrefab = p }).ToList();
        quiz.shapeColor = new List<QuizUI.ShapeColorData> { new QuizUI.ShapeColorData { colorType = ShapeColor.Red, color = Color.red } };
        quiz.ansPrefab = answer;
        quiz.emptyBlocks = Obj("Block");
        quiz.signPrefab = sign;
        Transform container = Obj("Container").transform;
        // SpawnShape clones the circle prefab into the container and tints its image red. Options
        // are written as the number, a bracket and the text.
        quiz.SpawnShape(new CasinoGames.ShapeData { shape = Shapes.Circle, color = ShapeColor.Red }, container);
        Assert.True(container.GetChild(0).name == "Circle(Clone)" && container.GetChild(0).GetComponent<Image>().color == Color.red);
        Assert.Equal("2)Cat", quiz.SpawnOptions(2, "Cat", container).text);
        quiz.SpawnEmptyBlocks(3, container);
        Assert.Equal("+", quiz.SpawnSign("+", container).text);
        // The shape, the option, three blocks and the sign make six children.
        Assert.Equal(6, container.childCount);
    }

    [Fact]
    public void TabMovesToTheNextFieldAndEnterPressesTheButtonWhenItCan()
    {
        EngineHost.Reset();
        // Focus changes need an EventSystem.
        Make<EventSystem>("EventSystem");
        InputField[] fields = { Make<InputField>("User"), Make<InputField>("Password") };
        Button button = Make<Button>("Login");
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        Scene<TabKeyHandller>("Form", ("inputField", fields), ("button", button));
        // After start-up the first field has focus. Tab moves focus to the next field and wraps
        // from the last field to the first.
        EngineHost.RunFrames(4);
        string Focus() => string.Concat(fields.Select(f => f.isFocused ? "1" : "0"));
        void Key(KeyCode key)
        {
            EngineHost.SetKey(key, true);
            EngineHost.RunFrames(2);
            EngineHost.SetKey(key, false);
        }
        Assert.Equal("10", Focus());
        Key(KeyCode.Tab);
        Assert.Equal("01", Focus());
        Key(KeyCode.Tab);
        Assert.Equal("10", Focus());
        // Return clicks the button once, and KeypadEnter does nothing while the button is not
        // interactable.
        Key(KeyCode.Return);
        button.interactable = false;
        Key(KeyCode.KeypadEnter);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void LauncherLoadsTheGameOnAListedDeviceAndOtherwiseShowsTheError()
    {
        // Runs once with a device name that is in the launcher's list and once with one that is
        // not.
        foreach ((string device, bool listed) in new[] { ("NVIDIA GeForce GTX 1050", true), ("Stand-in Graphics Device", false) })
        {
            EngineHost.Reset();
            EngineHost.SetGraphicsDeviceName(device);
            Text error = Make<Text>("Error"), name = Make<Text>("Name");
            error.enabled = false;
            Scene<Loading>("Loading", ("errortext", error), ("graphicsname", name));
            EngineHost.RunFrames(1);
            // The device name is shown in both runs. Only the unlisted device enables the error,
            // and only the listed one loads Scene1, within 25 frames.
            Assert.True(name.text == device && error.enabled == !listed);
            EngineHost.RunFrames(25);
            Assert.Equal(listed ? "Scene1" : "", EngineHost.LoadedScene);
        }
    }
}

[Collection("server")]
public class TableBundleTests
{
    [Fact]
    public void SceneBundleDownloadsAndGameManagerSpawnsItsPrefabs()
    {
        TableTests.Game(Scenes.MainMenu);
        TableTests.Make<Camera>("Camera").tag = "MainCamera";
        // The loader gets its progress bar, text, canvas and root objects before activation.
        BundleWebLoader loader = TableTests.Scene<BundleWebLoader>("Loader", ("barImage", TableTests.Make<Image>("Bar")), ("percentText", TableTests.Make<Text>("Percent")), ("_canvas", TableTests.Make<Canvas>("Canvas")), ("_rootObject", TableTests.Obj("Root")), ("uiParent", TableTests.Obj("Progress")));
        // loader == null becomes true only once the component is destroyed, through Unity's
        // overloaded equality, which marks the download as finished.
        Assert.True(EngineHost.RunUntil(() => loader == null, 10));
        List<GameManager.SceneData> scenes = AssetBundleDataHolder.GetDownloadedAssetBundleData();
        // Twelve downloaded scene entries carry a prefab, and the car race entry's prefab is named
        // CarRace.
        Assert.Equal(12, scenes.Count(s => s.prefab != null));
        Assert.Equal("CarRace", scenes.Single(s => s.scene == Scenes.CarRaceGame).prefab.name);

        // Loading FunTarget switches the scene and spawns its prefab clone within two frames.
        GameManager.instance.LoadScene(Scenes.FunTarget);
        EngineHost.RunFrames(2);
        Assert.Equal("FunTarget", EngineHost.LoadedScene);
        Assert.NotNull(GameObject.Find("FunTarget(Clone)"));
    }
}
