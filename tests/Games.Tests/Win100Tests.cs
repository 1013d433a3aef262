using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using CasinoGames;
using LitJson;
using TMPro;
using TormeZo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZXing;

namespace Games.Tests
{
    /// <summary>
    /// The Win100 draw game against the server's stand-in: the table scene is built as its scene
    /// file would build it, after a login and the lobby's choice of the Win100 room.
    /// </summary>
    [Collection("server")]
    public class Win100Tests
    {
        /// <summary>
        /// Set by BuildScene on each OpenTable. The tests read and click through these rather than
        /// looking the parts up in the scene.
        /// </summary>
        private WinGameManager _game;
        private WinBettingHandller _betting;
        private WinGameUiManager _ui;
        private AdvanceDrawUiManager _advance;
        private GameObject _overlay;
        private WinGameHistoryUiManager _results;
        /// <summary>
        /// Ten row inputs, ten column inputs and a hundred cells. As the tests read them, cell 47
        /// lies on row 4 and column 7, so a cell's index is row times ten plus column.
        /// </summary>
        private TMP_InputField[] _rows, _columns, _grid;
        /// <summary>
        /// One line per contest: the tests read index 0 for contest 0 and index 2 for contest 2.
        /// </summary>
        private TMP_Text[] _quantities, _points;
        private TMP_Text _totalQuantity, _totalPoints, _remainingTime, _lastTransaction, _drawTime;
        private Transform _lowMultipliers, _contests, _contestColumns;

        /// <summary>
        /// The object's active state is set before it is parented. SetParent with
        /// worldPositionStays false keeps local coordinates. A null parent leaves the object at the
        /// scene root.
        /// </summary>
        internal static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(active);
            gameObject.transform.SetParent(parent, false);
            return gameObject;
        }

        /// <summary>
        /// Returns the new component, not its GameObject, so callers can assign it straight into a
        /// manager's field.
        /// </summary>
        internal static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();

        /// <summary>
        /// TextMeshProUGUI is used as the concrete TMP_Text for every label the scene needs.
        /// </summary>
        internal static TMP_Text Txt(string name, Transform parent = null) => Add<TextMeshProUGUI>(name, parent);

        /// <summary>
        /// The Image becomes the button's target graphic. An empty string still creates the "Text"
        /// child; the advance-draw slots rely on this, because the test reads each slot's time from
        /// that child.
        /// </summary>
        private static Button Btn(string name, Transform parent, string text = null)
        {
            Button button = Add<Button>(name, parent);
            button.image = button.gameObject.AddComponent<Image>();
            if (text != null)
            {
                Txt("Text", button.transform).text = text;
            }
            return button;
        }

        /// <summary>An input of the board: its overlay, its label and its event trigger.</summary>
        private static TMP_InputField Field(string name, Transform parent)
        {
            // The Image is the field's own background, and the tests check its color to see
            // whether a cell is staked.
            TMP_InputField field = Add<TMP_InputField>(name, parent);
            field.image = field.gameObject.AddComponent<Image>();
            Add<Image>("InputFieldOverlay", field.transform);
            Txt("Label", field.transform);
            field.gameObject.AddComponent<EventTrigger>();
            return field;
        }

        /// <summary>
        /// Each text sits under its own "Line{i}" object, so the parent's i-th child holds the i-th
        /// text.
        /// </summary>
        private static TMP_Text[] Lines(Transform parent, int count)
        {
            return Enumerable.Range(0, count).Select(i => Txt("Text", Go("Line" + i, parent).transform)).ToArray();
        }

