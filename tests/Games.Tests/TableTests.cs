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

namespace Games.Tests
{
    /// <summary>
    /// The table games' shared parts: chips, stakes, bet codes, countdown, history, info, layout,
    /// sound, quiz parts, form keys, the launcher and the scene bundle.
    /// </summary>
    public class TableTests
    {
        internal static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        internal static T Make<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        internal static GameManager Game(Scenes scene, RoomData room = null)
        {
            GameManager game = Make<GameManager>("GameManager");
            EngineHost.SetField(game, "_currentScene", scene);
            game.SetCurrentRoomData(room ?? new RoomData());
            return game;
        }

        /// <summary>Adds a component to an inactive object, sets its fields as a scene would, then activates it.</summary>
        private static T Scene<T>(string name, params (string field, object value)[] fields) where T : Component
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

        private static AudioSource Source(string name)
        {
            AudioSource source = Make<AudioSource>(name);
            source.playOnAwake = false;
            source.clip = new AudioClip { name = name };
            return source;
        }

        private static void Press(BetButtonScript button, int pointerId, int frames)
        {
            PointerEventData data = new PointerEventData(null) { pointerId = pointerId };
            button.OnPointerDown(data);
            EngineHost.RunFrames(frames);
            button.OnPointerUp(data);
        }

        [Fact]
        public void ChipsSelectOneAtATimeAndSpotsKeepStakeChipAndText()
        {
            EngineHost.Reset();
            Make<SoundManager>("Sound");
            AmountChipsData chips = new AmountChipsData { chipsList = new List<AmountChipsData.ChipsAmt>() };
            foreach (double amt in new[] { 10d, 50d, 100d })
            {
                chips.chipsList.Add(new AmountChipsData.ChipsAmt { amt = amt, button = Make<Button>("Chip" + amt), activeEffect = Obj("Effect" + amt) });
            }
            chips.Init();
            Assert.Equal(10, chips.selectedAmount);
            Assert.True(chips.chipsList[0].activeEffect.activeSelf);
            Assert.False(chips.chipsList[0].button.interactable);

            chips.chipsList[2].button.onClick.Invoke();
            Assert.Equal(100, chips.selectedAmount);
            Assert.False(chips.chipsList[0].activeEffect.activeSelf);
            Assert.True(chips.chipsList[0].button.interactable);
            Assert.True(chips.chipsList[2].activeEffect.activeSelf);

            BetData.IsTimeAvailableToBet = true;
            BetData.CHIPS_PREFIX = "";
            GameObject chip = Obj("Chip");
            Image chipImage = chip.AddComponent<Image>();
            BetData spot = new BetData { betNumber = "17", chips = chip, chipsText = Make<Text>("Text", chip.transform), betPlaceHighLightEffect = Obj("HighLight", null, false), dragonTigerClickToPlayObj = Obj("ClickToPlay") };
            spot.OnClickOnPlaceBet(chips.selectedAmount);
            Assert.Equal("100", spot.chipsText.text);
            Assert.True(spot.betPlaceHighLightEffect.activeSelf);
            Assert.False(spot.dragonTigerClickToPlayObj.activeSelf);
            spot.DoubleUp();
            Assert.Equal(200, spot.totalBetAmt);
            Assert.Equal("200", spot.chipsText.text);
            Sprite sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            spot.UpdateChipsImage(sprite);
            Assert.Same(sprite, chipImage.sprite);

            spot.RemoveBet();
            EngineHost.RunFrames(1);
            Assert.Equal(0, spot.totalBetAmt);
            Assert.True(spot.chips == null);
            Assert.False(spot.betPlaceHighLightEffect.activeSelf);
            Assert.True(spot.dragonTigerClickToPlayObj.activeSelf);
            Assert.False(spot.DeleteBet());
        }

