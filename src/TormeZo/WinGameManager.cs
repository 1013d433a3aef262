/*
 * Drives one table session. On start it connects to the table, spawns a countdown timer, and
 * clears the draw labels. Each table message for the current room updates server time, stored
 * bets, game state, history, draw times and countdown, and then enables or locks betting. A
 * bet-submit response updates the wallet, records the ticket, prints it or its advance-slot
 * tickets, and shows the last transaction. Leaving goes through a guarded coroutine that waits for
 * the socket's leave callback before loading the main menu.
 */
using CasinoGames;

using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using TMPro;

using UnityEngine;
using UnityEngine.SceneManagement;

using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{

    public class WinGameManager : MonoBehaviour
    {
        /// <summary>
        /// Server date time not update acc to current local player date time 
        /// </summary>
        public DateTime updatedServerTime;
        /// <summary>
        /// Sum of the stakes in the stored multi-bets. It is reset only when a non-empty bet array
        /// arrives, and the report screen adds it to the server's sale figure.
        /// </summary>
        public double localBetAmount;
        public static WinGameManager instance;
        [SerializeField] private WinBettingHandller _bettingHandller;
        private TimerScript _timerObject;
        private Flags _flags = new Flags();
        /// <summary>
        /// Last state string from a table message. It keeps its previous value when a message has
        /// no game state, and "betting" is the only value checked.
        /// </summary>
        private string _currentGameState { get; set; }
        [SerializeField] TMP_Text remainingTime;
        [SerializeField] private TMP_Text lastTransactionText;
        [SerializeField] private TMP_Text lastPointsText;
        /// <summary>
        /// Compared with the timer's remaining time in OnCountDownFound, in the same unit.
        /// </summary>
        [SerializeField] private int betLockTime;
        [SerializeField] private DrawTimeData _drawTimeData;
        [SerializeField] private List<MultiBetData> _multiBetdata = new List<MultiBetData>();
        /// <summary>
        /// Built from the latest successful bet response. FindAdvanceBetsAndSendToPrint reads its
        /// ticket id, so it must be set before that call.
        /// </summary>
        private PrintingData _lastPrintData;
        /// <summary>
        /// Keeps LoadMainMenu from starting a second leave coroutine while one is running.
        /// </summary>
        private bool isDisconectRoutineRunning;

        private void Awake()
        {
            instance = this;
        }
        // Start is called before the first frame update
        private void Start()
        {
            remainingTime.text = "";
            SocketController.instance.ConnectToTable();
            // The timer is parented under this object, and its ticks go to OnCountDownFound.
            _timerObject = GameManager.instance.SpawnTimer();
            _timerObject.transform.parent = transform;
            _timerObject.SetCallBackMethod(OnCountDownFound);
            _drawTimeData.ResetText();
            _drawTimeData.userNameText.text = PlayerDataManager.GetPlayerGameDetails().userName;
        }

        public Flags GetFlags()
        {
            return _flags;
        }

        /// <summary>
        /// The balance is refetched on every reconnect attempt. IsJustEnterOrResume is raised only
        /// on success.
        /// </summary>
        public void OnReconnected(bool isSuccess, string errorMessage, bool isReconnectedAtSartup)
        {
            PlayerDataManager.FetchUserBalance();
            if (isSuccess)
            {
                GetFlags().IsJustEnterOrResume = true;
            }
        }

        public void OnTableMessageFound(string resp)
        {
            JsonData rawData = JsonUtility.ParseIntoJsonObject(resp);
            // Messages for other rooms are dropped by comparing room ids as strings.
            if (rawData["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString())
            {
                return;
            }

            // Only messages whose success value is at least one are processed.
            if (JsonUtility.IsSuccessValueGreaterThanOrEqualsToOne(rawData))
            {
                TableMessageData data = JsonUtility.ParseIntoObject<TableMessageData>(JsonUtility.ExtractData(rawData).ToJson());

                //update the date time first
                UpdateCurrentServerDateTime(DateTime.Parse(data.currentDateTime));

                if (data != null)

                {
                    // The player object goes through OnPlayerObjectFound, which checks the room id
                    // again before storing bets.
                    if (JsonUtility.ExtractData(rawData).Keys.Contains("playerObj"))
                    {
                        OnPlayerObjectFound(JsonUtility.ExtractData(rawData)["playerObj"].ToJson());
                    }

                    if (data.gameState != null)
                    {
                        _currentGameState = data.gameState.state;
                    }

                    if (WinGameHistoryUiManager.instance != null)
                    {
                        WinGameHistoryUiManager.instance.SetResultHistory(data.resultHistory);
                    }


                    // Slot start and end are read from the raw JSON path roomDetails.currentSlot,
                    // not from the parsed object.
                    if (data.time != null && data.roomDetails != null)
                    {
                        DateTime startSlotTime = DateTime.Parse(JsonUtility.ExtractData(rawData)["roomDetails"]["currentSlot"]["startSlotTime"].ToString());
                        DateTime endSlotTime = DateTime.Parse(JsonUtility.ExtractData(rawData)["roomDetails"]["currentSlot"]["endSlotTime"].ToString());
                        _drawTimeData.SetTime(startSlotTime, endSlotTime);
                    }


                    // The countdown is only pushed to the timer while the state is "betting".
                    if (data.time != null && data.roomDetails != null && _currentGameState == "betting")
                    {

                        _timerObject.UpdateCountDown(data, false);
                    }

                    // Betting opens only while the state is "betting" and no bet has been
                    // submitted. Any other message locks betting and clears the placed bets on the
                    // field.
                    if (!GetFlags().IsBetSubmited && _currentGameState == "betting")
                    {
                        WinBettingHandller.instance.ToggleBetting(true);
                    }
                    else
                    {
                        WinBettingHandller.instance.ToggleBetting(false);

                        WinBettingHandller.instance.GetBettingField().ClearBets();
                    }
                }
            }
        }

        /// <summary>
        /// The new time is passed to three other UI singletons, so all of them must exist when a
        /// table message arrives.
        /// </summary>
        public void UpdateCurrentServerDateTime(DateTime m_currentDateTime)
        {
            updatedServerTime = m_currentDateTime;
            AdvanceDrawUiManager.instance.GetServerDateTime(m_currentDateTime);
            WinResultHistoryUiManager.instance.GetServerDateTime(m_currentDateTime);
            PlayerUiManager.instance.GetServerDateTime(m_currentDateTime);
        }

        public List<MultiBetData> GetMultiBets()
        {
            return _multiBetdata;
        }

        /// <summary>
        /// The stored list is rebuilt only when "betArray" exists and its string form is longer
        /// than two characters; otherwise the list and the total are left alone. Entries with zero
        /// stake are skipped. For example, stakes 0, 10 and 5 give two entries and a local total of
        /// 15. Each entry takes the current draw-time label text as its draw time.
        /// </summary>
        public void StoreMultiBetDat(JsonData data)
        {
            if (data.Keys.Contains("betArray") && data["betArray"] != null && data["betArray"].ToString().Length > 2)
            {
                localBetAmount = 0;
                if (_multiBetdata == null)
                {
                    _multiBetdata = new List<MultiBetData>();
                }
                _multiBetdata.Clear();

                string currentDrawTime = _drawTimeData.drawTimeText.text;
                for (int index = 0; index < data["betArray"].Count; index++)
                {
                    double totalBet = double.Parse(data["betArray"][index]["totalBet"].ToString());
                    if (totalBet > 0)
                    {
                        List<BetHistory> betHistories = BetUtility.ParseServerGivenBetData(data["betArray"][index]["betData"]);
                        MultiBetData multiBetData = new MultiBetData(
                            data["betArray"][index],
                            totalBet,
                            betHistories,
                            data["betArray"][index]["multiplier"].ToString(),
                            currentDrawTime
                        );
                        multiBetData.drawTime = _drawTimeData.drawTimeText.text;
                        _multiBetdata.Add(multiBetData);
                        localBetAmount += multiBetData.totalBet;
                    }
                }
            }
        }

        /// <summary>
        /// Bets are stored only when a printing manager exists in the scene.
        /// </summary>
        public void OnPlayerObjectFound(string serverResponse)
        {
            JsonData rawData = JsonMapper.ToObject(serverResponse);
            if (rawData["roulleteRoomId"].ToString() != GameManager.instance.GetCurrentRoomData().roulleteRoomId.ToString())
            {
                return;
            }
            if (PrintingManager.instance != null)
            {
                StoreMultiBetDat(rawData);
            }
        }

        /// <summary>
        /// Prints a ticket for every advance slot whose associateHandId contains the last ticket
        /// id, reusing its stake, time, bets and multiplier with that slot's own draw time.
        /// </summary>
        private void FindAdvanceBetsAndSendToPrint(JsonData data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                string currentHandId = data[index]["handId"].ToString();
                // This is a substring match on the associated hand id, so every slot that lists
                // the last ticket is printed.
                if (data[index]["associateHandId"].ToString().Contains(_lastPrintData.ticketId))
                {
                    PrintingData printingData = new PrintingData();
                    printingData.ticketId = currentHandId;
                    printingData.ticketTime = _lastPrintData.ticketTime;
                    printingData.drawTime = data[index]["slotEndDatetime"].ToString();
                    printingData.totalBet = _lastPrintData.totalBet;
                    printingData.winAmt = "-";
                    printingData.betHistory = _lastPrintData.betHistory;
                    printingData.multiplier = _lastPrintData.multiplier;
                    PrintingManager.instance.TakePrint(printingData);
                }
            }
        }


        /// <summary>
        /// An empty response is ignored. On success the wallet total is overwritten from the
        /// response. Ticket data is recorded only when a printing manager exists and the response
        /// has a bet. A normal bet prints its ticket at once, while an advance bet prints one
        /// ticket per matching advance slot. isAdvanceBet is then cleared for the next submission.
        /// </summary>
        public void OnBetSubmitResponseFound(string serverResponse)
        {
            if (!string.IsNullOrEmpty(serverResponse))
            {
                JsonData rawData = JsonMapper.ToObject(serverResponse);
                if (JsonUtility.IsSuccess(rawData))
                {
                    PlayerDataManager.GetPlayerGameDetails().totalWallet = double.Parse(rawData["data"]["playerObj"]["wallet"]["totalWallet"].ToString());

                    if (PrintingManager.instance != null && rawData["data"]["playerObj"]["bet"] != null)
                    {
                        StoreMultiBetDat(rawData["data"]["playerObj"]);
                        var totalBet = double.Parse(rawData["data"]["playerObj"]["bet"]["totalBet"].ToString());
                        var betHistories = BetUtility.ParseServerGivenBetData(rawData["data"]["playerObj"]["bet"]["betData"]);
                        var time = DateTime.Parse(rawData["data"]["playerObj"]["bet"]["dateTime"].ToString());
                        _lastPrintData = new PrintingData();
                        _lastPrintData.ticketId = rawData["data"]["playerObj"]["handId"].ToString();
                        // Ticket time uses a day/month/two-digit-year date and a 12-hour clock
                        // with an AM/PM designator.
                        _lastPrintData.ticketTime = time.ToString("dd/MM/yy hh:mm:ss tt");
                        _lastPrintData.totalBet = UIUtility.MakeString(totalBet);
                        _lastPrintData.winAmt = "--";
                        _lastPrintData.betHistory = betHistories;
                        _lastPrintData.multiplier = rawData["data"]["playerObj"]["bet"]["multiplier"].ToString();
                        _lastPrintData.drawTime = _drawTimeData.drawTimeText.text;
                        if (!WinBettingHandller.instance.isAdvanceBet)
                        {
                            PrintingManager.instance.TakePrint(_lastPrintData);
                        }
                        lastTransactionText.text = _lastPrintData.ticketId;
                        lastPointsText.text = _lastPrintData.totalBet;
                        PlayerDataManager.FetchUserBalance();

                        //check if advance slot available
                        if (rawData["data"]["playerObj"].Keys.Contains("advanceBetSlots") && rawData["data"]["playerObj"]["advanceBetSlots"] != null)
                        {
                            FindAdvanceBetsAndSendToPrint(rawData["data"]["playerObj"]["advanceBetSlots"]);
                        }
                        WinBettingHandller.instance.isAdvanceBet = false;
                    }
                }
                else
                {
                    // Errors whose message contains "already", in any case, are suppressed. Any
                    // other error shows the message and returns to the main menu when it is
                    // dismissed.
                    if (!JsonUtility.GetMessage(rawData).ToLower().Contains("already"))
                    {

                        WinGameUiManager.instance.ShowMessage("Unable to submit bet : " + JsonUtility.GetMessage(rawData), () =>
                         {
                             LoadMainMenu();
                         });
                    }
                }
            }
        }

        public PrintingData GetLastPrintData()
        {
            return _lastPrintData;
        }

        /// <summary>
        /// Betting locks once remaining time reaches the lock time. For example, with betLockTime
        /// 10, a remaining time of 10 already locks it.
        /// </summary>
        public void OnCountDownFound(ProcessedTimeData m_processTimeData)
        {
            remainingTime.text = CommonUtility.ParseRemainingTime(m_processTimeData.remainingTime);
            if (m_processTimeData.remainingTime <= betLockTime)
            {
                WinBettingHandller.instance.ToggleBetting(false);
            }
        }

        public void LoadMainMenu()
        {
            if (!isDisconectRoutineRunning)
            {
                StartCoroutine(WaitAndCloseConnection());
            }
        }

        /// <summary>
        /// Pending socket responses are cleared before the leave request is sent. The scene change
        /// waits until the leave callback sets the local flag.
        /// </summary>
        private IEnumerator WaitAndCloseConnection()
        {
            isDisconectRoutineRunning = true;
            bool isLeaveRoomRoutineEnded = false;

            if (SocketController.instance != null)
            {
                SocketController.instance.ClearAllPendingResponse();
                SocketController.instance.SendLeaveMatchRequest((isSuccessLeaveProcess) =>
                {
                    isLeaveRoomRoutineEnded = true;
                });
            }
            yield return new WaitUntil(() => isLeaveRoomRoutineEnded);
            isDisconectRoutineRunning = false;
            GameManager.instance.LoadScene(Scenes.MainMenu);
        }

        [Serializable]
        public class DrawTimeData
        {
            public TMP_Text drawTimeText;
            public TMP_Text drawDateText;
            public TMP_Text userNameText;
            public TMP_Text slotStartTimeText;

            /// <summary>
            /// The draw time and date come from the slot end, and the start label from the slot
            /// start. Times use a 12-hour clock.
            /// </summary>
            public void SetTime(DateTime drawStartDateTime, DateTime drawEndDateTime)
            {
                drawTimeText.text = drawEndDateTime.ToString("hh:mm tt");
                drawDateText.text = drawEndDateTime.ToString("dd-MMM-yyyy");
                slotStartTimeText.text = drawStartDateTime.ToString("hh:mm tt");
            }

            public void ResetText()
            {
                drawTimeText.text = drawDateText.text = slotStartTimeText.text = "";
            }
        }
    }


    [Serializable]
    public class MultiBetData
    {
        public string handId;
        public double totalBet;
        public string dateTime;
        public List<BetHistory> betHistories;
        public string drawTime;
        public bool isAdvanceBet;
        public string multiplier;
        /// <summary>
        /// Parses drawTime on every read. drawTime holds the draw-time label text stored at
        /// creation.
        /// </summary>
        public DateTime parsedDrawTime
        {
            get
            {
                return DateTime.Parse(drawTime);
            }
        }

        /// <summary>
        /// Builds an entry from one server betArray item: hand id and date-time come from the JSON,
        /// and isAdvanceBet stays false.
        /// </summary>
        public MultiBetData(JsonData data, double m_totalBet, List<BetHistory> m_betHistories, string m_multiplier, string m_drawTime)
        {
            handId = data["handId"].ToString();
            dateTime = data["dateTime"].ToString();
            drawTime = m_drawTime;
            totalBet = m_totalBet;
            betHistories = m_betHistories;
            multiplier = m_multiplier;
        }
        /// <summary>
        /// Builds an advance-slot entry. It is the only constructor that sets isAdvanceBet, and it
        /// leaves multiplier null.
        /// </summary>
        public MultiBetData(string m_handId, double m_totalBet, string m_dateTime, string m_advanceDrawTime, List<BetHistory> m_betHistories)
        {
            isAdvanceBet = true;
            handId = m_handId;
            dateTime = m_dateTime;
            drawTime = m_advanceDrawTime;
            totalBet = m_totalBet;
            betHistories = m_betHistories;
        }
        public MultiBetData()
        {
        }
    }
}