        /// <summary>Posts to the server's stand-in as the logged-in player, or with the given token.</summary>
        internal static JsonData Post(string route, string json, string token = null)
        {
            using HttpClient client = new HttpClient();
            // A null token falls back to the logged-in player's token. LogIn passes an empty
            // string, so it sends "Bearer " with nothing after it. The address comes from the
            // CASINO_SERVER variable with port 3000 appended.
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + (token ?? PlayerDataManager.GetPlayerGameDetails().userToken));
            // Blocks on .Result for both the request and the body read. The reply must be JSON,
            // because JsonMapper parses it directly.
            return JsonMapper.ToObject(client.PostAsync(Environment.GetEnvironmentVariable("CASINO_SERVER") + ":3000" + route, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
        }

        internal static PlayerGameDetails LogIn(string user, string password)
        {
            // Credentials go as the Item1 to Item4 members of the body; the empty token means no
            // player token is sent.
            JsonData login = Post("/auth/login", "{\"Item1\":\"" + user + "\",\"Item2\":\"" + password + "\",\"Item3\":\"0\",\"Item4\":\"test\"}", "");
            // The reply's "data" object becomes the player details, and its "token" is stored on
            // them for later requests and for Post's fallback.
            PlayerGameDetails details = CasinoGames.JsonUtility.ParseIntoObject<PlayerGameDetails>(login["data"].ToJson());
            details.userToken = login["token"].ToString();
            return details;
        }

        /// <summary>The documents the printer's stand-in wrote, oldest first.</summary>
        internal static string[] Printed()
        {
            // Names are sorted ordinally. A missing folder gives an empty array, so a count taken
            // before the first print is 0.
            string folder = Path.Combine(EngineHost.RunDirectory, "printer");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal).Select(File.ReadAllText).ToArray() : new string[0];
        }

        /// <summary>
        /// Logs in, picks the Win100 room as the lobby does, loads its scene and builds it.
        /// </summary>
        private void OpenTable(string user = "drawplayer", string password = "secret100")
        {
            // Each table starts from a reset host, so objects from a previous test do not leak
            // into this one.
            EngineHost.Reset();
            PlayerDataManager.SetPlayerData(LogIn(user, password));
            GameManager manager = Add<GameManager>("GameManager");
            Add<WebServices>("WebServices");
            Add<SocketController>("SocketController");
            manager.OnLoginSuccess();
            // RunUntil returns false if the rooms or a positive TIME_DIFFERENCE do not arrive in
            // time, and the assertion then fails the test before any scene is loaded.
            Assert.True(EngineHost.RunUntil(() => manager.GetDownloadedRooms() != null && manager.GetAdvanceDrawConfig().TIME_DIFFERENCE > 0));
            EngineHost.RunFrames(20);
            // The betting window is 10 to 21 h of the server's clock: the clock is set to noon so
            // the window is open whenever the test runs.
            EngineHost.SetField(manager, "_serverTimeOffset", DateTime.Today.AddHours(12) - DateTime.Now);
            // Find returns null when the server lists no Win100 room, and that null is handed to
            // the manager.
            manager.SetCurrentRoomData(manager.GetDownloadedRooms().Find(r => r.gameType == "Win100"));
            // The scene load needs two frames to take effect. The parts are built after that so
            // they belong to the loaded scene, and one more frame then runs on them.
            manager.LoadScene(Scenes.Win100);
            EngineHost.RunFrames(2);
            BuildScene();
            EngineHost.RunFrames(1);
        }

