using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using CalenderPicker;
using CasinoGames;
using LitJson;
using SocketIOClient;
using TMPro;
using TormeZo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// The Win100 history, ticket and report screens against the server's stand-in, for the
    /// data.json player "histplayer" in the Win100 room (1). Settled tickets are placed once, through
    /// the table socket, and drawn before the first test.
    /// </summary>
    [Collection("server")]
    public class HistoryTests
    {
        private const int Room = 1;
        private static readonly Lazy<Dictionary<string, List<string>>> Seeded = new Lazy<Dictionary<string, List<string>>>(Seed);
        private WinGameManager _game;
        private Text _message;

        private static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(active);
            gameObject.transform.SetParent(parent, false);
            return gameObject;
        }

        private static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Go(name, parent).AddComponent<T>();
        }

        private static TMP_Text Txt(string name, Transform parent)
        {
            return Add<TextMeshProUGUI>(name, parent);
        }

        /// <summary>A template row: its texts and buttons under the given paths.</summary>
        private static GameObject Prefab(string[] texts, string[] buttons)
        {
            GameObject row = Go("Row", null, false);
            row.AddComponent<Image>();
            foreach (string text in texts)
            {
                Txt(text, row.transform);
            }
            foreach (string path in buttons)
            {
                Transform parent = row.transform;
                string[] parts = path.Split('/');
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    parent = parent.Find(parts[i]) ?? Go(parts[i], parent).transform;
                }
                // The row's buttons under Layout start hidden; the screens show the ones a row offers.
                Add<Button>(parts[parts.Length - 1], parent).gameObject.SetActive(parts.Length == 1);
            }
            row.SetActive(true);
            row.transform.SetParent(Go("Prefabs", null, false).transform, false);
            return row;
        }

        /// <summary>Adds a component to an inactive object, sets its fields as the scene does, then activates it.</summary>
        private static T Scene<T>(params (string field, object value)[] fields) where T : Component
        {
            GameObject gameObject = Go(typeof(T).Name, null, false);
            T component = gameObject.AddComponent<T>();
            foreach ((string field, object value) in fields)
            {
                EngineHost.SetField(component, field, value);
            }
            gameObject.SetActive(true);
            return component;
        }

        private static JsonData Post(string route, string json, string token = null)
        {
            using HttpClient client = new HttpClient();
            if (token != null)
            {
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            }
            string text = client.PostAsync(Environment.GetEnvironmentVariable("CASINO_SERVER") + ":3000" + route, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            return JsonMapper.ToObject(text);
        }

        private static PlayerGameDetails LogIn()
        {
            JsonData login = Post("/auth/login", "{\"Item1\":\"histplayer\",\"Item2\":\"secret9\",\"Item3\":\"0\",\"Item4\":\"test\"}");
            PlayerGameDetails details = CasinoGames.JsonUtility.ParseIntoObject<PlayerGameDetails>(login["data"].ToJson());
            details.userToken = login["token"].ToString();
            return details;
        }

        /// <summary>Bets on cells of contest 0: all 100 cells (a sure win) or the given ones.</summary>
        private static object Bets(params int[] cells)
        {
            IEnumerable<int> numbers = cells.Length == 0 ? Enumerable.Range(1, 100) : cells;
            return new Dictionary<string, object> { ["0"] = numbers.Select(n => new Dictionary<string, int> { [n.ToString()] = 1 }).ToList() };
        }

        /// <summary>
        /// Places, as histplayer, 21 winning tickets, two one-cell tickets of the same contest (one
        /// of them at least loses) and an advance ticket, and waits for their draw.
        /// </summary>
        private static Dictionary<string, List<string>> Seed()
        {
            string token = LogIn().userToken;
            SocketIO socket = new SocketIO(new Uri(Environment.GetEnvironmentVariable("CASINO_SERVER") + ":3001"), new SocketIOOptions { Query = new NameValueCollection { ["token"] = token } });
            BlockingCollection<string> replies = new BlockingCollection<string>();
            socket.OnAny((name, context) =>
            {
                if (name == "submitBetRes")
                {
                    replies.Add(context.RawText);
                }
                return System.Threading.Tasks.Task.CompletedTask;
            });
            socket.ConnectAsync().Wait();
            socket.EmitAsync("joinGame", new object[] { new { roomId = Room } }).Wait();
            Dictionary<string, List<string>> seeded = new Dictionary<string, List<string>> { ["win"] = new List<string>(), ["cell"] = new List<string>(), ["advance"] = new List<string>() };
            void Submit(string kind, object bets, object slots = null)
            {
                for (int attempt = 0; attempt < 40; attempt++)
                {
                    string json = CasinoGames.JsonUtility.ParseIntoString(new { roulleteRoomId = Room, bets, advanceBetSlots = slots ?? new object[0], multiplier = "1" });
                    socket.EmitAsync("submitBet", new object[] { System.Text.Json.JsonDocument.Parse(json).RootElement.Clone() }).Wait();
                    JsonData values = JsonMapper.ToObject(replies.Take());
                    JsonData reply = values[values.Count - 1];
                    if (reply["success"].ToString() == "1")
                    {
                        JsonData player = reply["data"]["playerObj"];
                        seeded[kind].Add((slots == null ? player["handId"] : player["advanceBetSlots"][0]["handId"]).ToString());
                        return;
                    }
                    Thread.Sleep(500);
                }
                throw new Exception("No bet placed");
            }
            for (int i = 0; i < 21; i++)
            {
                Submit("win", Bets());
            }
            Submit("cell", Bets(1));
            Submit("cell", Bets(2));
            DateTime slot = DateTime.Now.AddMinutes(30);
            Submit("advance", Bets(5), new[] { new WinBettingHandller.AdvanceBetData(slot) });
            DateTime end = DateTime.Now.AddSeconds(25);
            while (DateTime.Now < end)
            {
                string settled = Post("/game/getGameLossEntries", "{\"roomId\":" + Room + "}", token)["data"].ToJson()
                    + Post("/game/getGameResultUniqueId", "{\"roomId\":" + Room + ",\"start\":\"0\",\"limit\":\"1000\"}", token)["data"].ToJson();
                if (seeded["win"].Concat(seeded["cell"]).All(id => settled.Contains("\"" + id + "\"")))
                {
                    break;
                }
                Thread.Sleep(300);
            }
            socket.DisconnectAsync().Wait();
            return seeded;
        }

        /// <summary>
        /// Logs histplayer in and builds the draw game's parts the screens use: the game and
        /// socket managers in room 1, the printer, the draw game's manager and its message popup.
        /// </summary>
        private void Open()
        {
            Seeded.Value.ToString();
            EngineHost.Reset();
            PlayerDataManager.SetPlayerData(LogIn());
            PlayerDataManager.IS_LOGED_IN = true;
            GameManager manager = Add<GameManager>("GameManager");
            EngineHost.SetField(manager, "_currentScene", Scenes.Win100);
            manager.SetCurrentRoomData(new RoomData { roulleteRoomId = Room, gameType = "Win100" });
            Add<WebServices>("WebServices");
            Add<SocketController>("SocketController").ConnectToTable();
            PrintingManager printing = Add<PrintingManager>("Printing");
            printing.barCodeManager = printing.gameObject.AddComponent<QRCodeEncodeController>();

            // The draw game's managers as the other screens reach them, without their rounds.
            _game = Go("Game", null, false).AddComponent<WinGameManager>();
            WinGameManager.instance = _game;
            EngineHost.SetField(_game, "_drawTimeData", new WinGameManager.DrawTimeData { drawTimeText = Txt("DrawTime", _game.transform) });
            EngineHost.SetField(_game, "lastTransactionText", Txt("Last", _game.transform));
            EngineHost.SetField(_game, "lastPointsText", Txt("Points", _game.transform));
            WinBettingHandller.instance = Go("Betting", null, false).AddComponent<WinBettingHandller>();
            WinGameUiManager ui = Go("Ui", null, false).AddComponent<WinGameUiManager>();
            WinGameUiManager.instance = ui;
            MessageScript message = Add<MessageScript>("Message", ui.transform);
            EngineHost.SetField(message, "_messageText", _message = Add<Text>("Text", message.transform));
            EngineHost.SetField(message, "_okButtonText", Add<Text>("Ok", message.transform));
            EngineHost.SetField(message, "_okButton", Add<Button>("OkButton", message.transform));
            EngineHost.SetField(message, "_singleButtonParent", Go("Single", message.transform));
            EngineHost.SetField(message, "_dualButtonParent", Go("Dual", message.transform));
            EngineHost.SetField(ui, "screens", new List<Screens> { new Screens { screenName = InGameScreens.Message, screenObject = message.gameObject } });
            Assert.True(EngineHost.RunUntil(() => EngineHost.GetField<SocketIO>(SocketController.instance, "_socket")?.Connected == true));
            EngineHost.RunUntil(() => false, 1f);
        }

        /// <summary>Places a ticket for the current draw through the app's socket; the reply stores it as a pending multi bet.</summary>
        private string PlacePending(int cell)
        {
            for (int attempt = 0; attempt < 30; attempt++)
            {
                int count = _game.GetMultiBets().Count;
                BetSubmitData bet = new BetSubmitData(Room, new Dictionary<object, object> { ["0"] = new List<object> { new Dictionary<string, long> { [cell.ToString()] = 3 } } }, null, "1");
                SocketController.instance.SendToSocketServer("submitBet", CasinoGames.JsonUtility.ParseIntoString(bet));
                if (EngineHost.RunUntil(() => _game.GetMultiBets().Count > count, 2))
                {
                    return _game.GetMultiBets().Last().handId;
                }
                EngineHost.RunUntil(() => false, 0.5f);
            }
            throw new Exception("No pending bet placed");
        }

        private static readonly string[] TicketTexts = { "SrNo", "HandId", "TicketTime", "Play", "DrawTime" };
        private static readonly string[] TicketButtons = { "copy", "Layout/Print", "Layout/Cancel", "Layout/Claim" };

        /// <summary>The bet history screen (the draw game's "account" button) with its three tabs.</summary>
        private static WinBetHistoryUiManager History(out Transform container)
        {
            GameObject copied = Go("Copied", null, false);
            Txt("Text", copied.transform);
            container = Go("Container").transform;
            GameObject more = Prefab(new string[0], new string[0]);
            more.AddComponent<Button>();
            WinBetHistoryUiManager history = Scene<WinBetHistoryUiManager>(
                ("_loadingScreen", Go("Loading")), ("_elementPrefab", Prefab(TicketTexts, TicketButtons)),
                ("_loadMorePrefab", more), ("screenObj", Go("Screen")),
                ("_reportPrefab", Prefab(new[] { "SrNo", "Sale", "Win", "Net" }, new[] { "Print" })), ("_title2Object", Go("Title2")),
                ("_container", container), ("_otherBetsButton", Add<Button>("Other")), ("_advanceBetButton", Add<Button>("Advance")),
                ("_reportButton", Add<Button>("Report")), ("ticketIdTextObj", copied));
            return history;
        }

        private static bool Shown(GameObject row, string path)
        {
            return row.transform.Find(path).gameObject.activeSelf;
        }

        [Fact]
        public void BetHistoryListsPendingTicketsThenPagedTicketsAndLossesCopiesAndReprints()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            string pending = PlacePending(7);

            WinGameUiManager.instance.HandleClickEvent("account");
            Func<GameObject, bool> isTicket = r => r.transform.Find("HandId") != null;
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count(r => isTicket(r) && Shown(r, "Layout/Claim")) == 20 && Rows(container).Any(r => isTicket(r) && Seeded.Value["cell"].Contains(Text(r, "HandId")) && !Shown(r, "Layout/Claim"))));
            EngineHost.RunFrames(3);
            List<GameObject> rows = Rows(container);
            Assert.Equal(pending, Text(rows[0], "HandId"));
            Assert.True(Shown(rows[0], "Layout/Cancel") && !Shown(rows[0], "Layout/Claim"));
            // The winning tickets follow the pending ones, numbered on, then "load more", then the losses.
            Assert.True(Shown(rows[1], "Layout/Claim") && !Shown(rows[1], "Layout/Cancel"));
            Assert.Equal("2", Text(rows[1], "SrNo"));
            int loadMore = rows.FindIndex(r => !isTicket(r));
            Assert.Equal(21, loadMore);
            Assert.All(rows.Skip(loadMore + 1), r => Assert.True(!Shown(r, "Layout/Claim") && Shown(r, "Layout/Print")));

            rows[loadMore].GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => isTicket(r) && Text(r, "SrNo") == "21")));

            // Copy puts the row's id on the clipboard; Print reprints the ticket.
            Click(rows[1], "copy");
            Assert.Equal(Text(rows[1], "HandId"), GUIUtility.systemCopyBuffer);
            int printed = Printed().Length;
            Click(rows[1], "Layout/Print");
            Assert.True(EngineHost.RunUntil(() => Printed().Skip(printed).Any(t => t.StartsWith("Reprint") && t.Contains(Text(rows[1], "HandId")))));
        }

        [Fact]
        public void BetHistoryAdvanceTabListsAdvanceTicketsAndReportTabPrintsNetSales()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            history.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count > 20));
            history.SwitchBetweenScreen(true);
            string advance = Seeded.Value["advance"][0];
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "HandId") == advance)));
            GameObject row = Rows(container).First(r => Text(r, "HandId") == advance);
            Assert.Equal("1", Text(row, "Play"));
            Assert.True(Shown(row, "Layout/Print") && !Shown(row, "Layout/Claim") && !Shown(row, "Layout/Cancel"));

            history.SwitchToReport();
            JsonData report = Post("/game/getNetSellDetails", "{\"roomId\":" + Room + "}", PlayerDataManager.GetPlayerGameDetails().userToken)["data"];
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count == 1 && Rows(container)[0].transform.Find("Sale") != null));
            row = Rows(container)[0];
            Assert.Equal(report["playBetAmount"].ToString(), Text(row, "Sale"));
            Assert.Equal(report["winAmount"].ToString(), Text(row, "Win"));
            Assert.Equal((double.Parse(report["playBetAmount"].ToString()) - double.Parse(report["winAmount"].ToString())).ToString(), Text(row, "Net"));
            int printed = Printed().Length;
            Click(row, "Print");
            Assert.Equal(printed + 1, Printed().Length);
            Assert.Contains("Sales Points " + report["playBetAmount"], Printed().Last());
        }

        [Fact]
        public void CancelFromHistoryOrByTypedIdRefundsThePendingTicket()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            WinCancelLastBetUiManager cancel = Scene<WinCancelLastBetUiManager>(("inputField", Add<TMP_InputField>("Id")), ("parentScreen", Go("Screen")));
            string first = PlacePending(8);
            double balance = Balance();
            history.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count > 0 && Text(Rows(container)[0], "HandId") == first));
            GameObject row = Rows(container)[0];
            Click(row, "Layout/Cancel");
            Assert.True(EngineHost.RunUntil(() => row == null));
            Assert.Equal(balance + 3, Balance());

            WinGameUiManager.instance.HandleClickEvent("cancel");
            cancel.Submit();
            Assert.Equal("Please enter ticket id", _message.text);
            string second = PlacePending(9);
            balance = Balance();
            cancel.inputField.text = second;
            cancel.Submit();
            Assert.True(EngineHost.RunUntil(() => cancel.inputField.text == ""));
            Assert.Equal(balance + 3, Balance());
        }

        [Fact]
        public void ClaimFromHistoryOrByCodeShowsTheTicketAndPaysTheWin()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            string won = Seeded.Value["win"][20];
            double balance = Balance();
            history.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "HandId") == won)));
            GameObject row = Rows(container).First(r => Text(r, "HandId") == won);
            Assert.True(Shown(row, "Layout/Claim"));
            Click(row, "Layout/Claim");
            Assert.True(EngineHost.RunUntil(() => row == null));
            Assert.Equal("Ticket claimed, 100 points added", _message.text);
            Assert.Equal(balance + 100, Balance());
            history.ToggleScreen(false);

            Transform popup = Go("Popup").transform;
            TicketClaimUiManager.ChildData child = new TicketClaimUiManager.ChildData
            {
                uiObject = popup.gameObject, laodingScreen = Go("Loading", popup), noDataFoundScreen = Go("NoData", popup), betContainer = Go("Bets", popup).transform,
                betPrefab = Prefab(new[] { "BetPos", "BetAmount" }, new string[0]), totalBetText = Txt("Total", popup), ticketIdText = Txt("Id", popup),
                userNameText = Txt("User", popup), winningText = Txt("Win", popup), dateTimeText = Txt("Date", popup), errorMessageText = Txt("Error", popup), winNumberText = Txt("Number", popup)
            };
            TicketClaimUiManager claim = Scene<TicketClaimUiManager>(("_childData", child), ("ticketIdField", Add<InputField>("Code")), ("inputFieldScreen", Go("Entry")));
            EngineHost.RunFrames(1);
            string code = Seeded.Value["win"][19];
            balance = Balance();
            claim.ShowScanUI();
            EngineHost.GetField<InputField>(claim, "ticketIdField").text = code;
            claim.OnClickOnClaim();
            Assert.True(EngineHost.RunUntil(() => child.winningText.text != ""));
            Assert.Equal("Ticket Id : " + code, child.ticketIdText.text);
            Assert.Equal("winning Amount : 100", child.winningText.text);
            Assert.Equal("100", child.totalBetText.text);
            Assert.Equal(100, child.betContainer.childCount);
            Assert.StartsWith("WIN NO. : 00", child.winNumberText.text);
            Assert.Equal(balance + 100, Balance());

            // A second claim of the same ticket, a lost ticket and an unknown code show the server's message.
            claim.OnClickOnClose();
            foreach ((string id, string message) in new[] { (code, "Ticket already claimed"), (Seeded.Value["cell"][0], "Better luck next time, no win on this ticket"), ("nothing", "Ticket not found") })
            {
                EngineHost.GetField<InputField>(claim, "ticketIdField").text = id;
                claim.OnClickOnClaim();
                Assert.True(EngineHost.RunUntil(() => child.noDataFoundScreen.activeSelf && child.errorMessageText.text != ""));
                Assert.Equal(message, child.errorMessageText.text);
                claim.OnClickOnClose();
                child.errorMessageText.text = "";
            }
        }

        [Fact]
        public void TicketHistoryPagesTicketsAfterPendingOnesCancelsAndReprints()
        {
            Open();
            Add<InGameManager>("InGame");
            string pending = PlacePending(11);
            Transform container = Go("Container").transform;
            GameObject more = Prefab(new string[0], new string[0]);
            more.AddComponent<Button>();
            GameObject screen = Go("TicketHistory", null, false);
            TicketHistoryUiManager tickets = screen.AddComponent<TicketHistoryUiManager>();
            foreach ((string field, object value) in new (string, object)[] { ("container", container), ("prefabElement", Prefab(new[] { "SrNo", "TotalBet", "WinAmt", "DateTime" }, new[] { "Button", "Cancel" })),
                ("loadingScreen", Go("Loading")), ("loadMoreObject", more), ("messageText", Txt("Message", screen.transform)) })
            {
                EngineHost.SetField(tickets, field, value);
            }
            screen.SetActive(true);
            int multiBets = _game.GetMultiBets().Count;
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count == multiBets + 21));
            List<GameObject> rows = Rows(container);
            Assert.Equal("3", Text(rows[multiBets - 1], "TotalBet"));
            Assert.True(Shown(rows[multiBets - 1], "Cancel") && !Shown(rows[multiBets - 1], "Button"));
            Assert.Equal((multiBets + 1).ToString(), Text(rows[multiBets], "SrNo"));
            Assert.Equal("100", Text(rows[multiBets], "WinAmt"));

            int printed = Printed().Length;
            Click(rows[multiBets], "Button");
            Assert.True(EngineHost.RunUntil(() => Printed().Skip(printed).Any(t => t.StartsWith("Reprint") && t.Contains(Seeded.Value["win"].Last()))));

            double balance = Balance();
            Click(rows[multiBets - 1], "Cancel");
            EngineHost.RunFrames(1);
            Assert.True(rows[multiBets - 1] == null);
            Assert.True(EngineHost.RunUntil(() => Balance() == balance + 3, 3));

            rows[multiBets + 20].GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "SrNo") == (multiBets + 20).ToString())));
        }

        [Fact]
        public void ResultsShowTheSelectedContestColumn()
        {
            EngineHost.Reset();
            WinBettingHandller.instance = Go("Betting", null, false).AddComponent<WinBettingHandller>();
            TMP_Text[] texts = Enumerable.Range(0, 10).Select(i => Txt("Result" + i, null)).ToArray();
            WinGameHistoryUiManager results = Scene<WinGameHistoryUiManager>(("historyText", texts));
            EngineHost.RunFrames(1);
            results.SetResultHistory(Enumerable.Range(0, 100).Select(c => (c * 100 + c % 7).ToString("0000")).ToList());
            Assert.Equal("0000,0101,0202,0303,0404,0505,0606,0700,0801,0902", string.Join(",", texts.Select(t => t.text)));
            WinBettingHandller.instance.OnContestColumnSelected(3, new List<int> { 3 });
            Assert.Equal("3002", texts[0].text);
            Assert.Equal("3904", texts[9].text);
        }

        private static GameObject Cell(string name, Transform parent)
        {
            Button button = Add<Button>(name, parent);
            Add<Text>("Text", button.transform);
            return button.gameObject;
        }

        /// <summary>The date picker's prefab: 42 day cells from Monday, 12 months, a year list.</summary>
        private static GameObject CalenderPrefab()
        {
            GameObject root = Go("Calender", Go("Prefabs", null, false).transform);
            Transform t = root.transform;
            Transform dates = Go("Dates", t).transform;
            Transform months = Go("Months", t).transform;
            for (int i = 0; i < 42; i++)
            {
                Cell("Date", dates);
            }
            for (int i = 0; i < 12; i++)
            {
                Cell("Month", months);
            }
            root.AddComponent<Calender>()._childData = new Calender.ChildData
            {
                yearText = Add<Text>("Year", t), monthText = Add<Text>("Month", t), dateScreen = Go("DateScreen", t), monthScreen = Go("MonthScreen", t),
                yearScreen = Go("YearScreen", t), yearPrefab = Cell("YearPrefab", Go("Prefab", t, false).transform), yearContainer = Go("Years", t).transform,
                allDateParent = dates, allMonthsParent = months, yearScrollRect = Add<ScrollRect>("Scroll", t), disableDateColor = Color.gray, normalDateColor = Color.black
            };
            return root;
        }

        /// <summary>Clicks the shown, enabled day cell of the open picker.</summary>
        private static void PickDay(Calender calender, int day)
        {
            Transform dates = calender._childData.allDateParent;
            Enumerable.Range(0, dates.childCount).Select(i => dates.GetChild(i)).First(c => c.Find("Text").gameObject.activeSelf && c.Find("Text").GetComponent<Text>().text == day.ToString())
                .GetComponent<Button>().onClick.Invoke();
        }

        private static string Days(Calender calender)
        {
            Transform dates = calender._childData.allDateParent;
            return string.Join(" ", Enumerable.Range(0, dates.childCount).Select(i => dates.GetChild(i).Find("Text")).Select(t => !t.gameObject.activeSelf ? "." : t.GetComponent<Text>().text + (t.GetComponent<Text>().color == Color.gray ? "x" : "")));
        }

        [Fact]
        public void DatePickerBrowsesMonthsAndYearsPicksADayAndCancels()
        {
            EngineHost.Reset();
            GameObject prefab = CalenderPrefab();
            List<(DateTime, bool)> picked = new List<(DateTime, bool)>();
            Calender calender = CalenderSpawner.SpawnCalender(prefab, Go("Screen").transform);
            calender.ShowDatePicker(new DateTime(2024, 3, 20, 15, 30, 0), (date, ok) => picked.Add((date, ok)));
            // March 2024 starts on a Friday; days after the 20th are greyed.
            Assert.Equal("Mar 2024", calender._childData.monthText.text + " " + calender._childData.yearText.text);
            Assert.StartsWith(". . . . 1 2 3", Days(calender));
            Assert.Contains("20 21x", Days(calender));
            calender.SwitchMonth(true);
            Assert.Equal("Mar", calender._childData.monthText.text);
            calender.SwitchMonth(false);
            Assert.Equal("Feb", calender._childData.monthText.text);
            Assert.EndsWith("28 29 . . . . . . . . . .", Days(calender));

            calender.ShowYearList();
            Assert.True(calender._childData.yearScreen.activeSelf && !calender._childData.dateScreen.activeSelf);
            Transform years = calender._childData.yearContainer;
            Assert.Equal(101, years.childCount);
            Enumerable.Range(0, years.childCount).Select(i => years.GetChild(i)).First(y => y.Find("Text").GetComponent<Text>().text == "2023").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Feb 2023", calender._childData.monthText.text + " " + calender._childData.yearText.text);
            Assert.EndsWith("27 28 . . . . . . . . . . . .", Days(calender));
            calender.ShowMonthList();
            calender._childData.allMonthsParent.GetChild(11).GetComponent<Button>().onClick.Invoke();
            Assert.True(calender._childData.dateScreen.activeSelf);
            PickDay(calender, 25);
            EngineHost.RunFrames(1);
            Assert.Equal((new DateTime(2023, 12, 25), true), picked.Single());
            Assert.True(calender == null);

            calender = CalenderSpawner.SpawnCalender(prefab, null);
            calender.ShowDatePicker(new DateTime(2024, 3, 20), (date, ok) => picked.Add((date, ok)));
            calender.ShowMonthList();
            calender.OnClickOnCancel();
            Assert.True(calender._childData.dateScreen.activeSelf && picked.Count == 1);
            calender.OnClickOnCancel();
            EngineHost.RunFrames(1);
            Assert.False(picked[1].Item2);
            Assert.True(calender == null);
        }

        [Fact]
        public void NetSalesReportForADateRangePrintsWithTheServerTime()
        {
            Open();
            Transform container = Go("Container").transform;
            WinReportHistoryUiManager report = Scene<WinReportHistoryUiManager>(("_loadingScreen", Go("Loading")), ("screenObj", Go("Screen")),
                ("_reportPrefab", Prefab(new[] { "SrNo", "Sale", "Win", "Net" }, new[] { "Print" })), ("parentScreen", Go("Parent")), ("_container", container));
            report.calenderPrefab = CalenderPrefab();
            report.fromDateText = Txt("From", null);
            report.toDateText = Txt("To", null);
            _game.localBetAmount = 7;
            WinGameUiManager.instance.HandleClickEvent("report");
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            JsonData sums = Post("/game/getNetSellDetails", "{\"roomId\":" + Room + ",\"fromDate\":\"" + today + "\",\"toDate\":\"" + today + "\"}", PlayerDataManager.GetPlayerGameDetails().userToken)["data"];
            double play = double.Parse(sums["playBetAmount"].ToString()), win = double.Parse(sums["winAmount"].ToString());
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count == 1));
            Assert.Equal((play + 7).ToString(), Text(Rows(container)[0], "Sale"));
            Assert.Equal((play - win).ToString("00.00"), Text(Rows(container)[0], "Net"));

            // Today as the end date is taken; a start after the end is refused.
            report.HandleClickEvent("toDate");
            PickDay(UnityEngine.Object.FindObjectOfType<Calender>(), DateTime.Today.Day);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count == 1 && Rows(container)[0].activeSelf, 5));
            Assert.Equal("", _message.text);
            int printed = Printed().Length;
            Click(Rows(container)[0], "Print");
            Assert.True(EngineHost.RunUntil(() => Printed().Length > printed));
            Assert.Matches("Time: " + DateTime.Today.ToString("yyyy-MM-dd") + @" \d\d:\d\d:\d\d", Printed().Last());
            Assert.Contains("To Date: " + DateTime.Today.ToString("dd-MMM-yyyy"), Printed().Last());

            DateTime yesterday = DateTime.Today.AddDays(-1);
            report.HandleClickEvent("toDate");
            Calender calender = UnityEngine.Object.FindObjectOfType<Calender>();
            if (yesterday.Month != DateTime.Today.Month)
            {
                calender.SwitchMonth(false);
            }
            PickDay(calender, yesterday.Day);
            Assert.Equal("From date should be less than toDate", _message.text);
        }

        [Fact]
        public void AccountShowsPointSummaryAndNetToPayAndPrintsEach()
        {
            Open();
            Transform summary = Go("Summary").transform, netToPay = Go("NetToPay").transform;
            foreach (string name in new[] { "Name", "UserName", "SalePoint", "WinningPoints", "NetPoints" })
            {
                Txt(name, summary);
                Txt(name, netToPay);
            }
            Txt("Commision", netToPay);
            AccountUiManager account = Scene<AccountUiManager>(("calenderPrefab", CalenderPrefab()), ("fromDateText", Txt("From", null)), ("toDateText", Txt("To", null)),
                ("pointSummaryTextParent", summary), ("netToPayTextParent", netToPay), ("pointSummaryScreen", Go("SummaryScreen")), ("netToPayScreen", Go("NetScreen")),
                ("loadingScreen", Go("Loading")), ("parentScreen", Go("Parent")));
            account.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => summary.Find("Name").GetComponent<TMP_Text>().text == "histplayer"));
            account.HandleClickEvent("toDate");
            PickDay(UnityEngine.Object.FindObjectOfType<Calender>(), DateTime.Today.Day);
            EngineHost.RunUntil(() => false, 1f);
            Assert.Equal("", _message.text);
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            JsonData sums = Post("/game/resultHistorySum", "{\"fromDate\":\"" + today + "\",\"toDate\":\"" + today + "\"}", PlayerDataManager.GetPlayerGameDetails().userToken)["data"];
            Assert.Equal(UIUtility.MakeString(double.Parse(sums["playBetAmount"].ToString())), summary.Find("SalePoint").GetComponent<TMP_Text>().text);
            Assert.Equal(UIUtility.MakeString(double.Parse(sums["commission"].ToString())), netToPay.Find("Commision").GetComponent<TMP_Text>().text);
            Assert.Equal(UIUtility.MakeString(double.Parse(sums["netAmount"].ToString())), netToPay.Find("NetPoints").GetComponent<TMP_Text>().text);

            account.HandleClickEvent("pointSummaryPrint");
            Assert.StartsWith("Name : histplayer\nSellsPoints : " + sums["playBetAmount"] + "\nWinningPoints : " + sums["winAmount"] + "\nNetPoints : " + sums["netAmount"], Printed().Last());
            account.HandleClickEvent("netToPay");
            Assert.True(account.netToPayScreen.activeSelf && !account.pointSummaryScreen.activeSelf);
            account.HandleClickEvent("netToPayPrint");
            Assert.Contains("Commission : " + sums["commission"], Printed().Last());
        }

        private static double Balance()
        {
            return double.Parse(Post("/auth/getUserDetails", "{}", PlayerDataManager.GetPlayerGameDetails().userToken)["data"]["totalWallet"].ToString());
        }

        private static string[] Printed()
        {
            string folder = Path.Combine(EngineHost.RunDirectory, "printer");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(File.GetLastWriteTimeUtc).Select(File.ReadAllText).ToArray() : new string[0];
        }

        private static string Text(GameObject row, string path)
        {
            Transform child = row.transform.Find(path);
            return child == null ? null : child.GetComponent<TMP_Text>().text;
        }

        private static void Click(GameObject row, string path)
        {
            row.transform.Find(path).GetComponent<Button>().onClick.Invoke();
        }

        private static List<GameObject> Rows(Transform container)
        {
            return Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).gameObject).Where(g => g != null).ToList();
        }
    }
}