        [Fact]
        public void BalanceLabelsFollowStakesAndCountTheWinIntoTheBalance()
        {
            EngineHost.Reset();
            PlayerDataManager.SetPlayerData(new PlayerGameDetails { totalWallet = 100 });
            Make<BetHandller>("BetHandller");
            BalaneUi ui = new BalaneUi { balanceText = Make<Text>("Balance"), totalBetText = Make<Text>("Bet"), winAmtText = Make<Text>("Win"), betPrefix = "Bet ", winPrefix = "Win " };
            ui.Init();
            Assert.Equal(new[] { "100", "Bet 0", "Win 0" }, new[] { ui.balanceText.text, ui.totalBetText.text, ui.winAmtText.text });

            ui.OnPlaceBet(10);
            Assert.Equal(new[] { "90", "Bet 10" }, new[] { ui.balanceText.text, ui.totalBetText.text });
            ui.DoubleUp();
            Assert.Equal(new[] { "80", "Bet 20" }, new[] { ui.balanceText.text, ui.totalBetText.text });
            ui.OnRemoveBet(new BetData { totalBetAmt = 5 });
            Assert.Equal(new[] { "85", "Bet 15" }, new[] { ui.balanceText.text, ui.totalBetText.text });
            ui.OnCancelBet();
            Assert.Equal(new[] { "100", "Bet 0" }, new[] { ui.balanceText.text, ui.totalBetText.text });
            ui.ShowWinAmount(50);
            Assert.Equal("Win 50", ui.winAmtText.text);

            ui.ToggleWinAmtAnim(true, 50, 150);
            EngineHost.RunFrames(5);
            double midway = double.Parse(ui.balanceText.text);
            Assert.InRange(midway, 101, 149);
            Assert.True(EngineHost.RunUntil(() => ui.winAmtText.text == "0", 5));
            Assert.Equal("150", ui.balanceText.text);
        }

        [Fact]
        public void ButtonPanelShowsEachPhasesButtonsAndReportsTheirEvents()
        {
            EngineHost.Reset();
            ButtonsUI.ButtonData Data(string name) => new ButtonsUI.ButtonData { button = Make<Button>(name) };
            ButtonsUI ui = new ButtonsUI { submitBet = Data("Submit"), prevBet = Data("Prev"), takeBet = Data("Take"), cancelBet = Data("Cancel"), cancelSpecificBet = Data("Undo"), doubleUp = Data("Double"), betButtons = new[] { new ButtonsUI.AdditionalButtons { button = Make<Button>("Red"), eventName = "red" } } };
            List<string> events = new List<string>();
            ui.Init(e => events.Add(e.ToString()), events.Add);
            ButtonsUI.ButtonData[] all = { ui.submitBet, ui.prevBet, ui.takeBet, ui.cancelBet, ui.cancelSpecificBet, ui.doubleUp, ui.betButtons[0] };
            Assert.All(all, b => Assert.False(b.button.interactable));

            ui.ShowBetSubmitButtons();
            Assert.Equal(new[] { true, false, false, true, true, true, false }, all.Select(b => b.button.interactable));
            ui.ShowTakeBetButton();
            Assert.Equal(new[] { false, false, true, false, false, false, false }, all.Select(b => b.button.interactable));
            ui.ToggleBetPlaceButtons(true);
            Assert.True(ui.betButtons[0].button.interactable);

            ui.doubleUp.button.onClick.Invoke();
            ui.cancelBet.button.onClick.Invoke();
            ui.betButtons[0].button.onClick.Invoke();
            Assert.Equal(new[] { "DoubleUp", "Clear", "red" }, events);
        }

        [Fact]
        public void SpotButtonTellsATapFromAHoldAndARightClick()
        {
            EngineHost.Reset();
            BetButtonScript button = Make<BetButtonScript>("17");
            List<string> bets = new List<string>(), longPresses = new List<string>();
            button.Init("17", bets.Add, longPresses.Add);

            Press(button, -1, 2);
            Assert.Equal(new[] { "17" }, bets);
            Assert.Empty(longPresses);
            Press(button, -1, 12);
            Assert.Equal(new[] { "17" }, longPresses);
            Assert.Single(bets);
            Press(button, -2, 0);
            Assert.Equal(2, longPresses.Count);
            Assert.Single(bets);
        }