        private void BuildScene()
        {
            // Tagged so Unity's Camera.main lookup finds it.
            Go("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
            PrintingManager printing = Add<PrintingManager>("Printing");
            // The encoder sits on the printer's own object. The submit test subscribes to its
            // onQREncodeFinished to capture the barcode texture.
            printing.barCodeManager = printing.gameObject.AddComponent<QRCodeEncodeController>();

            _advance = Add<AdvanceDrawUiManager>("AdvanceDraw");
            _advance.parentScreen = Go("Screen", _advance.transform);
            _advance.drawAllCheckMark = Go("DrawAll", _advance.transform);
            _advance.inputField = Add<TMP_InputField>("Count", _advance.transform);
            _advance.timeSlotParent = Go("Slots", _advance.transform).transform;
            // A hundred slot buttons, each with a CheckMarkBg/Icon pair. The advance-draw test
            // treats an active Icon as a ticked slot.
            for (int i = 0; i < 100; i++)
            {
                Button slot = Btn("Slot" + i, _advance.timeSlotParent, "");
                Add<Image>("Icon", Add<Image>("CheckMarkBg", slot.transform).transform);
            }
            _results = Add<WinGameHistoryUiManager>("Results");
            // Ten history lines, one per contest of the chosen column: column 3 shows contests 30
            // to 39.
            _results.historyText = Lines(_results.transform, 10);
            WinResultHistoryUiManager result = Add<WinResultHistoryUiManager>("Result");
            result.parentScreen = Go("Screen", result.transform);
            result.dateText = Txt("Date", result.transform);
            PlayerUiManager player = Add<PlayerUiManager>("Player");
            player.parentScreen = Go("Screen", player.transform);
            player.userNameText = Txt("Name", player.transform);
            player.dateText = Txt("Date", player.transform);
            WinSupportUiManager support = Add<WinSupportUiManager>("Support");
            support.parentScreen = Go("Screen", support.transform);
            TeamSelectionUiManager teams = Add<TeamSelectionUiManager>("Teams");
            teams.parentScreen = Go("Screen", teams.transform);
            teams.toggleParent = Go("Toggles", teams.transform).transform;
            // Ten column toggles. The submit test turns on index 3 to add contest column 3.
            for (int i = 0; i < 10; i++)
            {
                Add<Toggle>("Column" + i, teams.toggleParent);
            }

            ContestUiManager contests = Add<ContestUiManager>("Contests");
            Transform columnParent = _contestColumns = Go("Columns", contests.transform).transform;
            _contests = Go("Contests", contests.transform).transform;
            // Ten column buttons switch the history view, and ten contest buttons add contests to
            // the bet.
            for (int i = 0; i < 10; i++)
            {
                Btn("Column" + i, columnParent, "");
                Btn("Contest" + i, _contests, "");
            }
            EngineHost.SetField(contests, "_columnParent", columnParent);
            EngineHost.SetField(contests, "_contestParent", _contests);
            EngineHost.SetField(contests, "_allContestButton", Btn("All", contests.transform));

            _betting = Add<WinBettingHandller>("Betting");
            Transform board = _betting.transform;
            // Groups the board's parents and totals for the betting handler. Its inputs and lines
            // are created under these parents below.
            WinBettingHandller.ChildData child = new WinBettingHandller.ChildData
            {
                rowParent = Go("Rows", board).transform,
                columnParent = Go("Columns", board).transform,
                gridParent = Go("Grid", board).transform,
                _quantityPointsUI = new WinBettingHandller.ChildData.QuantityPointsUI
                {
                    totalQuantityText = _totalQuantity = Txt("TotalQuantity", board),
                    totalPointsText = _totalPoints = Txt("TotalPoints", board),
                    quantityParent = Go("Quantities", board).transform,
                    pointsParent = Go("Points", board).transform
                },
                _multiplierUiData = new WinBettingHandller.ChildData.MultiplierUiData
                {
                    lowMultiplierParent = _lowMultipliers = Go("Low", board).transform,
                    highMultiplierParent = Go("High", board).transform,
                    lowMultiplierButton = Btn("LowButton", board),
                    highMultiplierButton = Btn("HighButton", board)
                }
            };
            // The Field order under each parent fixes the index mapping that the tests' _rows,
            // _columns and _grid arrays use.
            _rows = Enumerable.Range(0, 10).Select(i => Field("Row" + i, child.rowParent)).ToArray();
            _columns = Enumerable.Range(0, 10).Select(i => Field("Column" + i, child.columnParent)).ToArray();
            _grid = Enumerable.Range(0, 100).Select(i => Field("Cell" + i, child.gridParent)).ToArray();
            _quantities = Lines(child._quantityPointsUI.quantityParent, 10);
            _points = Lines(child._quantityPointsUI.pointsParent, 10);
            // Low and high multipliers each get ten options laid out as Option{i}/Text and
            // Option{i}/Button/ActiveEffect. The tests click low option 3 and read low option 0's
            // text.
            foreach (Transform parent in new[] { child._multiplierUiData.lowMultiplierParent, child._multiplierUiData.highMultiplierParent })
            {
                for (int i = 0; i < 10; i++)
                {
                    Transform option = Go("Option" + i, parent).transform;
                    Txt("Text", option);
                    Go("ActiveEffect", Btn("Button", option).transform);
                }
            }
            WinBettingHandller.BettingButtons buttons = new WinBettingHandller.BettingButtons();
            foreach (string name in new[] { "odd", "even", "familyGroup1", "familyGroup2" })
            {
                // Fills the public ButtonData fields by name. A name missing from BettingButtons
                // makes GetField return null, and SetValue then throws.
                typeof(WinBettingHandller.BettingButtons).GetField(name).SetValue(buttons, new WinBettingHandller.BettingButtons.ButtonData { button = Btn(name, board) });
            }
            BettingChips chipData = new BettingChips { inputField = Add<TMP_InputField>("Chip", board), plusButton = Btn("Plus", board), minusButton = Btn("Minus", board), amtParent = Go("Chips", board).transform };
            // The only chip, labelled 10, under the chips parent.
            Btn("Chip10", chipData.amtParent, "10");
            // The tests treat an active overlay as betting locked and an inactive one as betting
            // open.
            _overlay = Go("Overlay", board);
            EngineHost.SetField(_betting, "_childData", child);
            EngineHost.SetField(_betting, "_bettingButtons", buttons);
            EngineHost.SetField(_betting, "_betHideOverlay", _overlay);
            EngineHost.SetField(_betting, "_bettingChips", chipData);
            EngineHost.SetField(_betting, "_contestUiManager", contests);

            _game = Add<WinGameManager>("Game");
            WinGameManager.DrawTimeData drawTime = new WinGameManager.DrawTimeData
            {
                drawTimeText = _drawTime = Txt("DrawTime", _game.transform),
                drawDateText = Txt("DrawDate", _game.transform),
                userNameText = Txt("UserName", _game.transform),
                slotStartTimeText = Txt("SlotStart", _game.transform)
            };
            EngineHost.SetField(_game, "remainingTime", _remainingTime = Txt("Remaining", _game.transform));
            EngineHost.SetField(_game, "lastTransactionText", _lastTransaction = Txt("LastTransaction", _game.transform));
            EngineHost.SetField(_game, "lastPointsText", Txt("LastPoints", _game.transform));
            // Set to 1 on the game manager before its first frame runs.
            EngineHost.SetField(_game, "betLockTime", 1);
            EngineHost.SetField(_game, "_drawTimeData", drawTime);

            _ui = Add<WinGameUiManager>("Ui");
            MessageScript message = Add<MessageScript>("Message", _ui.transform);
            // The message box uses UnityEngine.UI.Text rather than TMP. The rejection and reprint
            // tests read _messageText through the same names.
            foreach (string name in new[] { "_messageText", "_okButtonText", "_yesButtonText", "_noButtonText" })
            {
                EngineHost.SetField(message, name, Add<Text>(name, message.transform));
            }
            foreach (string name in new[] { "_okButton", "_yesButton", "_noButton" })
            {
                EngineHost.SetField(message, name, Btn(name, message.transform));
            }
            EngineHost.SetField(message, "_singleButtonParent", Go("Single", message.transform));
            EngineHost.SetField(message, "_dualButtonParent", Go("Dual", message.transform));
            EngineHost.SetField(_ui, "_canvas", Add<Canvas>("Canvas", _ui.transform));
            EngineHost.SetField(_ui, "_rootObject", Go("Root", _ui.transform));
            // Only the Message screen is registered, so the message box is the one screen the UI
            // manager can show here.
            EngineHost.SetField(_ui, "screens", new List<Screens> { new Screens { screenName = InGameScreens.Message, screenObject = message.gameObject } });
            foreach (string name in new[] { "_footerText", "_userBalanceText", "_TodayDateTime" })
            {
                EngineHost.SetField(_ui, name, Txt(name, _ui.transform));
            }
        }

        private int Remaining()
        {
            // Reads the countdown as a TimeSpan: "00:00:45" gives 45. An empty text gives 0, so a
            // wait simply keeps running until the countdown appears.
            return string.IsNullOrEmpty(_remainingTime.text) ? 0 : (int)TimeSpan.Parse(_remainingTime.text).TotalSeconds;
        }

        /// <summary>Waits for a draw open to bets with at least the given seconds left.</summary>
        private void WaitForBetting(int seconds = 6)
        {
            // The default of 6 seconds leaves time for several Type calls of 0.3 s each before the
            // draw locks.
            Assert.True(EngineHost.RunUntil(() => !_overlay.activeSelf && Remaining() >= seconds, 15));
        }

        /// <summary>Types into an input and lets its edit (0.1 s) run.</summary>
        private static void Type(TMP_InputField field, string text)
        {
            // Setting text alone is not enough; the field's 0.1 s edit must also run before the
            // totals change.
            field.text = text;
            // The condition is never true, so this just runs 0.3 s of frames; the false result is
            // ignored.
            EngineHost.RunUntil(() => false, 0.3f);
        }


        [Fact]
        public void EnterTable_TableMessagesDriveTheCountdownAndOpenAndLockBetting()
        {
            // On entry the overlay is up, so betting stays locked until table messages arrive.
            OpenTable();
            Assert.True(_overlay.activeSelf);
            // Within 10 s the countdown is under a minute, since the draw cycle here is short.
            Assert.True(EngineHost.RunUntil(() => _remainingTime.text.StartsWith("00:00:"), 10));
            Assert.Matches(@"^\d\d:\d\d [AP]M$", _drawTime.text);
            // Open, then locked, then open again shows one full cycle driven by the server's
            // messages.
            WaitForBetting(2);
            Assert.True(EngineHost.RunUntil(() => _overlay.activeSelf, 12));
            WaitForBetting(2);
            // The last draw's numbers come with the table messages: column 0 shows contests 0 to 9,
            // and choosing column 3 shows contests 30 to 39.
            Assert.Matches("^00\\d\\d$", _results.historyText[0].text);
            Assert.Matches("^09\\d\\d$", _results.historyText[9].text);
            _contestColumns.GetChild(3).GetComponent<Button>().onClick.Invoke();
            // Column 3 shows contest 30 on the first line and contest 39 on the last, each
            // followed by two digits.
            Assert.Matches("^30\\d\\d 39\\d\\d$", _results.historyText[0].text + " " + _results.historyText[9].text);
            // A column the history only partly fills shows its results and blanks the rest.
            _results.SetResultHistory(Enumerable.Range(0, 25).Select(i => i.ToString("0000")).ToList());
            _contestColumns.GetChild(2).GetComponent<Button>().onClick.Invoke();
            Assert.Equal("0024 ", _results.historyText[4].text + " " + _results.historyText[5].text);
        }

        [Fact]
        public void StakeBoard_CellsRowsColumnsAndMultiplierFillTheTotals()
        {
            OpenTable();
            WaitForBetting();
            Type(_grid[23], "5");
            // A staked cell turns light green.
            Assert.Equal(new Color(0.55f, 0.9f, 0.55f, 1f), _grid[23].image.color);
            // One cell at 5 on contest 0 gives quantity 5 and points 10, so the default rate is 2
            // points per unit.
            Assert.Equal(new[] { "5", "10", "5", "10" }, new[] { _quantities[0].text, _points[0].text, _totalQuantity.text, _totalPoints.text });
            // A row stake fills its ten cells: 5 plus 3 times 10 is 35.
            Type(_rows[4], "3");
            Assert.Equal("3", _grid[47].text);
            Assert.Equal("35", _totalQuantity.text);
            // A column total overrides the row's stake on the cell they share.
            Type(_columns[7], "2");
            // Column 7 adds 2 to ten cells, and cell 47 drops from 3 to 2: 35 minus 3 plus 20 is
            // 52.
            Assert.Equal("2", _grid[47].text);
            Assert.Equal("52", _quantities[0].text);
            // Low option 3 makes each unit worth 25 points: 52 times 25 is 1300.
            _lowMultipliers.GetChild(3).Find("Button").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("1300", _points[0].text);
            Assert.Equal("Pts 25", _lowMultipliers.GetChild(0).Find("Text").GetComponent<TMP_Text>().text);
            // A second contest takes the board's stakes; both count in the totals.
            _contests.GetChild(2).GetComponent<Button>().onClick.Invoke();
            // Contest 2 copies the board's 52, so the totals double to 104 and 2600.
            Assert.Equal(new[] { "52", "52", "104", "2600" }, new[] { _quantities[0].text, _quantities[2].text, _totalQuantity.text, _totalPoints.text });
        }

        [Fact]
        public void Filters_BlockTheirCellsAndFamiliesStakeTheWholeFamily()
        {
            OpenTable();
            WaitForBetting();
            // "odd" blocks odd cells such as 13, and typing into a blocked cell adds nothing to
            // the total.
            _betting.HandleClickEvent("odd");
            Assert.False(_grid[13].interactable);
            Assert.True(_grid[12].interactable);
            Type(_grid[13], "9");
            Assert.Equal("0", _totalQuantity.text);
            // "even" reopens cell 13 and blocks cell 12 or column 0.
            _betting.HandleClickEvent("even");
            Assert.True(_grid[13].interactable);
            Assert.False(_grid[12].interactable && _columns[0].interactable);
            // The name is passed as it stands. Staking cell 16 with 4 gives 80, which is 4 on each
            // of twenty cells, cell 94 among them.
            _betting.HandleClickEvent("familiy1");
            Assert.True(_grid[16].interactable);
            Assert.False(_grid[12].interactable);
            Type(_grid[16], "4");
            Assert.Equal("80", _totalQuantity.text);
            Assert.Equal("4", _grid[94].text);
            _betting.HandleClickEvent("clear");
            // "familiy2" blocks row inputs, and 1 on cell 12 stakes each of the eight listed
            // cells, for a total of 8.
            _betting.HandleClickEvent("familiy2");
            Assert.False(_rows[0].interactable);
            Type(_grid[12], "1");
            int[] family = { 12, 17, 21, 26, 62, 67, 71, 76 };
            Assert.All(family, i => Assert.Equal("1", _grid[i].text));
            Assert.Equal("8", _totalQuantity.text);
            _betting.HandleClickEvent("clearFilters");
            Assert.True(_rows[0].interactable && _grid[12].interactable);
            _betting.HandleClickEvent("clear");
            // After a clear, luckyPoint stakes exactly one cell with 1 once 0.3 s has run.
            _betting.HandleClickEvent("luckyPoint");
            EngineHost.RunUntil(() => false, 0.3f);
            Assert.Equal("1", _totalQuantity.text);
            Assert.Single(_grid, f => f.text == "1");
        }

        [Fact]
        public void Submit_SendsTheStakesAndPrintsTheTicketWithItsBarcode()
        {
            OpenTable();
            double balance = PlayerDataManager.GetPlayerGameDetails().totalWallet;
            int printedBefore = Printed().Length;
            Texture2D barcode = null;
            // The handler keeps the last texture the encoder produced, which is later decoded and
            // compared with the ticket id.
            PrintingManager.instance.barCodeManager.onQREncodeFinished += texture => barcode = texture;
            WaitForBetting();
            Type(_grid[23], "5");
            // Cells 23 at 5 and 99 at 1 give 6 units, 12 points at 2 each.
            Type(_grid[99], "1");
            // "multiple" picks contest columns 0 and 3: column 3's contests take column 0's stakes.
            _betting.HandleClickEvent("multiple");
            TeamSelectionUiManager.instance.toggleParent.GetChild(3).GetComponent<Toggle>().isOn = true;
            TeamSelectionUiManager.instance.HandleClickEvent("apply");
            // Column 3's contests repeat the stakes, so 12 doubles to 24.
            Assert.Equal("24", _totalPoints.text);
            // F6 is held for a single frame to submit. The board is cleared at once, before the
            // print arrives.
            EngineHost.SetKey(KeyCode.F6, true);
            EngineHost.RunFrames(1);
            EngineHost.SetKey(KeyCode.F6, false);
            Assert.Equal("", _grid[23].text);
            Assert.True(EngineHost.RunUntil(() => Printed().Length > printedBefore, 10));
            string ticketId = _lastTransaction.text;
            // The wallet drops by exactly the ticket's 24 points.
            Assert.Equal(balance - 24, PlayerDataManager.GetPlayerGameDetails().totalWallet);
            string ticket = Printed().Last();
            Assert.Contains("Game Time:- " + _drawTime.text + "\n", ticket);
            Assert.Contains("LoginId:drawplayer,TotalPoint:24\n", ticket);
            Assert.Matches(@"\nDate:- \d\d/\d\d/\d\d \d\d:\d\d:\d\d [AP]M\n", ticket);
            // Each contest gets its own line: contest and cell, units, then points, with 5 units
            // worth 10 and 1 unit worth 2.
            Assert.Contains("00x23  5    10    00x99  1    2      \n30x23  5    10    30x99  1    2", ticket);
            Assert.Contains("Point:- 24\n" + ticketId + "\n", ticket);
            // The barcode image line is the last one starting with "[image] "; the path follows
            // that 8-character prefix.
            string image = ticket.Split("\n").Last(l => l.StartsWith("[image] ")).Substring(8);
            Assert.Equal(Path.Combine(Application.dataPath, "barCode_2.png"), image);
            Assert.True(File.Exists(image));
            // The texture is flattened into RGBA32 bytes so ZXing can decode it. The decoded text
            // must equal the transaction id shown on screen.
            byte[] pixels = barcode.GetPixels32().SelectMany(c => new[] { c.r, c.g, c.b, c.a }).ToArray();
            Assert.Equal(ticketId, new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(pixels, barcode.width, barcode.height, RGBLuminanceSource.BitmapFormat.RGBA32))?.Text);
            // A reprint writes one more document with the same points and id.
            _ui.HandleClickEvent("rePrint");
            Assert.True(EngineHost.RunUntil(() => Printed().Length > printedBefore + 1, 5));
            Assert.Contains("Point:- 24\n" + ticketId + "\n", Printed().Last());
        }

