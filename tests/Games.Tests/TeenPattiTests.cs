/*
 * Exercises the Teen Patti client inside a hosted Unity engine: the hand-evaluation extensions on
 * card lists, the form validators and JSON helpers in Utility, table chat over a live Socket.IO
 * server, screen animation and layer-based hiding, the table-info panel with sound playback, and
 * user levels. Small factories build GameObjects with the components a test needs, and private
 * fields are filled by name through EngineHost.SetField. Each test calls EngineHost.Reset first
 * and then advances time with RunFrames or RunUntil, so checks on animation, destruction or
 * network replies run only after the frames that produce them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using SocketIOClient;
using TeenPatti;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TeenPatti.CardNumberTeenPatti;

namespace Games.Tests
{
    public class TeenPattiTests
    {
        /// <summary>
        /// Builds one card, defaulting to clubs so that hands differ only by number unless a suit
        /// is given.
        /// </summary>
        private static CardDataTeenPatti Card(CardNumberTeenPatti number, CardColor color = CardColor.CLUB)
        {
            return new CardDataTeenPatti { cardNumber = number, cardColor = color };
        }

        private static List<CardDataTeenPatti> Hand(params CardDataTeenPatti[] cards)
        {
            return new List<CardDataTeenPatti>(cards);
        }

        private static CardNumberTeenPatti[] Numbers(List<CardDataTeenPatti> hand)
        {
            return hand.Select(c => c.cardNumber).ToArray();
        }

        /// <summary>
        /// Creates a named GameObject under the given parent, or at the scene root when the parent
        /// is null, and returns a component of type T on it.
        /// </summary>
        private static T Make<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent);
            // A new GameObject already carries a Transform, so asking for Transform returns that
            // one; any other type is added.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        private static GlobalGameManager MakeGlobalGameManager()
        {
            return Make<GlobalGameManager>("GlobalGameManager");
        }

        [Fact]
        public void HandChecks_FindTrailSequenceColourPairAndHighCard()
        {
            EngineHost.Reset();
            List<CardDataTeenPatti> highCard = Hand(Card(KING), Card(TWO, CardColor.HEART), Card(FIVE));
            // SortCards orders the hand in place by number, so TWO, FIVE, KING comes out of KING,
            // TWO, FIVE.
            highCard.SortCards();
            Assert.Equal(new[] { TWO, FIVE, KING }, Numbers(highCard));
            Assert.False(highCard.IsAllNumberSame());
            Assert.False(highCard.IsSequence());
            Assert.False(highCard.IsAllColorSame());
            Assert.False(highCard.IsPair());
            // With index 2 on the sorted hand the expected value is 13, KING's; without an
            // argument it is 2, the value of the first sorted card.
            Assert.Equal(13, highCard.GetHighestCardValue(2));
            Assert.Equal(2, highCard.GetHighestCardValue());

            Assert.True(Hand(Card(SEVEN), Card(SEVEN, CardColor.HEART), Card(SEVEN, CardColor.SPADE)).IsAllNumberSame());
            Assert.True(Hand(Card(TWO, CardColor.HEART), Card(NINE, CardColor.HEART), Card(KING, CardColor.HEART)).IsAllColorSame());

            List<CardDataTeenPatti> a23 = Hand(Card(THREE), Card(ACE), Card(TWO));
            // IsSequence is expected to reorder the list as well: afterwards the cards read ACE,
            // TWO, THREE, and the test expects 14 at index 2 although THREE sits there.
            Assert.True(a23.IsSequence());
            Assert.Equal(new[] { ACE, TWO, THREE }, Numbers(a23));
            Assert.Equal(14, a23.GetHighestCardValue(2));
            // Q-K-A counts as a sequence but K-A-2 does not, so a run may not wrap past the ace.
            Assert.True(Hand(Card(KING), Card(ACE), Card(QUEEN)).IsSequence());
            Assert.False(Hand(Card(KING), Card(ACE), Card(TWO)).IsSequence());

            // An unsorted pair is found by the first-to-last check; a sorted one by its neighbours.
            List<CardDataTeenPatti> pair = Hand(Card(NINE), Card(FOUR), Card(NINE, CardColor.HEART));
            Assert.True(pair.IsPair());
            Assert.Equal(NINE, pair.GetPairCard());
            // Passing false returns the odd card instead of the paired number, here FOUR.
            Assert.Equal(FOUR, pair.GetPairCard(false));
            pair.SortCards();
            Assert.Equal(NINE, pair.GetPairCard());
            Assert.Equal(FOUR, pair.GetPairCard(false));
            // The sorted pair holds a club nine and a heart nine and is refused, while the hand
            // below with two identical club nines is accepted.
            Assert.False(pair.IsLondonPossible());
            Assert.True(Hand(Card(NINE), Card(FOUR), Card(NINE)).IsLondonPossible());

            // The shuffled deck must differ in order from 0..51 yet hold exactly the same 52
            // values.
            List<int> deck = Enumerable.Range(0, 52).ToList();
            deck.Shuffle();
            Assert.NotEqual(Enumerable.Range(0, 52), deck);
            Assert.Equal(Enumerable.Range(0, 52), deck.OrderBy(i => i));
        }

        [Fact]
        public void FormChecks_AcceptValidAndRefuseInvalidEntries()
        {
            EngineHost.Reset();
            // Each valid and invalid input is paired so that they differ by one trait, such as a
            // second '@', a leading '@', a letter among digits or one character too many or too
            // few.
            Assert.True(Utility.IsValidEmailId("a@b"));
            Assert.False(Utility.IsValidEmailId("a@b@c"));
            Assert.False(Utility.IsValidEmailId("@bc"));
            // The password pair brackets the length limit: six characters pass, five fail; the
            // holder-name, address and branch pairs bracket their own limits the same way.
            Assert.True(Utility.IsValidPassword("secret"));
            Assert.False(Utility.IsValidPassword("short"));
            Assert.True(Utility.IsValidAdharNo("123456789012"));
            Assert.False(Utility.IsValidAdharNo("12345678901a"));
            Assert.False(Utility.IsValidAdharNo("1234567890123"));
            Assert.True(Utility.IsValidPanNo("ABCDE1234F"));
            Assert.False(Utility.IsValidPanNo("ABCDE1234"));
            Assert.True(Utility.IsValidAccountNo("123456"));
            Assert.False(Utility.IsValidAccountNo("12345x"));
            Assert.True(Utility.IsValidAccountHolderName("Ram"));
            Assert.False(Utility.IsValidAccountHolderName("Ra"));
            Assert.True(Utility.IsValidIFSC("SBIN0001234"));
            Assert.False(Utility.IsValidIFSC("SBIN00012345"));
            Assert.True(Utility.IsValidBannkName("S"));
            Assert.False(Utility.IsValidBannkName(""));
            Assert.True(Utility.IsValidbankAddress("Delhi"));
            Assert.False(Utility.IsValidbankAddress("Pune"));
            Assert.True(Utility.IsValidBranchName("Goa"));
            Assert.False(Utility.IsValidBranchName("Go"));

            // Output keeps two decimals: "3.14159" becomes "3.14" and a whole "7" is padded to
            // "7.00".
            Assert.Equal("3.14", Utility.DeleteDecimals("3.14159"));
            Assert.Equal("7.00", Utility.DeleteDecimals("7"));
            // GetOrderId reads the static USER_ID, so it is set here and the id is expected to
            // start with the current year and contain 4321.
            GlobalGameManager.USER_ID = 4321;
            string orderId = Utility.GetOrderId();
            Assert.StartsWith(DateTime.Now.Year.ToString(), orderId);
            Assert.Contains("4321", orderId);

            // A match counts as started when any entry of the first inner array has isStart true;
            // one false entry alone gives false.
            Assert.True(JsonMapper.ToObject("[[{\"isStart\":false},{\"isStart\":true}]]").IsMatchStarted());
            Assert.False(JsonMapper.ToObject("[[{\"isStart\":false}]]").IsMatchStarted());
            // ExtractData accepts both an array that wraps the object and the bare object,
            // returning the data value either way.
            Assert.Equal("5", JsonMapper.ToObject("[{\"data\":5}]").ExtractData().ToString());
            Assert.Equal("6", JsonMapper.ToObject("{\"data\":6}").ExtractData().ToString());
        }

        /// <summary>
        /// Builds a seat under the table with a hidden chat bubble and a text inside it, set into
        /// the seat's private chatBubble and chatText fields so that incoming messages can show in
        /// the bubble.
        /// </summary>
        private static PlayerScriptTeenPatti MakeSeat(string userId, string userName, Transform table)
        {
            PlayerScriptTeenPatti seat = Make<PlayerScriptTeenPatti>("Seat" + userId, table);
            seat.userId = userId;
            seat.userName = userName;
            GameObject bubble = new GameObject("Bubble");
            bubble.transform.SetParent(seat.transform);
            bubble.SetActive(false);
            EngineHost.SetField(seat, "chatBubble", bubble);
            EngineHost.SetField(seat, "chatText", Make<Text>("BubbleText", bubble.transform));
            return seat;
        }

        /// <summary>
        /// The message prefab carries Text children named Text, Time and Name, the labels the chat
        /// assertions read back from each clone.
        /// </summary>
        private static GameObject MakeMessagePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            Make<Text>("Text", prefab.transform);
            Make<Text>("Time", prefab.transform);
            Make<Text>("Name", prefab.transform);
            return prefab;
        }

        /// <summary>
        /// Reads the text of a named child label; Find returns null when the child is absent, so a
        /// missing label fails the test at this call.
        /// </summary>
        private static string Label(Transform bubble, string child)
        {
            return bubble.Find(child).GetComponent<Text>().text;
        }

        /// <summary>
        /// Tests in the xUnit "server" collection do not run in parallel with each other, since
        /// they share one socket server.
        /// </summary>
        [Collection("server")]
        public class Chat
        {
            [Fact]
            public void Chat_SendsToTheTableAndShowsEachMessageWithItsSender()
            {
                EngineHost.Reset();
                ChatManager.chatHistoryData.Clear();
                MakeGlobalGameManager();
                GlobalGameManager.USER_ID = 7;
                InGameManagerTeenPatti table = Make<InGameManagerTeenPatti>("Table");
                PlayerScriptTeenPatti mySeat = MakeSeat("7", "Me", table.transform);
                PlayerScriptTeenPatti otherSeat = MakeSeat("8", "Ravi", table.transform);
                EngineHost.SetField(table, "players", new List<PlayerScriptTeenPatti> { mySeat, otherSeat });
                ChatUiManager chat = Make<ChatUiManager>("Chat");
                chat.myMsg = MakeMessagePrefab("MyMsg");
                chat.opMsg = MakeMessagePrefab("OpMsg");
                chat.container = new GameObject("Container").transform;
                chat.inputField = Make<InputField>("Input");
                SocketIO socket = null;
                Assert.True(EngineHost.RunUntil(() =>
                {
                    // The socket is created by the table itself and read from its private _socket
                    // field; ??= keeps it once found, and the loop waits until it reports
                    // Connected.
                    socket ??= (SocketIO)typeof(InGameManagerTeenPatti).GetField("_socket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);
                    return socket != null && socket.Connected;
                }));

                chat.inputField.text = "Hello";
                chat.SendManualMessage();
                Assert.True(EngineHost.RunUntil(() => ChatManager.GetChatHistory().Count == 1));
                // One more frame is run after the history grows so that the chat UI has spawned
                // the message clone before it is inspected.
                EngineHost.RunFrames(1);
                Transform mine = chat.container.GetChild(0);
                Assert.Equal("MyMsg(Clone)", mine.name);
                Assert.Equal("Hello", Label(mine, "Text"));
                Assert.Equal("Me", Label(mine, "Name"));
                // Sending also shows the sender's own bubble, looked up on the seat whose userId
                // matches USER_ID 7.
                Assert.True(mySeat.transform.Find("Bubble").gameObject.activeSelf);

                // Another player at the table sends a quick message.
                using (SocketIO other = new SocketIO(new Uri(CasinoGames.WebConstants.GetServerUrl(CasinoGames.WebConstants.TEEN_PATTI_SOCKET_URL))))
                {
                    other.ConnectAsync().Wait();
                    // senderId 8 matches Ravi's seat, so the message is expected in an OpMsg clone
                    // named Ravi, with the title shown as its time and the text in that seat's
                    // bubble.
                    other.EmitAsync("sendMessage", new object[] { new { senderId = 8, message = "Well played", title = "10:30" } }).Wait();
                    Assert.True(EngineHost.RunUntil(() => ChatManager.GetChatHistory().Count == 2));
                }
                EngineHost.RunFrames(1);
                Assert.Equal(2, chat.container.childCount);
                Transform theirs = chat.container.GetChild(1);
                Assert.Equal("OpMsg(Clone)", theirs.name);
                Assert.Equal("Well played", Label(theirs, "Text"));
                Assert.Equal("10:30", Label(theirs, "Time"));
                Assert.Equal("Ravi", Label(theirs, "Name"));
                Assert.Equal("Well played", otherSeat.transform.Find("Bubble/BubbleText").GetComponent<Text>().text);
                Assert.True(otherSeat.transform.Find("Bubble").gameObject.activeSelf);
            }
        }

        [Fact]
        public void Screens_AnimateAndHideByLayer_AndLabelsRenameForTeenPatti()
        {
            EngineHost.Reset();
            TeenPatti.MainMenuController menu = Make<TeenPatti.MainMenuController>("MainMenu");
            // MainMenu is put on LAYER_3 and Rules on LAYER_1, so hiding is expected to keep one
            // screen and destroy the other.
            EngineHost.SetField(menu, "screenLayers", new List<TeenPatti.MainMenuController.ScreenLayerData>
            {
                new TeenPatti.MainMenuController.ScreenLayerData { screenName = ScreenType.MainMenu, screenLayer = UIScreenLayers.LAYER_3 },
                new TeenPatti.MainMenuController.ScreenLayerData { screenName = ScreenType.Rules, screenLayer = UIScreenLayers.LAYER_1 }
            });
            ScreenScript home = Make<ScreenScript>("Home");
            home.uiScreen = UIHandllerScreen.MainMenu;
            home.screenType = ScreenType.MainMenu;
            AnimatableObject panel = Make<AnimatableObject>("Panel", home.transform);
            ScreenScript rules = Make<ScreenScript>("Rules");
            rules.uiScreen = UIHandllerScreen.MainMenu;
            rules.screenType = ScreenType.Rules;

            home.ToggleScreen(true);
            EngineHost.RunFrames(1);
            // After one frame the panel is still growing, and after ten more it has reached full
            // scale.
            Assert.True(panel.transform.localScale.x < 1f);
            EngineHost.RunFrames(10);
            Assert.Equal(1f, panel.transform.localScale.x);
            home.ToggleScreen(false);
            rules.ToggleScreen(false);
            EngineHost.RunFrames(10);
            Assert.Equal(0f, panel.transform.localScale.x);
            // Unity's == null is true for a destroyed object, so home survives hidden while rules
            // has been destroyed.
            Assert.False(home == null);
            Assert.False(home.IsActive());
            Assert.True(rules == null);

            InGameManagerUITeenPatti inGame = Make<InGameManagerUITeenPatti>("InGameUi");
            EngineHost.SetField(inGame, "screenLayers", new List<InGameManagerUITeenPatti.ScreenLayerData>
            {
                new InGameManagerUITeenPatti.ScreenLayerData { screenName = InGameScreensTeenPatti.GameInfo, screenLayer = UIScreenLayers.LAYER_2 }
            });
            ScreenScript chat = Make<ScreenScript>("ChatScreen");
            chat.uiScreen = UIHandllerScreen.InGameTeenPatti;
            chat.inGameTeenPattiScreenType = InGameScreensTeenPatti.Chat;
            ScreenScript info = Make<ScreenScript>("InfoScreen");
            info.uiScreen = UIHandllerScreen.InGameTeenPatti;
            info.inGameTeenPattiScreenType = InGameScreensTeenPatti.GameInfo;
            // Only GameInfo is listed, on LAYER_2; hiding the unlisted Chat screen keeps it, while
            // InfoScreen is destroyed.
            chat.ToggleScreen(false);
            info.ToggleScreen(false);
            EngineHost.RunFrames(1);
            Assert.False(chat == null);
            Assert.False(chat.IsActive());
            Assert.True(info == null);

            // With isPlayingTeenPatti set, TextScript replaces "Rummy" in a label with "TEENPATTI"
            // and upper-cases it, and a label without the word is only upper-cased.
            MakeGlobalGameManager().isPlayingTeenPatti = true;
            Text rummyLabel = Make<Text>("RulesLabel");
            rummyLabel.text = "Rummy Rules";
            rummyLabel.gameObject.AddComponent<TextScript>();
            Text otherLabel = Make<Text>("SettingsLabel");
            otherLabel.text = "Settings";
            otherLabel.gameObject.AddComponent<TextScript>();
            EngineHost.RunFrames(1);
            Assert.Equal("TEENPATTI RULES", rummyLabel.text);
            Assert.Equal("SETTINGS", otherLabel.text);
        }

        /// <summary>
        /// Each sound prefab carries an AudioSource, so its clones are found by CountObjects; the
        /// prefab itself keeps its plain name and is never counted.
        /// </summary>
        private static GameObject MakeSound(string name)
        {
            GameObject sound = new GameObject(name);
            sound.AddComponent<AudioSource>().clip = new AudioClip();
            return sound;
        }

        /// <summary>
        /// Counts live AudioSources with an exact name, such as "Click(Clone)", to tell how many
        /// copies of a sound are playing.
        /// </summary>
        private static int CountObjects(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<AudioSource>().Count(a => a.name == name);
        }

        [Fact]
        public void TableInfoAndSound_ShowLimitsAndPlayOnlyWhenSoundIsOn()
        {
            EngineHost.Reset();
            GlobalGameManager global = MakeGlobalGameManager();
            // The room limits of boot 10, chaal 1280 and pot 10240 are what the info panel is
            // expected to show below.
            EngineHost.SetField(global, "teenPattiRoomData", new RoomDataTeenPatti { minLimit = 10, maxLimit = 1280, potLimit = 10240 });
            TeenPatti.SoundManager sound = Make<TeenPatti.SoundManager>("Sound");
            sound.clickSoundPrefab = MakeSound("Click");
            sound.cardMoveSoundPrefab = MakeSound("CardMove");
            sound.winningSoundPrefab = MakeSound("Winning");
            sound.timerSoundPrefab = MakeSound("Timer");
            sound.cardDistributeSoundPrefab = MakeSound("Distribute");
            sound.betSoundPrefab = MakeSound("Bet");
            sound.bgSound = Make<AudioSource>("Music");
            // Frames run before the info panel exists so the sound manager has started by the time
            // the panel plays its click.
            EngineHost.RunFrames(6);

            GameInfoUiManager info = Make<GameInfoUiManager>("GameInfo");
            info.bootAmountTxt = Make<Text>("Boot", info.transform);
            info.maxBlindTxt = Make<Text>("Blind", info.transform);
            info.chaalLimitTxt = Make<Text>("Chaal", info.transform);
            info.potLimitTxt = Make<Text>("Pot", info.transform);
            EngineHost.RunFrames(1);
            Assert.Equal("₹ 10", info.bootAmountTxt.text);
            // The maximum blind count is expected as the plain number 4, without the ₹ prefix the
            // amounts carry.
            Assert.Equal("4", info.maxBlindTxt.text);
            Assert.Equal("₹ 1280", info.chaalLimitTxt.text);
            Assert.Equal("₹ 10240", info.potLimitTxt.text);

            info.OnClickOnBack();
            EngineHost.RunFrames(1);
            // Going back destroys the panel and plays one click, whose clone is gone again after
            // 21 more frames.
            Assert.True(info == null);
            Assert.Equal(1, CountObjects("Click(Clone)"));
            EngineHost.RunFrames(21);
            Assert.Equal(0, CountObjects("Click(Clone)"));

            sound.ToggleTimerSound(true);
            sound.PlayBetSound();
            sound.ToggleWinningSound(true);
            // Turning the winning sound on twice still leaves one clone, so repeated toggles must
            // not stack copies.
            sound.ToggleWinningSound(true);
            EngineHost.RunFrames(1);
            Assert.Equal(1, CountObjects("Timer(Clone)"));
            Assert.Equal(1, CountObjects("Bet(Clone)"));
            Assert.Equal(1, CountObjects("Winning(Clone)"));
            sound.ToggleTimerSound(false);
            sound.ToggleWinningSound(false);
            EngineHost.RunFrames(1);
            Assert.Equal(0, CountObjects("Timer(Clone)") + CountObjects("Winning(Clone)"));

            // Turning off settings entry 2 mutes the click, card-move and winning sounds, yet the
            // background music below still starts and stops with its toggle.
            global.GetSettingsData().settings[2] = false;
            sound.PlayClickSound();
            sound.PlayCardMoveSound();
            sound.ToggleWinningSound(true);
            EngineHost.RunFrames(1);
            Assert.Equal(0, CountObjects("Click(Clone)") + CountObjects("CardMove(Clone)") + CountObjects("Winning(Clone)"));

            sound.ToggleBgMusic(true);
            Assert.True(sound.bgSound.isPlaying);
            sound.ToggleBgMusic(false);
            Assert.False(sound.bgSound.isPlaying);
        }

        [Fact]
        public void Level_GrowsAsPointsPassDoublingThresholds()
        {
            EngineHost.Reset();
            // Each expected triple is level, points and next threshold: 0 points give level 1 with
            // 10 next, 10 give level 2 with 20, and 25 give level 3 with 40, the threshold
            // doubling at each level.
            Assert.Equal(new[] { 3, 25, 40 }, Utility.GetUserLevel(new PlayerProgressData { winMatches = new[] { 5, 2 }, totalMatches = new[] { 10, 1 } }));
            Assert.Equal(new[] { 1, 0, 10 }, Utility.GetUserLevel(new PlayerProgressData { winMatches = new[] { 0 }, totalMatches = new[] { 0 } }));
            Assert.Equal(new[] { 2, 10, 20 }, Utility.GetUserLevel(new PlayerProgressData { winMatches = new[] { 3 }, totalMatches = new[] { 4 } }));
        }
    }
}