        [Fact]
        public void TableClicksFindTheNumberUnderThePointerAndRepeatWhileHeld()
        {
            EngineHost.Reset();
            GameObject camera = Obj("Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            GameObject number = Obj("17");
            number.tag = "Number";
            number.transform.position = new Vector3(5, 5, 0);
            number.AddComponent<BoxCollider2D>();
            GameObject wall = Obj("Wall");
            wall.transform.position = new Vector3(20, 5, 0);
            wall.AddComponent<BoxCollider2D>();
            BetClickDetector detector = Make<BetClickDetector>("Detector");
            List<string> bets = new List<string>(), undos = new List<string>();
            detector.Init(bets.Add, undos.Add);
            detector.ToggleBetting(true);

            EngineHost.SetMousePosition(new Vector3(5, 5, 0));
            EngineHost.SetMouseButton(0, true);
            EngineHost.RunFrames(1);
            Assert.Equal(new[] { "17" }, bets);
            EngineHost.RunFrames(14);
            Assert.InRange(bets.Count, 3, 5);
            EngineHost.SetMouseButton(0, false);
            int held = bets.Count;
            EngineHost.RunFrames(10);
            Assert.Equal(held, bets.Count);

            EngineHost.SetMousePosition(new Vector3(20, 5, 0));
            EngineHost.SetMouseButton(0, true);
            EngineHost.RunFrames(2);
            EngineHost.SetMouseButton(0, false);
            EngineHost.RunFrames(1);
            Assert.Equal(held, bets.Count);

            EngineHost.SetMousePosition(new Vector3(5, 5, 0));
            EngineHost.SetMouseButton(1, true);
            EngineHost.RunFrames(1);
            Assert.Equal(new[] { "17" }, undos);
            Assert.Equal(held, bets.Count);
        }

        [Fact]
        public void RouletteStakesGoToTheServerByCodeAndComeBackAsTheSamePositions()
        {
            EngineHost.Reset();
            Game(Scenes.AmericanRoulette);
            Transform table = Obj("Table").transform;
            string dozen = "1_2_3_4_5_6_7_8_9_10_11_12", even = "2_4_6_8_10_12_14_16_18_20_22_24_26_28_30_32_34_36";
            string red = "1_3_5_7_9_12_14_16_18_19_21_23_25_27_30_32_34_36";
            Transform straight = Obj("Straight", table).transform;
            Obj("0", straight);
            Transform seventeen = Obj("17", straight).transform;
            Obj("ChipsPos", seventeen);
            Obj("HighLightEffect", seventeen);
            Obj("1_2", Obj("Split", table).transform);
            Obj(dozen, Obj("1st Twelve", table).transform);
            Transform special = Obj("Special", table).transform;
            Obj(even, special);
            Obj(red, special);

            List<BetData> bets = BetUtility.InitialiszeRouletteTable(table);
            Assert.Equal(new[] { "0", "0", "4", "7", "1", "13" }, bets.Select(b => b.betTypeIndex));
            Assert.Equal(new[] { "0", "17", "1_2", dozen, even, red }, bets.Select(b => b.betNumber));
            Assert.False(bets[1].winningNumberHighLightEffect.activeSelf);
            Assert.Same(seventeen.Find("ChipsPos"), bets[1].chipsSpawnPos);

            bets[1].totalBetAmt = 10;
            bets[2].totalBetAmt = 20;
            bets[3].totalBetAmt = 30;
            bets[4].totalBetAmt = 40.5;
            string sent = JsonUtility.ParseIntoString(bets.ParseBetIntoServerReadableForm(Scenes.AmericanRoulette));
            Assert.Equal("{\"0\":[{\"17\":10}],\"4\":[{\"20\":[1,2]}],\"7\":30,\"1\":40}", sent);
            List<BetHistory> back = BetUtility.ParseServerGivenBetData(JsonMapper.ToObject(sent));
            Assert.Equal(new[] { "17:10", "1_2:20", dozen + ":30", even + ":40" }, back.Select(h => h.betPosition + ":" + h.betAmount));

            Assert.Equal("{\"0\":[{\"17\":10},{\"1_2\":20},{\"" + dozen + "\":30},{\"" + even + "\":40}]}", JsonUtility.ParseIntoString(bets.ParseBetIntoServerReadableForm(Scenes.FunTarget)));
            Assert.Null(BetUtility.ParseServerGivenBetData(JsonMapper.ToObject("{}")));
        }

        [Fact]
        public void ButtonTablesGiveOneSpotPerButtonWithItsCodeAndReportTaps()
        {
            EngineHost.Reset();
            Game(Scenes.AndarBahar);
            List<string> taps = new List<string>();
            Transform funTarget = Obj("FunTarget").transform;
            Transform chipsBg = Obj("ChipsBg", funTarget).transform;
            Transform timerTable = Obj("FunTargetTimer").transform;
            Transform andarBahar = Obj("AndarBahar").transform;
            Transform dragonTiger = Obj("DragonVsTiger").transform;
            for (int i = 0; i < 13; i++)
            {
                if (i < 10)
                {
                    Obj("Number" + i, chipsBg).AddComponent<BetButtonScript>();
                    Obj("Number" + i, timerTable).AddComponent<BetButtonScript>();
                }
                GameObject card = Obj("Card" + i, andarBahar);
                card.AddComponent<BetButtonScript>();
                Obj("HightLightEfect", card.transform);
            }
            foreach (string side in new[] { "Heart", "Seven", "Andar" })
            {
                GameObject sideBet = Obj(side, andarBahar);
                sideBet.AddComponent<BetButtonScript>();
                Obj("HightLightEfect", sideBet.transform);
            }
            for (int i = 0; i < 3; i++)
            {
                GameObject side = Obj("Side" + i, dragonTiger);
                side.AddComponent<BetButtonScript>();
                Obj("ClickToPlay", side.transform);
            }

            List<BetData> funTargetBets = BetUtility.InitializeFunTargetTable(funTarget, taps.Add, null);
            List<BetData> timerBets = BetUtility.InitializeFunTargetTimerTable(timerTable, taps.Add, null);
            List<BetData> andarBaharBets = BetUtility.InitializeAndarBaharTable(andarBahar, taps.Add, null);
            List<BetData> dragonTigerBets = BetUtility.InitializeDragonVsTigerTable(dragonTiger, taps.Add, null);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => i + ":0"), funTargetBets.Select(b => b.betNumber + ":" + b.betTypeIndex));
            Assert.Equal(10, timerBets.Count);
            Assert.Equal(Enumerable.Range(1, 13).Select(i => i + ":28").Concat(new[] { "Heart:22", "Seven:34", "Andar:18" }), andarBaharBets.Select(b => b.betNumber + ":" + b.betTypeIndex));
            Assert.All(andarBaharBets, b => Assert.False(b.betPlaceHighLightEffect.activeSelf));
            Assert.Equal(new[] { "1", "2", "3" }, dragonTigerBets.Select(b => b.betNumber));
            Assert.All(dragonTigerBets, b => Assert.False(b.dragonTigerClickToPlayObj.activeSelf));