        [Fact]
        public void Submit_HighMultiplierTicketShowsEachContestsPoints()
        {
            OpenTable();
            int printedBefore = Printed().Length;
            WaitForBetting();
            EngineHost.SetKey(KeyCode.F2, true);
            EngineHost.RunFrames(1);
            EngineHost.SetKey(KeyCode.F2, false);
            _contests.GetChild(3).GetComponent<Button>().onClick.Invoke();
            Type(_grid[23], "5");
            // Contests 0 and 3 at 5 units make 40 points: the ticket shows 10 for contest 0 and 30
            // for contest 3.
            Assert.Equal("40", _totalPoints.text);
            _betting.HandleClickEvent("submitBet");
            Assert.True(EngineHost.RunUntil(() => Printed().Length > printedBefore, 10));
            Assert.Contains("00x23  5    10    03x23  5    30", Printed().Last());
        }

        [Fact]
        public void Submit_RejectedBetShowsTheServersMessageAndOkLeavesToTheMenu()
        {
            OpenTable("newplayer", "secret3");
            WaitForBetting();
            // This player cannot cover a 999 stake, so the server rejects the bet.
            Type(_grid[0], "999");
            _betting.HandleClickEvent("submitBet");
            MessageScript message = _ui.GetComponentInChildren<MessageScript>(true);
            Assert.True(EngineHost.RunUntil(() => message.gameObject.activeSelf, 5));
            Assert.Equal("Unable to submit bet : Insufficient balance", EngineHost.GetField<Text>(message, "_messageText").text);
            // Confirming the rejection message leaves the table for MainMenu.
            EngineHost.GetField<Button>(message, "_okButton").onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5));
        }

        [Fact]
        public void AdvanceDraw_SendsTheChosenSlotsAndPrintsATicketForEach()
        {
            OpenTable();
            // Waits until the countdown text is set before opening the advance-draw screen.
            Assert.True(EngineHost.RunUntil(() => _remainingTime.text != "", 10));
            int printedBefore = Printed().Length;
            _ui.HandleClickEvent("advanceDraw");
            Assert.True(_advance.parentScreen.activeSelf);
            Transform slots = _advance.timeSlotParent;
            // A count of 2 ticks two slots; their times are read from each slot's Text child.
            _advance.inputField.text = "2";
            List<string> chosen = Enumerable.Range(0, 100).Select(slots.GetChild).Where(s => s.Find("CheckMarkBg/Icon").gameObject.activeSelf)
                .Select(s => s.Find("Text").GetComponent<TMP_Text>().text).ToList();
            Assert.Equal(2, chosen.Count);
            _advance.HandleClickEvent("submit");
            Assert.False(_advance.parentScreen.activeSelf);
            _lowMultipliers.GetChild(3).Find("Button").GetComponent<Button>().onClick.Invoke();
            Type(_grid[5], "2");
            // One cell at 2 counted for two slots gives quantity 4.
            Assert.Equal("4", _totalQuantity.text);
            _betting.HandleClickEvent("submitBet");
            Assert.True(EngineHost.RunUntil(() => Printed().Length >= printedBefore + 2, 10));
            // Runs one more second after two prints so that an unexpected third ticket would be
            // counted.
            EngineHost.RunUntil(() => false, 1f);
            string[] tickets = Printed().Skip(printedBefore).ToArray();
            Assert.Equal(2, tickets.Length);
            for (int i = 0; i < 2; i++)
            {
                // Each slot's ticket keeps the bet's multiplier: 2 points of 25 are 50.
                Assert.Contains("00x05  2    50    \n", tickets[i]);
                // Each slot's ticket carries the transaction id with suffix -1 or -2, in the order
                // the slots were chosen.
                Assert.Contains("\n" + _lastTransaction.text + "-" + (i + 1) + "\n", tickets[i]);
                // The game time is a date plus the slot's time, given to the minute with seconds
                // at :00.
                Assert.Matches("Game Time:- \\d{4}-\\d\\d-\\d\\d " + DateTime.Parse(chosen[i]).ToString("HH:mm:00") + "\n", tickets[i]);
            }

            // A slot ticked by hand that expires before the screen closes loses its tick.
            _ui.HandleClickEvent("advanceDraw");
            GameObject lastTick = slots.GetChild(99).Find("CheckMarkBg/Icon").gameObject;
            slots.GetChild(99).GetComponent<Button>().onClick.Invoke();
            Assert.True(lastTick.activeSelf);
            // Moves the screen's server time two days ahead, so every slot has expired by the time
            // back is pressed.
            _advance.GetServerDateTime(DateTime.Now.AddDays(2));
            _advance.HandleClickEvent("back");
            Assert.False(lastTick.activeSelf);
        }

        [Fact]
        public void FrontScreen_ShowsDateRoomAndBalanceOpensScreensAndLogsOut()
        {
            OpenTable();
            TMP_Text date = EngineHost.GetField<TMP_Text>(_ui, "_TodayDateTime");
            Assert.True(EngineHost.RunUntil(() => date.text != "", 5));
            // The front screen shows today's date as dd/MM/yyyy.
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), date.text);
            Assert.Equal("Win100 draw every 15 minutes", EngineHost.GetField<TMP_Text>(_ui, "_footerText").text);
            // The balance text must match UIUtility's formatting of the player's total balance.
            Assert.Equal(UIUtility.MakeString(PlayerDataManager.GetPlayerGameDetails().GetTotalBalance()), EngineHost.GetField<TMP_Text>(_ui, "_userBalanceText").text);
            Assert.True(EngineHost.RunUntil(() => _remainingTime.text != "", 10));
            _ui.HandleClickEvent("result");
            Assert.True(WinResultHistoryUiManager.instance.parentScreen.activeSelf);
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), WinResultHistoryUiManager.instance.dateText.text);
            _ui.HandleClickEvent("player");
            Assert.Equal("drawplayer", PlayerUiManager.instance.userNameText.text);
            _ui.HandleClickEvent("support");
            Assert.True(WinSupportUiManager.instance.parentScreen.activeSelf);
            // With no ticket printed in this test, a reprint shows a message instead of printing.
            _ui.HandleClickEvent("rePrint");
            MessageScript message = _ui.GetComponentInChildren<MessageScript>(true);
            Assert.True(message.gameObject.activeSelf);
            Assert.Equal("Previous print history not available", EngineHost.GetField<Text>(message, "_messageText").text);
            // Logout returns to MainMenu, just as confirming a rejected bet does.
            _ui.HandleClickEvent("logout");
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenu", 5));
        }
    }
}
