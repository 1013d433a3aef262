/*
 * Drives the Win100 bet history, cancel, claim, ticket history, date picker, net sales report and
 * account screens against a live server reached through the CASINO_SERVER environment variable. A
 * lazily built seed runs at most once per test process. It places settled tickets through its own
 * socket connection and waits for their draw. Each server-backed test calls Open, which resets the
 * engine and rebuilds the game, socket, printer and message objects that the screens reach through
 * their static instances. Screens are built from synthetic prefabs whose child names match the
 * paths the assertions read, and the tests poll with EngineHost.RunUntil or Agree because replies
 * and settlements arrive asynchronously.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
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
using static Games.Tests.Win100Tests;
using Obj = UnityEngine.Object;

namespace Games.Tests
{
    /// <summary>
    /// The Win100 history, ticket and report screens against the server's stand-in, as the data.json
    /// player "histplayer" in room 1. Settled tickets are placed once through the table socket.
    /// </summary>
    [Collection("server")]
    public class HistoryTests
    {
        /// <summary>
        /// This room id is shared by the seeding socket, the app's room data and the posted JSON
        /// bodies; the literal "roomId":1 strings below must change along with it.
        /// </summary>
        private const int Room = 1;
        /// <summary>
        /// Maps each kind (x5, win, cell, advance) to the hand ids the server returned, in the
        /// order they were submitted. Because the Lazy uses the default thread-safety mode, an
        /// exception thrown by Seed is cached and rethrown on every later access.
        /// </summary>
        private static readonly Lazy<Dictionary<string, List<string>>> Seeded = new Lazy<Dictionary<string, List<string>>>(Seed);
        /// <summary>
        /// The draw game's manager built by Open; tests read its pending multi bets and
        /// localBetAmount from it.
        /// </summary>
        private WinGameManager _game;
        /// <summary>
        /// The message popup's text, captured in Open, which tests compare against validation and
        /// server messages.
        /// </summary>
        private Text _message;

        /// <summary>
        /// Returns null when the child is missing, because the null-conditional cuts off the whole
        /// chain; filters such as Text(r, "HandId") therefore skip the load-more row without
        /// throwing.
        /// </summary>
        private static string Text(GameObject row, string path) => row.transform.Find(path)?.GetComponent<TMP_Text>().text;

        /// <summary>
        /// Reads the button's own activeSelf flag, so it reports the flag even while the row or its
        /// Layout parent is inactive; a missing path throws.
        /// </summary>
        private static bool Shown(GameObject row, string path) => row.transform.Find(path).gameObject.activeSelf;

        /// <summary>
        /// Invokes the listeners directly, so the click works whatever the button's interactability
        /// or raycast state.
        /// </summary>
        private static void Click(GameObject row, string path) => row.transform.Find(path).GetComponent<Button>().onClick.Invoke();

        /// <summary>
        /// Takes a snapshot of the children in sibling order; the Where drops children that Unity's
        /// overloaded equality reports as destroyed.
        /// </summary>
        private static List<GameObject> Rows(Transform container) => Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).gameObject).Where(g => g != null).ToList();

        /// <summary>A row template: texts, and buttons (those under Layout start hidden, as in the scene).</summary>
        private static GameObject Prefab(string[] texts, params string[] buttons)
        {
            // The template sits under an inactive Prefabs parent, so the template itself never
            // runs or shows.
            GameObject row = Go("Row", Go("Prefabs", null, false).transform);
            row.AddComponent<Image>();
            foreach (string text in texts)
            {
                // Each text child is named after its string, which is the name the tests later
                // pass to Text().
                Txt(text, row.transform);
            }
            foreach (string path in buttons)
            {
                // Any path with a slash goes under one shared Layout child, created on first need
                // and reused after that; "Layout/Print" and "Layout/Cancel" both land under the
                // same object. Only the part after the last slash names the button.
                Transform parent = path.Contains('/') ? row.transform.Find("Layout") ?? Go("Layout", row.transform).transform : row.transform;
                // Buttons placed directly on the row start active and those under Layout start
                // inactive, so the screen must switch on Print, Cancel or Claim before Shown()
                // sees it.
                Add<Button>(path.Split('/').Last(), parent).gameObject.SetActive(!path.Contains('/'));
            }
            return row;
        }

        private static GameObject LoadMore()
        {
            // The load-more row has no texts, only its own Button; having no HandId child is how
            // isTicket tells it apart from ticket rows.
            GameObject more = Prefab(new string[0]);
            more.AddComponent<Button>();
            return more;
        }

        /// <summary>Adds a component to an inactive object, sets its fields as the scene does, then activates it.</summary>
        private static T Scene<T>(params (string field, object value)[] fields) where T : Component
        {
            // Because the object starts inactive, Unity defers Awake until activation, so the
            // component's start-up code runs only after the fields below are set.
            GameObject gameObject = Go(typeof(T).Name, null, false);
            T component = gameObject.AddComponent<T>();
            foreach ((string field, object value) in fields)
            {
                EngineHost.SetField(component, field, value);
            }
            // Activation comes last so that start-up code sees every injected field.
            gameObject.SetActive(true);
            return component;
        }

        /// <summary>The app's balance, once refreshed to the server's.</summary>
        private static bool Refreshed(double balance) => EngineHost.RunUntil(() => PlayerDataManager.GetPlayerGameDetails().totalWallet == balance && Balance() == balance);

        /// <summary>
        /// Asks the server directly for the wallet, independent of the app's cached copy, so
        /// Refreshed can compare the two.
        /// </summary>
        private static double Balance() => double.Parse(Post("/auth/getUserDetails", "{}")["data"]["totalWallet"].ToString());

        /// <summary>
        /// The seed and each test that calls Open log in as the same account, so its tickets and
        /// wallet are shared; this is why figures are checked against live server sums.
        /// </summary>
        private static PlayerGameDetails LogIn() => Win100Tests.LogIn("histplayer", "secret9");

        /// <summary>
        /// Places a x5 ticket of 5 on each of the 100 cells of contest 0, 21 tickets of 1 on all of them
        /// (sure wins), two on one cell each of it (one at least loses) and an advance ticket, and waits for their draw.
        /// </summary>
        private static Dictionary<string, List<string>> Seed()
        {
            // The seed logs in on its own for a token, separate from the app session that each
            // test builds.
            string token = LogIn().userToken;
            // A raw Socket.IO client on port 3001 of the CASINO_SERVER host, authenticated by the
            // token in its query string. It does not depend on the app's SocketController.
            SocketIO socket = new SocketIO(new Uri(Environment.GetEnvironmentVariable("CASINO_SERVER") + ":3001"), new SocketIOOptions { Query = new NameValueCollection { ["token"] = token } });
            BlockingCollection<string> replies = new BlockingCollection<string>();
            // Only submitBetRes events are queued, and Submit takes one reply per emit, so replies
            // pair with emits in order.
            socket.OnAny((name, context) =>
            {
                if (name == "submitBetRes")
                {
                    // The raw text is kept whole; Submit parses it as an array and reads its last
                    // element.
                    replies.Add(context.RawText);
                }
                return System.Threading.Tasks.Task.CompletedTask;
            });
            socket.ConnectAsync().Wait();
            // The room is joined, and the emit awaited, before any bet is submitted.
            socket.EmitAsync("joinGame", new object[] { new { roomId = Room } }).Wait();
            // One list per kind is created up front, so Submit appends without checks.
            Dictionary<string, List<string>> seeded = new Dictionary<string, List<string>> { ["x5"] = new List<string>(), ["win"] = new List<string>(), ["cell"] = new List<string>(), ["advance"] = new List<string>() };
            // Sends one ticket on contest "0" and retries up to 40 times with 500 ms pauses, about
            // 20 seconds of sleeping in total, then throws.
            void Submit(string kind, IEnumerable<int> cells, object slots = null, int multiplier = 1)
            {
                // For example, cells 1..100 with multiplier 5 give {"0": [{"1":5}, {"2":5}, ...,
                // {"100":5}]}, one single-key object per cell.
                object bets = new Dictionary<string, object> { ["0"] = cells.Select(n => new Dictionary<string, int> { [n.ToString()] = multiplier }) };
                // The multiplier is both every cell's stake and, as a string, the ticket
                // multiplier; advanceBetSlots defaults to an empty array for an ordinary ticket.
                string json = CasinoGames.JsonUtility.ParseIntoString(new { roulleteRoomId = Room, bets, advanceBetSlots = slots ?? new object[0], multiplier = multiplier.ToString() });
                for (int attempt = 0; attempt < 40; attempt++)
                {
                    // Sent as a JsonElement rather than a string so the payload goes out as a JSON
                    // object; Clone detaches the element from its parse document.
                    socket.EmitAsync("submitBet", new object[] { System.Text.Json.JsonDocument.Parse(json).RootElement.Clone() }).Wait();
                    JsonData values = JsonMapper.ToObject(replies.Take());
                    // The reply carries an array of values; the last one holds success and data.
                    JsonData reply = values[values.Count - 1];
                    // success is compared as the string "1"; any other rendering counts as failure
                    // and leads to a retry.
                    if (reply["success"].ToString() == "1")
                    {
                        JsonData player = reply["data"]["playerObj"];
                        // An ordinary ticket's id is playerObj.handId; an advance ticket's id is
                        // the handId of its first advance slot.
                        seeded[kind].Add((slots == null ? player["handId"] : player["advanceBetSlots"][0]["handId"]).ToString());
                        return;
                    }
                    // The failed reply is already consumed, so the next Take waits for the next
                    // emit's reply.
                    Thread.Sleep(500);
                }
                throw new Exception("No bet placed");
            }
            // One x5 ticket with 5 on each of 100 cells is a total of 500, which the ticket
            // history test later finds by its TotalBet.
            Submit("x5", Enumerable.Range(1, 100), multiplier: 5);
            // 21 tickets: the history's first page shows 20, so one spills onto the next page, as
            // the paging asserts expect. Claims take indexes 20 and 19, never the same ticket.
            for (int i = 0; i < 21; i++)
            {
                Submit("win", Enumerable.Range(1, 100));
            }
            // The hand ids of these two tickets are what the history tests look for among loss
            // rows.
            Submit("cell", new[] { 1 });
            Submit("cell", new[] { 2 });
            // The advance slot is 30 minutes ahead, so the ticket is still undrawn when the
            // advance tab lists it.
            Submit("advance", new[] { 5 }, new[] { new WinBettingHandller.AdvanceBetData(DateTime.Now.AddMinutes(30)) });
            // Polls every 300 ms for up to 25 seconds; on timeout the loop just ends, and the
            // tests' own waits decide.
            for (DateTime end = DateTime.Now.AddSeconds(25); DateTime.Now < end; Thread.Sleep(300))
            {
                // Both lists are serialized and concatenated so one substring search covers them.
                // Each id is searched inside quotes, so id 12 does not match inside "123".
                string settled = Post("/game/getGameLossEntries", "{\"roomId\":1}", token)["data"].ToJson() + Post("/game/getGameResultUniqueId", "{\"roomId\":1,\"start\":\"0\",\"limit\":\"1000\"}", token)["data"].ToJson();
                // Only win and cell tickets are awaited; the x5 and advance tickets are not
                // checked here.
                if (seeded["win"].Concat(seeded["cell"]).All(id => settled.Contains("\"" + id + "\"")))
                {
                    break;
                }
            }
            socket.DisconnectAsync().Wait();
            return seeded;
        }

        /// <summary>
        /// Logs in and builds what the screens reach in the draw game's scene: the game and socket
        /// managers in room 1, the printer, the draw game's managers (without their rounds) and its message popup.
        /// </summary>
        private void Open()
        {
            // Forces the seed to finish before Reset and the app login below; ToString only
            // discards the value.
            Seeded.Value.ToString();
            // Clears the engine's global scene and clock from the previous test before any object
            // is built.
            EngineHost.Reset();
            PlayerDataManager.SetPlayerData(LogIn());
            PlayerDataManager.IS_LOGED_IN = true;
            GameManager manager = Add<GameManager>("GameManager");
            // The current scene is injected rather than loaded, so managers that check it see the
            // draw game.
            EngineHost.SetField(manager, "_currentScene", Scenes.Win100);
            // Room data ties the app's requests to the room the seed bet in.
            manager.SetCurrentRoomData(new RoomData { roulleteRoomId = Room, gameType = "Win100" });
            Add<WebServices>("WebServices");
            // Starts the app's socket; the end of Open waits for it to connect.
            Add<SocketController>("SocketController").ConnectToTable();
            // The printer's barCodeManager is a QR encoder added to the printer's own game object.
            Add<PrintingManager>("Printing").barCodeManager = PrintingManager.instance.gameObject.AddComponent<QRCodeEncodeController>();
            // The game, betting and UI managers sit on inactive objects, so their start-up code
            // does not run; their static instances are assigned by hand instead.
            WinGameManager.instance = _game = Go("Game", null, false).AddComponent<WinGameManager>();
            EngineHost.SetField(_game, "_drawTimeData", new WinGameManager.DrawTimeData { drawTimeText = Txt("DrawTime") });
            EngineHost.SetField(_game, "lastTransactionText", Txt("Last"));
            EngineHost.SetField(_game, "lastPointsText", Txt("Points"));
            WinBettingHandller.instance = Go("Betting", null, false).AddComponent<WinBettingHandller>();
            WinGameUiManager.instance = Go("Ui", null, false).AddComponent<WinGameUiManager>();
            MessageScript message = Add<MessageScript>("Message");
            // _message is captured from the popup's message text as the fields are injected.
            foreach ((string field, object value) in new (string, object)[] { ("_messageText", _message = Add<Text>("Text")), ("_okButtonText", Add<Text>("Ok")), ("_okButton", Add<Button>("OkButton")),
                ("_singleButtonParent", Go("Single")), ("_dualButtonParent", Go("Dual")) })
            {
                EngineHost.SetField(message, field, value);
            }
            // The UI manager knows only the message screen.
            EngineHost.SetField(WinGameUiManager.instance, "screens", new List<Screens> { new Screens { screenName = InGameScreens.Message, screenObject = message.gameObject } });
            // PlacePending and the screens send through this socket, so the test cannot start
            // until it is connected.
            Assert.True(EngineHost.RunUntil(() => EngineHost.GetField<SocketIO>(SocketController.instance, "_socket")?.Connected == true));
            // The condition never holds, so this simply runs the engine for one more second to let
            // start-up traffic settle.
            EngineHost.RunUntil(() => false, 1f);
        }

        /// <summary>Fetches until the screen agrees with the server's figures, which tickets of other tests may change as they settle.</summary>
        private static void Agree(Action fetch, Func<bool> matches)
        {
            // Makes up to three fetches, each waited on for up to 3 seconds; a screen that is
            // stale twice but right on the third fetch passes.
            for (int i = 0; i < 3; i++)
            {
                fetch();
                if (EngineHost.RunUntil(matches, 3))
                {
                    return;
                }
            }
            // matches is evaluated one last time, so a failure reports the state after the final
            // fetch.
            Assert.True(matches());
        }

        /// <summary>Places a ticket of 3 on one cell for the current draw through the app's socket; the reply keeps it as a pending multi bet.</summary>
        private string PlacePending(int cell)
        {
            for (int attempt = 0; attempt < 30; attempt++)
            {
                // The count is read before sending, so any growth of the pending list counts as
                // acceptance.
                int count = _game.GetMultiBets().Count;
                // Stake 3 on one cell of contest "0", with no advance slots and multiplier "1";
                // the tests later expect refunds of exactly 3.
                BetSubmitData bet = new BetSubmitData(Room, new Dictionary<object, object> { ["0"] = new List<object> { new Dictionary<string, long> { [cell.ToString()] = 3 } } }, null, "1");
                SocketController.instance.SendToSocketServer("submitBet", CasinoGames.JsonUtility.ParseIntoString(bet));
                if (EngineHost.RunUntil(() => _game.GetMultiBets().Count > count, 2))
                {
                    // The newest pending bet is taken as the one just placed.
                    return _game.GetMultiBets().Last().handId;
                }
                // Pauses half a second before the next attempt.
                EngineHost.RunUntil(() => false, 0.5f);
            }
            throw new Exception("No pending bet placed");
        }

        /// <summary>The bet history screen (the draw game's "account" button) with its three tabs.</summary>
        private static WinBetHistoryUiManager History(out Transform container)
        {
            GameObject copied = Go("Copied", null, false);
            Txt("Text", copied.transform);
            // The container out parameter is assigned inside the tuple, before the call. The
            // ticket prefab has copy on the row and Print, Cancel and Claim under Layout; the
            // report prefab has Sale, Win and Net with one Print button.
            return Scene<WinBetHistoryUiManager>(("_loadingScreen", Go("Loading")), ("_elementPrefab", Prefab(new[] { "SrNo", "HandId", "TicketTime", "Play", "DrawTime" }, "copy", "Layout/Print", "Layout/Cancel", "Layout/Claim")),
                ("_loadMorePrefab", LoadMore()), ("screenObj", Go("Screen")), ("_reportPrefab", Prefab(new[] { "SrNo", "Sale", "Win", "Net" }, "Print")), ("_title2Object", Go("Title2")),
                ("_container", container = Go("Container").transform), ("_otherBetsButton", Add<Button>("Other")), ("_advanceBetButton", Add<Button>("Advance")),
                ("_reportButton", Add<Button>("Report")), ("ticketIdTextObj", copied));
        }

        [Fact]
        public void BetHistoryListsPendingTicketsThenPagedTicketsAndLossesCopiesAndReprints()
        {
            Open();
            History(out Transform container);
            // Placed before the screen opens, so the pending ticket heads the list.
            string pending = PlacePending(7);
            WinGameUiManager.instance.HandleClickEvent("account");
            // Ticket rows have a HandId child; the load-more row does not.
            Func<GameObject, bool> isTicket = r => r.transform.Find("HandId") != null;
            // Waits for both the first page's 20 claimable tickets and at least one seeded losing
            // cell ticket, since the two lists arrive independently.
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count(r => isTicket(r) && Shown(r, "Layout/Claim")) == 20 && Rows(container).Any(r => Seeded.Value["cell"].Contains(Text(r, "HandId")) && !Shown(r, "Layout/Claim"))));
            EngineHost.RunFrames(3);
            List<GameObject> rows = Rows(container);
            Assert.Equal(pending, Text(rows[0], "HandId"));
            Assert.True(Shown(rows[0], "Layout/Cancel") && !Shown(rows[0], "Layout/Claim"));
            // The winning tickets follow the pending one, numbered on, then "load more", then the losses.
            Assert.True(Shown(rows[1], "Layout/Claim") && !Shown(rows[1], "Layout/Cancel") && Text(rows[1], "SrNo") == "2");
            int loadMore = rows.FindIndex(r => !isTicket(r));
            // 21 rows before load more: one pending row plus the 20 tickets of the first page.
            Assert.Equal(21, loadMore);
            // Every row after load more is a loss row: printable and never claimable.
            Assert.All(rows.Skip(loadMore + 1), r => Assert.True(!Shown(r, "Layout/Claim") && Shown(r, "Layout/Print")));
            // Rows are read anew on each call, so the count follows later additions.
            Func<int> losses = () => Rows(container).Count(r => Seeded.Value["cell"].Contains(Text(r, "HandId")) && !Shown(r, "Layout/Claim"));
            int lost = losses();
            rows[loadMore].GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "SrNo") == "21")));
            // The losses came with the first page; the next page brings none again.
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count(r => isTicket(r) && Shown(r, "Layout/Claim")) > 20));
            // RunUntil returning false after 2 seconds is the passing case here.
            Assert.False(EngineHost.RunUntil(() => losses() > lost, 2));

            Click(rows[1], "copy");
            Assert.Equal(Text(rows[1], "HandId"), GUIUtility.systemCopyBuffer);
            // Only receipts printed after this count are searched.
            int printed = Printed().Length;
            Click(rows[1], "Layout/Print");
            Assert.True(EngineHost.RunUntil(() => Printed().Skip(printed).Any(t => t.StartsWith("Reprint") && t.Contains(Text(rows[1], "HandId")))));

            // Loss rows that come back before the first page's tickets stay when the tickets come.
            WinBetHistoryUiManager.instance.ToggleScreen(true);
            // Feeds a loss response straight into the handler before the first page's tickets
            // return, so the two arrive in reverse order.
            WinBetHistoryUiManager.instance.OnLossHistoryResponseFound(new ResponseData(WebRequestKey.GetGameLossEntries, Post("/game/getGameLossEntries", "{\"roomId\":1}").ToJson(), ""));
            GameObject earlyLoss = Rows(container).Last();
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count(r => isTicket(r) && Shown(r, "Layout/Claim")) == 20));
            // Uses Unity's null check: the early loss row must not have been destroyed when the
            // tickets came.
            Assert.True(earlyLoss != null);
        }

        [Fact]
        public void BetHistoryAdvanceTabListsAdvanceTicketsAndReportTabPrintsNetSales()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            // Opening loads the first tab; more than 20 rows means the first page is in.
            history.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count > 20));
            history.SwitchBetweenScreen(true);
            string advance = Seeded.Value["advance"][0];
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "HandId") == advance)));
            GameObject row = Rows(container).First(r => Text(r, "HandId") == advance);
            // The advance ticket shows its stake of 1 and only Print; it can be neither claimed
            // nor cancelled here.
            Assert.True(Text(row, "Play") == "1" && Shown(row, "Layout/Print") && !Shown(row, "Layout/Claim") && !Shown(row, "Layout/Cancel"));

            // Captured by the lambda, so the print check below uses the same play figure the
            // screen last matched.
            double play = 0;
            Agree(history.SwitchToReport, () =>
            {
                JsonData report = Post("/game/getNetSellDetails", "{\"roomId\":1}")["data"];
                double win = double.Parse(report["winAmount"].ToString());
                play = double.Parse(report["playBetAmount"].ToString());
                // For example, play 2200 and win 2100 must read "2200 2100 100" across Sale, Win
                // and Net, with Net being play minus win.
                return Rows(container).Count == 1 && Text(Rows(container)[0], "Sale") + " " + Text(Rows(container)[0], "Win") + " " + Text(Rows(container)[0], "Net") == play + " " + win + " " + (play - win);
            });
            Click(Rows(container)[0], "Print");
            Assert.Contains("Sales Points " + play, Printed().Last());
        }

        [Fact]
        public void CancelFromHistoryOrByTypedIdRefundsThePendingTicket()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            // The cancel-by-id screen gets its input and parent screen before it activates.
            WinCancelLastBetUiManager cancel = Scene<WinCancelLastBetUiManager>(("inputField", Add<TMP_InputField>("Id")), ("parentScreen", Go("Screen")));
            string first = PlacePending(8);
            // The balance is taken after placing, so the refund of 3 is measured from here.
            double balance = Balance();
            history.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count > 0 && Text(Rows(container)[0], "HandId") == first));
            GameObject row = Rows(container)[0];
            // The stake is read from the row's Play text: the 3 placed above.
            double local = _game.localBetAmount, stake = double.Parse(Text(row, "Play"));
            Click(row, "Layout/Cancel");
            // The second click lands while the first is still waiting for the server.
            Click(row, "Layout/Cancel");
            // The local bet total waits for the server's word, then drops by the stake once.
            Assert.Equal(local, _game.localBetAmount);
            Assert.True(EngineHost.RunUntil(() => row == null));
            Assert.Equal(local - stake, _game.localBetAmount);
            // Waits until both the app's wallet and the server's equal the old balance plus 3.
            Assert.True(Refreshed(balance + 3));

            WinGameUiManager.instance.HandleClickEvent("cancel");
            // Submitting with an empty input shows the prompt in the message popup.
            cancel.Submit();
            Assert.Equal("Please enter ticket id", _message.text);
            cancel.inputField.text = PlacePending(9);
            balance = Balance();
            cancel.Submit();
            // A successful cancel clears the input, which is the signal this wait uses.
            Assert.True(EngineHost.RunUntil(() => cancel.inputField.text == ""));
            Assert.True(Refreshed(balance + 3));
        }

        [Fact]
        public void ClaimFromHistoryOrByCodeShowsTheTicketAndPaysTheWin()
        {
            Open();
            WinBetHistoryUiManager history = History(out Transform container);
            // Index 20 is the last winning ticket; index 19 is claimed by code below.
            string won = Seeded.Value["win"][20];
            double balance = Balance();
            history.ToggleScreen(true);
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "HandId") == won)));
            GameObject row = Rows(container).First(r => Text(r, "HandId") == won);
            Assert.True(Shown(row, "Layout/Claim"));
            Click(row, "Layout/Claim");
            // A claimed row is destroyed.
            Assert.True(EngineHost.RunUntil(() => row == null));
            Assert.Equal("Ticket claimed, 100 points added", _message.text);
            // The same 100 points must reach both the server's wallet and the app's.
            Assert.True(Refreshed(balance + 100));
            history.ToggleScreen(false);

            // The claim popup's parts are built under one Popup object and passed in as ChildData.
            Transform popup = Go("Popup").transform;
            TicketClaimUiManager.ChildData child = new TicketClaimUiManager.ChildData
            {
                uiObject = popup.gameObject, laodingScreen = Go("Loading", popup), noDataFoundScreen = Go("NoData", popup), betContainer = Go("Bets", popup).transform,
                betPrefab = Prefab(new[] { "BetPos", "BetAmount" }), totalBetText = Txt("Total", popup), ticketIdText = Txt("Id", popup), userNameText = Txt("User", popup),
                winningText = Txt("Win", popup), dateTimeText = Txt("Date", popup), errorMessageText = Txt("Error", popup), winNumberText = Txt("Number", popup)
            };
            InputField field = Add<InputField>("Code");
            TicketClaimUiManager claim = Scene<TicketClaimUiManager>(("_childData", child), ("ticketIdField", field), ("inputFieldScreen", Go("Entry")));
            // One frame lets the claim screen start before it is used.
            EngineHost.RunFrames(1);
            string code = Seeded.Value["win"][19];
            balance = Balance();
            // The scan UI opens first; the typed code is read when OnClickOnClaim runs.
            claim.ShowScanUI();
            field.text = code;
            claim.OnClickOnClaim();
            Assert.True(EngineHost.RunUntil(() => child.winningText.text != ""));
            // The ticket id text, the win of 100 and the total bet of 100 are joined with commas
            // so all three are checked at once.
            Assert.Equal("Ticket Id : " + code + ",winning Amount : 100,100", child.ticketIdText.text + "," + child.winningText.text + "," + child.totalBetText.text);
            // One bet row per cell of the ticket, so 100 rows.
            Assert.Equal(100, child.betContainer.childCount);
            Assert.StartsWith("WIN NO. : 00", child.winNumberText.text);
            Assert.True(Refreshed(balance + 100));

            // An unknown code shows the server's message.
            claim.OnClickOnClose();
            field.text = "nothing";
            claim.OnClickOnClaim();
            // An unknown code switches to the no-data screen with the server's error text.
            Assert.True(EngineHost.RunUntil(() => child.noDataFoundScreen.activeSelf && child.errorMessageText.text == "Ticket not found"));
        }

        [Fact]
        public void TicketHistoryPagesTicketsAfterPendingOnesCancelsAndReprints()
        {
            Open();
            Add<InGameManager>("InGame");
            PlacePending(11);
            GameObject screen = Go("TicketHistory", null, false);
            Transform container = Go("Container").transform;
            TicketHistoryUiManager tickets = screen.AddComponent<TicketHistoryUiManager>();
            // Button and Cancel sit directly on the row, so both start active and the screen hides
            // whichever does not apply.
            foreach ((string field, object value) in new (string, object)[] { ("container", container), ("prefabElement", Prefab(new[] { "SrNo", "TotalBet", "WinAmt", "DateTime" }, "Button", "Cancel")),
                ("loadingScreen", Go("Loading")), ("loadMoreObject", LoadMore()), ("messageText", Txt("Message")) })
            {
                EngineHost.SetField(tickets, field, value);
            }
            // Activation starts the first fetch.
            screen.SetActive(true);
            // The device's pending bets head the list.
            int pending = _game.GetMultiBets().Count;
            // Pending rows, then 20 settled tickets, then the load-more row; with 1 pending bet
            // that makes 22 children.
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count == pending + 21));
            List<GameObject> rows = Rows(container);
            // The last pending row is this test's stake-3 ticket: cancellable and with no reprint
            // button.
            Assert.True(Text(rows[pending - 1], "TotalBet") == "3" && Shown(rows[pending - 1], "Cancel") && !Shown(rows[pending - 1], "Button"));
            // Numbering continues after the pending rows; with 1 pending, the first settled row is
            // 2, with a win of 100.
            Assert.Equal((pending + 1) + " 100", Text(rows[pending], "SrNo") + " " + Text(rows[pending], "WinAmt"));

            int printed = Printed().Length;
            Click(rows[pending], "Button");
            Assert.True(EngineHost.RunUntil(() => Printed().Skip(printed).Any(t => t.StartsWith("Reprint"))));
            double balance = Balance();
            Click(rows[pending - 1], "Cancel");
            EngineHost.RunFrames(1);
            // The row is destroyed within one frame, before the refund is checked.
            Assert.True(rows[pending - 1] == null);
            // The server balance must rise by the stake of 3 within 3 seconds.
            Assert.True(EngineHost.RunUntil(() => Balance() == balance + 3, 3));
            // After 20 settled tickets, this index is the load-more row.
            rows[pending + 20].GetComponent<Button>().onClick.Invoke();
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "SrNo") == (pending + 20).ToString())));
            // The x5 ticket (5 on each cell) reprints with its game time and 1 point a cell.
            Assert.True(EngineHost.RunUntil(() => Rows(container).Any(r => Text(r, "TotalBet") == "500")));
            printed = Printed().Length;
            Click(Rows(container).First(r => Text(r, "TotalBet") == "500"), "Button");
            // Any new receipt will do; the pattern below checks the last one.
            Assert.True(EngineHost.RunUntil(() => Printed().Length > printed));
            Assert.Matches(@"Game Time:- \d\d:\d\d\n[\s\S]*00x00  1    5 ", Printed().Last());
        }

        /// <summary>
        /// A picker cell is a button with a Text child named Text, which PickDay and Days read.
        /// </summary>
        private static GameObject Cell(string name, Transform parent)
        {
            Button button = Add<Button>(name, parent);
            Add<Text>("Text", button.transform);
            return button.gameObject;
        }

        /// <summary>The date picker's prefab: 42 day cells from Monday, 12 months, a year list.</summary>
        private static GameObject CalenderPrefab()
        {
            // The Calender root sits under an inactive Prefabs parent; Dates and Months are its
            // children.
            Transform t = Go("Calender", Go("Prefabs", null, false).transform).transform, dates = Go("Dates", t).transform, months = Go("Months", t).transform;
            // 42 cells: six rows of seven.
            for (int i = 0; i < 42; i++)
            {
                Cell("Date", dates);
            }
            for (int i = 0; i < 12; i++)
            {
                Cell("Month", months);
            }
            // Wires the cells, screens, year template and colours; gray as the disabled colour is
            // what Days() marks with "x".
            t.gameObject.AddComponent<Calender>()._childData = new Calender.ChildData
            {
                yearText = Add<Text>("Year", t), monthText = Add<Text>("Month", t), dateScreen = Go("DateScreen", t), monthScreen = Go("MonthScreen", t), yearScreen = Go("YearScreen", t),
                yearPrefab = Cell("YearPrefab", Go("Prefab", t, false).transform), yearContainer = Go("Years", t).transform, allDateParent = dates, allMonthsParent = months,
                yearScrollRect = Add<ScrollRect>("Scroll", t), disableDateColor = Color.gray, normalDateColor = Color.black
            };
            return t.gameObject;
        }

        private static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild);

        /// <summary>Clicks the shown day cell of the open picker.</summary>
        private static void PickDay(Calender calender, int day)
        {
            // Only a shown cell whose text equals the day matches, so padding cells are skipped;
            // First throws if the day is absent.
            Children(calender._childData.allDateParent).First(c => c.Find("Text").gameObject.activeSelf && c.Find("Text").GetComponent<Text>().text == day.ToString()).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>The day grid: "." for a hidden cell, "x" after a greyed day.</summary>
        private static string Days(Calender calender)
        {
            // For example, a month that starts on a Friday begins ". . . . 1 2 3", with four
            // hidden cells before day 1.
            return string.Join(" ", Children(calender._childData.allDateParent).Select(c => c.Find("Text").GetComponent<Text>()).Select(t => !t.gameObject.activeSelf ? "." : t.text + (t.color == Color.gray ? "x" : "")));
        }

        [Fact]
        public void DatePickerBrowsesMonthsAndYearsPicksADayAndCancels()
        {
            // No login here: the picker test makes no server calls.
            EngineHost.Reset();
            GameObject prefab = CalenderPrefab();
            List<(DateTime, bool)> picked = new List<(DateTime, bool)>();
            Calender calender = CalenderSpawner.SpawnCalender(prefab, Go("Screen").transform);
            // Each callback is recorded as a (date, ok) pair, so the test can check the pick and
            // later the cancel.
            calender.ShowDatePicker(new DateTime(2024, 3, 20, 15, 30, 0), (date, ok) => picked.Add((date, ok)));
            Func<string> shown = () => calender._childData.monthText.text + " " + calender._childData.yearText.text;
            // March 2024 starts on a Friday; the days after the 20th are greyed.
            Assert.Equal("Mar 2024", shown());
            Assert.StartsWith(". . . . 1 2 3", Days(calender));
            Assert.Contains("20 21x", Days(calender));
            // Moving forward from the start month is refused, and the month stays.
            calender.SwitchMonth(true);
            Assert.Equal("Mar 2024", shown());
            calender.SwitchMonth(false);
            Assert.Equal("Feb 2024", shown());
            // The 29th is followed by ten hidden cells.
            Assert.EndsWith("28 29 . . . . . . . . . .", Days(calender));

            calender.ShowYearList();
            Assert.True(calender._childData.yearScreen.activeSelf && !calender._childData.dateScreen.activeSelf);
            // The year list holds 101 entries.
            Assert.Equal(101, calender._childData.yearContainer.childCount);
            // Picking a year keeps the month and redraws the grid: now 28 days followed by twelve
            // hidden cells.
            Children(calender._childData.yearContainer).First(y => y.Find("Text").GetComponent<Text>().text == "2023").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Feb 2023", shown());
            Assert.EndsWith("27 28 . . . . . . . . . . . .", Days(calender));
            calender.ShowMonthList();
            // Child 11 is the twelfth month.
            calender._childData.allMonthsParent.GetChild(11).GetComponent<Button>().onClick.Invoke();
            Assert.True(calender._childData.dateScreen.activeSelf);
            PickDay(calender, 25);
            EngineHost.RunFrames(1);
            // Picking a day calls back once with ok true, and the picker is destroyed after one
            // frame.
            Assert.Equal((new DateTime(2023, 12, 25), true), picked.Single());
            Assert.True(calender == null);

            // Cancel first leaves the month list, then closes the picker with false.
            calender = CalenderSpawner.SpawnCalender(prefab, null);
            calender.ShowDatePicker(new DateTime(2024, 3, 20), (date, ok) => picked.Add((date, ok)));
            calender.ShowMonthList();
            calender.OnClickOnCancel();
            Assert.True(calender._childData.dateScreen.activeSelf && picked.Count == 1);
            calender.OnClickOnCancel();
            EngineHost.RunFrames(1);
            // picked[1] is the cancel's callback, with ok false.
            Assert.True(!picked[1].Item2 && calender == null);
        }

        [Fact]
        public void NetSalesReportForADateRangePrintsWithTheServerTime()
        {
            Open();
            Transform container = Go("Container").transform;
            WinReportHistoryUiManager report = Scene<WinReportHistoryUiManager>(("_loadingScreen", Go("Loading")), ("screenObj", Go("Screen")),
                ("_reportPrefab", Prefab(new[] { "SrNo", "Sale", "Win", "Net" }, "Print")), ("parentScreen", Go("Parent")), ("_container", container));
            // The picker template and date texts are public fields, set after activation.
            report.calenderPrefab = CalenderPrefab();
            report.fromDateText = Txt("From");
            report.toDateText = Txt("To");
            // A local bet amount of 7, so the test can check that the sale includes it.
            _game.localBetAmount = 7;
            WinGameUiManager.instance.HandleClickEvent("report");
            // One report row appears once the first fetch returns.
            Assert.True(EngineHost.RunUntil(() => Rows(container).Count == 1));
            // Today as the end date is taken (the sale counts this device's pending bets, which the table's messages may
            // renew); a start after the end is refused.
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Each fetch opens the to-date picker and picks today; FindObjectOfType finds the
            // picker that was spawned.
            Agree(() => { report.HandleClickEvent("toDate"); PickDay(Obj.FindObjectOfType<Calender>(), DateTime.Today.Day); }, () =>
            {
                JsonData sums = Post("/game/getNetSellDetails", "{\"roomId\":1,\"fromDate\":\"" + today + "\",\"toDate\":\"" + today + "\"}")["data"];
                double play = double.Parse(sums["playBetAmount"].ToString()), win = double.Parse(sums["winAmount"].ToString());
                // For example, play 40, win 30 and local 7 read Sale 47 and Net "10.00"; Net
                // excludes the local amount, and "00.00" pads 5 to "05.00".
                return Rows(container).Count == 1 && Text(Rows(container)[0], "Sale") + " " + Text(Rows(container)[0], "Net") == (play + _game.localBetAmount) + " " + (play - win).ToString("00.00");
            });
            // A valid range leaves the message popup empty.
            Assert.Equal("", _message.text);
            int printed = Printed().Length;
            Click(Rows(container)[0], "Print");
            Assert.True(EngineHost.RunUntil(() => Printed().Length > printed));
            // The receipt gives the to date as dd-MMM-yyyy, then the time as the date plus
            // hh:mm:ss.
            Assert.Matches("To Date: " + DateTime.Today.ToString("dd-MMM-yyyy") + "\nTime: " + today + @" \d\d:\d\d:\d\d", Printed().Last());

            DateTime yesterday = DateTime.Today.AddDays(-1);
            report.HandleClickEvent("toDate");
            // On the first of a month, yesterday falls in the previous month, so the picker must
            // step back one month first.
            if (yesterday.Month != DateTime.Today.Month)
            {
                Obj.FindObjectOfType<Calender>().SwitchMonth(false);
            }
            PickDay(Obj.FindObjectOfType<Calender>(), yesterday.Day);
            Assert.Equal("From date should be less than toDate", _message.text);
        }

        [Fact]
        public void AccountShowsPointSummaryAndNetToPayAndPrintsEach()
        {
            Open();
            // Both panels use the same text names; only net-to-pay adds Commision, spelled as it
            // is looked up.
            Transform summary = Go("Summary").transform, netToPay = Go("NetToPay").transform;
            foreach (string name in new[] { "Name", "UserName", "SalePoint", "WinningPoints", "NetPoints" })
            {
                Txt(name, summary);
                Txt(name, netToPay);
            }
            Txt("Commision", netToPay);
            AccountUiManager account = Scene<AccountUiManager>(("calenderPrefab", CalenderPrefab()), ("fromDateText", Txt("From")), ("toDateText", Txt("To")),
                ("pointSummaryTextParent", summary), ("netToPayTextParent", netToPay), ("pointSummaryScreen", Go("SummaryScreen")), ("netToPayScreen", Go("NetScreen")),
                ("loadingScreen", Go("Loading")), ("parentScreen", Go("Parent")));
            account.ToggleScreen(true);
            Func<Transform, string, string> shown = (parent, name) => parent.Find(name).GetComponent<TMP_Text>().text;
            // The Name field is filled once the summary loads.
            Assert.True(EngineHost.RunUntil(() => shown(summary, "Name") == "histplayer"));
            string today = DateTime.Today.ToString("yyyy-MM-dd");
            JsonData sums = null;
            // Server figures go through UIUtility.MakeString, so both sides compare in the same
            // string form.
            Func<string, string> sum = key => UIUtility.MakeString(double.Parse(sums[key].ToString()));
            Agree(() => { account.HandleClickEvent("toDate"); PickDay(Obj.FindObjectOfType<Calender>(), DateTime.Today.Day); }, () =>
            {
                sums = Post("/game/resultHistorySum", "{\"fromDate\":\"" + today + "\",\"toDate\":\"" + today + "\"}")["data"];
                // Sale points from the summary, plus commission and net points from net-to-pay,
                // are checked in one string.
                return sum("playBetAmount") + " " + sum("commission") + " " + sum("netAmount") == shown(summary, "SalePoint") + " " + shown(netToPay, "Commision") + " " + shown(netToPay, "NetPoints");
            });
            Assert.Equal("", _message.text);

            account.HandleClickEvent("pointSummaryPrint");
            // The print is compared against the raw JSON values of the last matched sums.
            Assert.StartsWith("Name : histplayer\nSellsPoints : " + sums["playBetAmount"] + "\nWinningPoints : " + sums["winAmount"] + "\nNetPoints : " + sums["netAmount"], Printed().Last());
            account.HandleClickEvent("netToPay");
            // The netToPay click swaps the two panels.
            Assert.True(account.netToPayScreen.activeSelf && !account.pointSummaryScreen.activeSelf);
            account.HandleClickEvent("netToPayPrint");
            Assert.Contains("Commission : " + sums["commission"], Printed().Last());
        }
    }
}