            Press(chipsBg.GetChild(2).GetComponent<BetButtonScript>(), -1, 1);
            Press(timerTable.GetChild(9).GetComponent<BetButtonScript>(), -1, 1);
            Press(andarBahar.Find("Seven").GetComponent<BetButtonScript>(), -1, 1);
            Press(dragonTiger.GetChild(1).GetComponent<BetButtonScript>(), -1, 1);
            Assert.Equal(new[] { "3", "10", "Seven", "2" }, taps);

            andarBaharBets[4].totalBetAmt = 10;
            andarBaharBets[13].totalBetAmt = 20;
            string sent = JsonUtility.ParseIntoString(andarBaharBets.ParseBetIntoServerReadableForm(Scenes.AndarBahar));
            Assert.Equal("{\"28\":[{\"5\":10}],\"22\":20}", sent);
            Assert.Equal(new[] { "5:10", "Heart:20" }, BetUtility.ParseServerGivenBetData(JsonMapper.ToObject(sent)).Select(h => h.betPosition + ":" + h.betAmount));
        }

        [Fact]
        public void CountdownShowsMinutesAndSecondsFillsAndColoursTheBarAndTicks()
        {
            EngineHost.Reset();
            Game(Scenes.AmericanRoulette, new RoomData { bettingSeconds = 30, isGreenTable = true });
            AudioSource tick = Source("Tick");
            Make<SoundManager>("Sound").SetSoundData(new List<SoundData> { new SoundData { soundSource = tick, soundType = SoundTypes.CountDownSound } }, null);
            Image blueBar = Make<Image>("BlueBar"), greenBar = Make<Image>("GreenBar");
            CountDownUiManager.ColorData colors = new CountDownUiManager.ColorData { isApplyColorToBars = true, colors = new List<CountDownUiManager.ColorData.Colors> { new CountDownUiManager.ColorData.Colors { color = Color.red, maxTimeToShowThisColor = 10 }, new CountDownUiManager.ColorData.Colors { color = Color.green, maxTimeToShowThisColor = 1000 } } };
            CountDownUiManager countDown = Scene<CountDownUiManager>("CountDown", ("_countDownText", Make<Text>("Time")), ("_blinkEffect", Obj("Blink")), ("_colorData", colors), ("blinkStartCountDown", 10), ("blinkStopCountDown", 3));
            SpriteRenderer table = Make<SpriteRenderer>("Table");
            Sprite blue = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero), green = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            Scene<TableUIChanger>("TableUI", ("_countDownUIManager", countDown), ("tableImage", table), ("blueTable", blue), ("greenTable", green), ("blueGreenTableTimerParent", Obj("Timer")), ("brownTableTimerParent", Obj("BrownTimer")), ("blueTableBarBg", Obj("BlueBg")), ("greenTableBarBg", Obj("GreenBg", null, false)), ("blueTableBar", blueBar), ("greenTableBar", greenBar));
            EngineHost.RunFrames(1);
            Assert.Same(green, table.sprite);

            countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 900, totalTime = 1000 });
            Text time = EngineHost.GetField<Text>(countDown, "_countDownText");
            Assert.Equal("15:00", time.text);
            Assert.Equal(0.9f, greenBar.fillAmount, 3);
            Assert.Equal(Color.green, greenBar.color);
            Assert.False(EngineHost.GetField<GameObject>(countDown, "_blinkEffect").activeSelf);
            Assert.True(tick.isPlaying);

            countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 5, totalTime = 1000 });
            Assert.Equal("00:05", time.text);
            Assert.Equal(Color.red, greenBar.color);
            Assert.True(EngineHost.GetField<GameObject>(countDown, "_blinkEffect").activeSelf);
        }

        [Fact]
        public void LastChanceInSpin2WinShowsTheWarningAndClearsUnstakedChips()
        {
            EngineHost.Reset();
            Game(Scenes.Spin2WinProTimer, new RoomData { bettingSeconds = 30 });
            Make<SoundManager>("Sound");
            PlayerDataManager.SetPlayerData(new PlayerGameDetails { totalWallet = 100 });
            BalaneUi balance = new BalaneUi { balanceText = Make<Text>("Balance"), totalBetText = Make<Text>("Bet"), winAmtText = Make<Text>("Win") };
            BetData spot = new BetData { betNumber = "7", chips = Obj("Chip") };
            Scene<BetHandller>("BetHandller", ("_balanceUi", balance), ("_betDataList", new List<BetData> { spot }));
            GameObject lastChance = Obj("LastChance", null, false), noMoreBets = Obj("NoMoreBets", null, false);
            Scene<InGameUiManager>("InGameUi", ("_warningPopUps", new List<InGameUiManager.WarningPopUpData> { new InGameUiManager.WarningPopUpData { textType = TableTextType.LastChance, popUp = lastChance }, new InGameUiManager.WarningPopUpData { textType = TableTextType.NoMoreBets, popUp = noMoreBets } }));
            CountDownUiManager countDown = Scene<CountDownUiManager>("CountDown", ("_colorData", new CountDownUiManager.ColorData()), ("blinkStartCountDown", 10), ("blinkStopCountDown", 3));
            EngineHost.RunFrames(1);

            countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 10, totalTime = 60 });
            EngineHost.RunFrames(1);
            Assert.True(lastChance.activeSelf);
            Assert.True(spot.chips == null);
            countDown.UpdateCountDown(new ProcessedTimeData { remainingTime = 3, totalTime = 60 });
            Assert.True(noMoreBets.activeSelf);
            Assert.False(lastChance.activeSelf);
            EngineHost.RunFrames(40);
            Assert.False(noMoreBets.activeSelf);
        }

        private static HistoryUiManager History(int slots, params (string field, object value)[] more)
        {
            HistoryUiManager.HistoryElement[] elements = Enumerable.Range(0, slots).Select(i => new HistoryUiManager.HistoryElement { historyText = Make<Text>("Result" + i), bonusText = Make<Text>("Bonus" + i), bgImage = Make<Image>("Bg" + i) }).ToArray();
            HistoryUiManager history = Scene<HistoryUiManager>("History", more.Prepend(("historyTexts", (object)elements)).ToArray());
            EngineHost.RunFrames(1);
            return history;
        }

        private static string Strip(HistoryUiManager history)
        {
            return string.Join(",", EngineHost.GetField<HistoryUiManager.HistoryElement[]>(history, "historyTexts").Select(e => e.historyText.text + e.bonusText.text));
        }

        private static List<TableHistoryData> Results(params string[] numbers)
        {
            return numbers.Select(n => new TableHistoryData { number = n.Split('x')[0], bonusX = n.Contains('x') ? n.Split('x')[1] : "1" }).ToList();
        }

        [Fact]
        public void HistoryStripShowsTheServersLastResultsNewestLast()
        {
            EngineHost.Reset();
            Game(Scenes.AmericanRoulette);
            HistoryUiManager history = History(3);
            history.FetchHistory(false);
            history.SetServerGivenHistoryList(Results("5", "37x2", "12", "30"));
            Assert.Equal("02X,12,30", Strip(history));
            Assert.Equal(Color.red, EngineHost.GetField<HistoryUiManager.HistoryElement[]>(history, "historyTexts")[1].historyText.color);

            history.FetchHistory(true);
            Assert.Equal("5,02X,12", Strip(history));
            history.SetServerGivenHistoryList(Results("9"));
            history.FetchHistory(true);
            Assert.Equal("9,,", Strip(history));
        }

        [Fact]
        public void HistorySlotBackgroundComesBackAfterAResultWithoutOne()
        {
            EngineHost.Reset();
            Game(Scenes.FunCasino);
            Sprite red = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            HistoryUiManager history = History(1, ("redSprite", red));
            Image bg = EngineHost.GetField<HistoryUiManager.HistoryElement[]>(history, "historyTexts")[0].bgImage;
            history.SetServerGivenHistoryList(Results("37"));
            history.FetchHistory(false);
            Assert.False(bg.enabled);
            history.SetServerGivenHistoryList(Results("7"));
            history.FetchHistory(false);
            Assert.True(bg.enabled && bg.gameObject.activeSelf);
            Assert.Same(red, bg.sprite);
        }

        [Fact]
        public void FunTargetTimerHistoryTurnsTheWheelToTheLatestResult()
        {
            EngineHost.Reset();
            Game(Scenes.FunTargetTimer);
            Transform wheel = Obj("Wheel").transform;
            Text lastWin = Make<Text>("LastWin"), bonus = Make<Text>("WheelBonus");
            Scene<FunTargetTimerWheelController>("WheelController", ("_wheel", wheel), ("_lastWinText", lastWin), ("_bonusText", bonus));
            HistoryUiManager history = History(2);
            history.SetServerGivenHistoryList(Results("4", "10x3"));
            history.FetchHistory(false);
            Assert.Equal("41x,03x", Strip(history));
            Assert.Equal("0", lastWin.text);
            Assert.Equal("3x", bonus.text);
            Assert.True(FunTargetTimerWheelController.instance.IsWheelAnimationRunning());
            Assert.True(EngineHost.RunUntil(() => !FunTargetTimerWheelController.instance.IsWheelAnimationRunning(), 5));
            Assert.Equal(0f, wheel.localEulerAngles.z, 3);
        }

        [Fact]
        public void ManualRoomsKeepTheirOwnStripAndTheInfoScreenListsPlayedRounds()
        {
            EngineHost.Reset();
            Game(Scenes.RouletteTimer, new RoomData { isManualMode = true });
            HistoryUiManager history = History(2);
            history.SetServerGivenHistoryList(Results("1", "2"));
            history.AddLocalHistoryData(new LocalBetHistoryData("H1", 10, 0, "5"));
            history.AddLocalHistoryData(new LocalBetHistoryData("H2", 0, 0, "37"));
            history.AddLocalHistoryData(new LocalBetHistoryData("H3", 20.5, 40, "9"));
            Assert.Equal("0,9", Strip(history));

            GameObject row = Obj("Row");
            foreach (string child in new[] { "SrNo", "GameID", "Play", "Win" })
            {
                Make<Text>(child, row.transform);
            }
            Transform container = Obj("Container").transform;
            GameObject rules = Obj("Rules"), bets = Obj("Bets");
            InfoScreenUIManager.ChildData screens = new InfoScreenUIManager.ChildData { rulesScreen = rules, historyScreen = bets, rulesButton = Make<Button>("RulesButton"), historyButton = Make<Button>("BetsButton"), historyContainer = container, historyElement = row, totalPlayText = Make<Text>("TotalPlay"), totalWinText = Make<Text>("TotalWin") };
            InfoScreenUIManager info = Scene<InfoScreenUIManager>("Info", ("_childData", screens));
            Assert.True(rules.activeSelf);
            Assert.False(bets.activeSelf);
            info.HandleClickEvent("history");
            info.HandleClickEvent("history");
            EngineHost.RunFrames(1);
            Assert.True(bets.activeSelf && !rules.activeSelf);
            Assert.Equal(2, container.childCount);
            Assert.Equal(new[] { "2", "H3", "20", "40" }, new[] { "SrNo", "GameID", "Play", "Win" }.Select(c => container.GetChild(1).Find(c).GetComponent<Text>().text));
            Assert.Equal(new[] { "30", "40" }, new[] { screens.totalPlayText.text, screens.totalWinText.text });
            info.HandleClickEvent("rules");
            Assert.True(rules.activeSelf && !bets.activeSelf);
            info.HandleClickEvent("back");
            Assert.False(info.gameObject.activeSelf);
        }

        [Fact]
        public void LayoutPhasesMoveEachObjectToItsStatesPlace()
        {
            EngineHost.Reset();
            Transform wheel = Obj("Wheel").transform, bettingPlace = Obj("BettingPlace").transform;
            wheel.localPosition = new Vector3(1, 1, 0);
            bettingPlace.localPosition = new Vector3(10, 0, 0);
            bettingPlace.localScale = new Vector3(2, 2, 2);
            PositionChangeData layout = new PositionChangeData { objectStateData = new List<PositionChangeData.ObjectStateData> { new PositionChangeData.ObjectStateData { objTransform = wheel, objectTransformData = new List<PositionChangeData.ObjectPositionData> {
                new PositionChangeData.ObjectPositionData { state = PositionChangeData.PositionState.Betting, refPosition = bettingPlace, isActive = true },
                new PositionChangeData.ObjectPositionData { state = PositionChangeData.PositionState.Normal, isKeepInOriginalState = true, isActive = true },
                new PositionChangeData.ObjectPositionData { state = PositionChangeData.PositionState.Wheel, isActive = false } } } } };
            layout.Init();
            layout.MoveObjectToState(PositionChangeData.PositionState.Betting);
            EngineHost.RunFrames(2);
            Assert.InRange(wheel.localPosition.x, 1.5f, 9.5f);
            EngineHost.RunFrames(10);
            Assert.Equal(new Vector3(10, 0, 0), wheel.localPosition);
            Assert.Equal(new Vector3(2, 2, 2), wheel.localScale);
            Assert.Equal(PositionChangeData.PositionState.Betting, layout.GetPositionState());
            layout.MoveObjectToState(PositionChangeData.PositionState.Normal);
            EngineHost.RunFrames(12);
            Assert.Equal(new Vector3(1, 1, 0), wheel.localPosition);
            layout.MoveObjectToState(PositionChangeData.PositionState.Wheel);
            Assert.False(wheel.gameObject.activeSelf);
        }

        [Fact]
        public void SoundsPlayStopAndMuteByTypeAndNumbersAreSpoken()
        {
            EngineHost.Reset();
            SoundManager sound = Make<SoundManager>("Sound");
            AudioSource tick = Source("Tick"), chip = Source("Chip");
            AudioClip two = new AudioClip { name = "Two" };
            sound.SetSoundData(new List<SoundData> { new SoundData { soundSource = tick, soundType = SoundTypes.CountDownSound }, new SoundData { soundSource = chip, soundType = SoundTypes.Chips } }, new[] { new AudioClip(), two });
            EngineHost.RunFrames(1);

            sound.PlaySound(SoundTypes.CountDownSound);
            Assert.True(tick.isPlaying);
            sound.StopSound(SoundTypes.CountDownSound);
            Assert.False(tick.isPlaying);
            sound.ToggleAudio(false);
            sound.PlaySound(SoundTypes.CountDownSound);
            Assert.False(tick.isPlaying);
            sound.ToggleAudio(true);
            sound.AvoidOnceAudio();
            sound.PlaySound(SoundTypes.CountDownSound);
            Assert.False(tick.isPlaying);

            sound.PlaySound(SoundTypes.Chips);
            sound.PlaySound(SoundTypes.Chips);
            Assert.Equal(2, Object.FindObjectsOfType<AudioSource>().Count(s => s.clip == chip.clip && s.isPlaying && s != chip));
            sound.PlayNumberSound(2);
            Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.clip == two && s.isPlaying);
            EngineHost.RunFrames(25);
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip == two || (s.clip == chip.clip && s != chip));
        }

        [Fact]
        public void QuizButtonFiresOnADoublePressAndQuizUiSpawnsItsParts()
        {
            EngineHost.Reset();
            QuizButton button = Make<QuizButton>("Quiz");
            int calls = 0;
            button.SetCallBack(() => calls++);
            PointerEventData left = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
            button.OnPointerDown(left);
            Assert.Equal(0, calls);
            button.OnPointerDown(left);
            Assert.Equal(1, calls);
            button.OnPointerDown(left);
            Thread.Sleep(600);
            button.OnPointerDown(left);
            Assert.Equal(1, calls);
            button.OnPointerDown(new PointerEventData(null) { button = PointerEventData.InputButton.Right });
            button.OnPointerDown(left);
            Assert.Equal(2, calls);

            GameObject circle = Obj("Circle"), square = Obj("Square"), answer = Obj("Answer"), sign = Obj("Sign");
            circle.AddComponent<Image>();
            square.AddComponent<Image>();
            answer.AddComponent<Text>();
            Make<Text>("Text", sign.transform);
            QuizUI quiz = ScriptableObject.CreateInstance<QuizUI>();
            quiz.shapeData = new List<QuizUI.ShapeData> { new QuizUI.ShapeData { shape = Shapes.Square, shapePrefab = square }, new QuizUI.ShapeData { shape = Shapes.Circle, shapePrefab = circle } };
            quiz.shapeColor = new List<QuizUI.ShapeColorData> { new QuizUI.ShapeColorData { colorType = ShapeColor.Red, color = Color.red } };
            quiz.ansPrefab = answer;
            quiz.emptyBlocks = Obj("Block");
            quiz.signPrefab = sign;
            Transform container = Obj("Container").transform;
            quiz.SpawnShape(new CasinoGames.ShapeData { shape = Shapes.Circle, color = ShapeColor.Red }, container);
            Assert.Equal("Circle(Clone)", container.GetChild(0).name);
            Assert.Equal(Color.red, container.GetChild(0).GetComponent<Image>().color);
            Assert.Equal("2)Cat", quiz.SpawnOptions(2, "Cat", container).text);
            quiz.SpawnEmptyBlocks(3, container);
            Assert.Equal("+", quiz.SpawnSign("+", container).text);
            Assert.Equal(6, container.childCount);
        }

        [Fact]
        public void TabMovesToTheNextFieldAndEnterPressesTheButtonWhenItCan()
        {
            EngineHost.Reset();
            Make<EventSystem>("EventSystem");
            InputField[] fields = { Make<InputField>("User"), Make<InputField>("Password") };
            Button button = Make<Button>("Login");
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            Scene<TabKeyHandller>("Form", ("inputField", fields), ("button", button));
            EngineHost.RunFrames(4);
            Assert.True(fields[0].isFocused);

            void Key(KeyCode key)
            {
                EngineHost.SetKey(key, true);
                EngineHost.RunFrames(2);
                EngineHost.SetKey(key, false);
                EngineHost.RunFrames(1);
            }
            Key(KeyCode.Tab);
            Assert.Equal(new[] { false, true }, fields.Select(f => f.isFocused));
            Key(KeyCode.Tab);
            Assert.Equal(new[] { true, false }, fields.Select(f => f.isFocused));
            Key(KeyCode.Return);
            Assert.Equal(1, clicks);
            button.interactable = false;
            Key(KeyCode.KeypadEnter);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void LauncherLoadsTheGameOnAListedDeviceAndOtherwiseShowsTheError()
        {
            foreach ((string device, bool listed) in new[] { ("NVIDIA GeForce GTX 1050", true), ("Stand-in Graphics Device", false) })
            {
                EngineHost.Reset();
                EngineHost.SetGraphicsDeviceName(device);
                Text error = Make<Text>("Error");
                error.enabled = false;
                Text name = Make<Text>("Name");
                Loading loading = Scene<Loading>("Loading", ("errortext", error), ("graphicsname", name));
                EngineHost.RunFrames(1);
                Assert.Equal(device, name.text);
                Assert.Equal(!listed, error.enabled);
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
            EngineHost.Reset();
            TableTests.Game(Scenes.MainMenu);
            GameObject camera = TableTests.Obj("Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            GameObject loaderObject = TableTests.Obj("Loader", null, false);
            BundleWebLoader loader = loaderObject.AddComponent<BundleWebLoader>();
            EngineHost.SetField(loader, "barImage", TableTests.Make<Image>("Bar"));
            EngineHost.SetField(loader, "percentText", TableTests.Make<Text>("Percent"));
            EngineHost.SetField(loader, "_canvas", TableTests.Make<Canvas>("Canvas"));
            EngineHost.SetField(loader, "_rootObject", TableTests.Obj("Root"));
            EngineHost.SetField(loader, "uiParent", TableTests.Obj("Progress"));
            loaderObject.SetActive(true);

            Assert.True(EngineHost.RunUntil(() => loader == null, 10));
            List<GameManager.SceneData> scenes = AssetBundleDataHolder.GetDownloadedAssetBundleData();
            Assert.Equal(12, scenes.Count);
            Assert.Equal("CarRace", scenes.Single(s => s.scene == Scenes.CarRaceGame).prefab.name);
            Assert.All(scenes, s => Assert.NotNull(s.prefab));

            GameManager.instance.LoadScene(Scenes.FunTarget);
            EngineHost.RunFrames(2);
            Assert.Equal("FunTarget", EngineHost.LoadedScene);
            Assert.NotNull(GameObject.Find("FunTarget(Clone)"));
        }
    }
}
