/*
 * Shows the player's ticket history for the current roulette room in one shared scroll container,
 * with three views: ordinary tickets, advance-bet tickets and a points report. Opening the screen
 * or switching view resets the record offset, clears the container and posts a web request. The
 * request's callback either builds rows from the JSON reply or shows an error message. In ordinary
 * mode the first page also adds the multi-bets held by WinGameManager and a separate list of loss
 * entries. Each row's copy, print, claim or cancel buttons capture that row's own data. Claims and
 * cancels go out over the socket, and their results come back through public callbacks that remove
 * the stored row and refetch the balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using Newtonsoft.Json;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{
    /// <summary>
    /// Awake stores this component in the static instance field, replacing any earlier one, and the
    /// public callbacks below act on the rows and state this instance holds.
    /// </summary>
    public class WinBetHistoryUiManager : MonoBehaviour
    {
        // Constants.
        private const int MAX_RECORDS_PER_PAGE = 20;
        
        //Public Varibales
        public static WinBetHistoryUiManager instance;

        //Private variables
        [SerializeField] private GameObject _loadingScreen;
        /// <summary>
        /// One row prefab is used for server tickets, loss entries and local multi-bets. Its
        /// children are found by name (SrNo, HandId, TicketTime, Play, DrawTime, copy,
        /// Layout/Print, Layout/Claim, Layout/Cancel), so renaming them in the prefab makes the
        /// Find calls return null.
        /// </summary>
        [SerializeField] private GameObject _elementPrefab;
        /// <summary>
        /// Appended after a full page; clicking it removes itself and fetches the next offset.
        /// </summary>
        [SerializeField] private GameObject _loadMorePrefab;
        /// <summary>
        /// Root of the whole screen; the claim callback also checks it and drops replies while the
        /// screen is hidden.
        /// </summary>
        [SerializeField] private GameObject screenObj;
        /// <summary>
        /// Report view row; each successful report reply spawns one.
        /// </summary>
        [SerializeField] private GameObject _reportPrefab;
        /// <summary>
        /// Header shown only in the report view; every other path hides it.
        /// </summary>
        [SerializeField] private GameObject _title2Object;
        /// <summary>
        /// Shared by all three views. It is emptied on every view switch, on offset 0, and once it
        /// holds 150 or more children.
        /// </summary>
        [SerializeField] private Transform _container;
        [SerializeField] private Button _otherBetsButton;
        [SerializeField] private Button _advanceBetButton;
        [SerializeField] private Button _reportButton;
        /// <summary>
        /// Chooses the ticket endpoint and which JSON field names ShowHistory reads. It is read
        /// when the reply arrives, not when the request is sent.
        /// </summary>
        [SerializeField] private bool _isAdvanceBet;

        /// <summary>
        /// The popup and its container are only closed and emptied, by OnClickOnBackButton.
        /// </summary>
        [SerializeField]private GameObject _betHistoryPopup;
        [SerializeField]private Transform _bethistoryContainer1;
        [SerializeField]private GameObject _betDataPrefab;

        /// <summary>
        /// Toast shown for one second after a copy; it needs a child named Text.
        /// </summary>
        [SerializeField] private GameObject ticketIdTextObj;
        /// <summary>
        /// Each row's copy button points this at that row's HandId text before copying, so the
        /// clipboard gets the last clicked row's ticket id.
        /// </summary>
        public TMP_Text ticketIDText;
       
        //Private un exposed variables.
        private int _pageNo;
        /// <summary>
        /// Serial number of the last server row drawn by ShowHistory. Loss rows continue from it:
        /// with 3 multi-bets and 20 server rows on the first page it is 23, so loss rows read 24,
        /// 25…. If the loss reply lands first, the previous value is used (0 on a fresh instance).
        /// </summary>
        private int lastIndex;
        /// <summary>
        /// Stake taken off WinGameManager.localBetAmount when a cancel is confirmed. SpawnMultiBets
        /// writes it per row and each Cancel click writes it again.
        /// </summary>
        private double betAmt;
        /// <summary>
        /// Only one pending claim row is held; a newer claim replaces it, and the next successful
        /// claim reply destroys whichever row is stored.
        /// </summary>
        private GameObject _lastClaimTicket;
        /// <summary>
        /// Set by CancelTicket; OnTicketCanceled does nothing until it is true.
        /// </summary>
        private bool isCancelingTicket;
        private GameObject _lastCancelingTicketObj;
        
        /// <summary>
        /// ToggleScreen(false) only deactivates screenObj, so no request is sent at load.
        /// </summary>
        private void Awake()
        {
            instance = this;
            ToggleScreen(isShow: false);
        } // Awake method ends.

        /// <summary>
        /// The button of the active view is non-interactable. The starting view is ordinary
        /// tickets, matching what ToggleScreen(true) sets.
        /// </summary>
        private void Start()
        {
            _otherBetsButton.interactable = false;
            _advanceBetButton.interactable = true;
            _reportButton.interactable = true;
            _title2Object.SetActive(false);
        } // Start method ends.


        #region Switch Between Screen Code

        /// <summary>
        /// Resetting the offset to 0 makes FetchGameHistory clear the container again. In ordinary
        /// mode it also makes ShowHistory reload the multi-bets and FetchGameHistory request the
        /// loss entries. The chosen view's button is disabled and the other two are enabled.
        /// </summary>
        public void SwitchBetweenScreen(bool isAdvanceBet)
        {
            _isAdvanceBet = isAdvanceBet;
            _pageNo = 0;

            CommonUtility.DeleteAllChild(_container);
            if (isAdvanceBet)
            {
                _advanceBetButton.interactable = false;
                _otherBetsButton.interactable = true;
                _reportButton.interactable = true;
            }
            else
            {
                _otherBetsButton.interactable = false;
                _advanceBetButton.interactable = true;
                _reportButton.interactable = true;
            }

            _title2Object.SetActive(false);
            FetchGameHistory();
        }

        #endregion

        #region Functions for Report And Revert Report

        /// <summary>
        /// Runs as a coroutine so the toast can be hidden after a second without blocking the
        /// frame.
        /// </summary>
        public void CopyTicketID()
        {
            StartCoroutine(CopyTicketIdTextRoutine());
        }

        private IEnumerator CopyTicketIdTextRoutine()
        {
            // systemCopyBuffer is Unity's system clipboard.
            GUIUtility.systemCopyBuffer = ticketIDText.text;
            ticketIdTextObj.SetActive(true);
            ticketIdTextObj.transform.Find("Text").GetComponent<TMP_Text>().text = "Ticket Id Copied!";
            // A second copy within this second starts another coroutine, and the first one's hide
            // can close the new toast early.
            yield return new WaitForSeconds(1f);
            ticketIdTextObj.SetActive(false);
        } // CopyTicketIdText ends.
        
        #endregion

        /// <summary>
        /// Only the room id is posted, with no offset or limit, so the whole loss list arrives in
        /// one reply and is appended behind whatever rows are already in the container.
        /// </summary>
        public void ShowLossHistory()
        {
            var requestData = new { roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId };
            WebServices.instance.SendWebRequest(RequestParameters
                .PostRequest(WebRequestKey.GetGameLossEntries,
                    JsonUtility.ParseIntoString(requestData),
                    OnLossHistoryResponseFound));
        }
        
        /// <summary>
        /// On a transport error the message is shown. A reply whose success field is not "1" adds
        /// nothing and shows nothing.
        /// </summary>
        public void OnLossHistoryResponseFound(ResponseData responseData)
        {
            if (!responseData.IsResponseFound(out var errorRes))
            {
                WinGameUiManager.instance.ShowMessage(errorRes);
                
                return;
            }
            JsonData responseJson = JsonUtility.ParseIntoJsonObject(responseData.response);
            // Compares the text of the success field with "1", unlike the other callbacks, which
            // use JsonUtility.IsSuccess.
            if (responseJson["success"].ToString() == "1")
            {
                
                for (int i=0; i < responseJson["data"].Count; i++)
                {
                    GameObject m_gameObj = Instantiate(_elementPrefab, _container);
                    DateTime dateTimeObj =
                        DateTime.Parse(
                            responseJson["data"][i]["created"].ToString());

                    // Nested roomDetails and betData values are re-serialized, passed through
                    // ConvertToValidJson and parsed again before their own fields can be indexed.
                    JsonData roomDetails =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(responseJson["data"][i]["roomDetails"].ToJson()));
                    JsonData data =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(responseJson["data"][i]["betData"].ToJson()));
                
                    // The parse result is not kept; PrintHistory parses the same data again when
                    // Print is clicked.
                    BetUtility.ParseServerGivenBetData(data["betData"]);
                    string multiplier = "2" ;
                    double winAmt = 0;
                
                    // winAmount is optional; a missing or null value leaves 0, which is passed to
                    // the print already formatted.
                    if (responseJson["data"][i].Keys.Contains("winAmount") &&
                        responseJson["data"][i]["winAmount"] != null)
                    {
                        winAmt = double.Parse(responseJson["data"][i]["winAmount"].ToString());
                    }

                    // Numbering continues from lastIndex, e.g. lastIndex 23 and i 0 give 24.
                    m_gameObj.transform.Find("SrNo").GetComponent<TMP_Text>().text = (lastIndex + i + 1).ToString() ?? "";
                    m_gameObj.transform.Find("HandId").GetComponent<TMP_Text>().text =responseJson["data"][i]["uniqueId"].ToString();
                    m_gameObj.transform.Find("TicketTime").GetComponent<TMP_Text>().text = dateTimeObj.ToString("dd/MM/yy hh:mm:ss tt");
                    m_gameObj.transform.Find("Play").GetComponent<TMP_Text>().text = responseJson["data"][i]["playBetAmount"].ToString();
                    // Draw time comes from the end of the room's current slot stored with the
                    // entry.
                    DateTime drawTime =
                        DateTime.Parse(roomDetails["currentSlot"]["endSlotTime"].ToString());

                    m_gameObj.transform.Find("DrawTime").GetComponent<TMP_Text>().text = drawTime.ToString("hh:mm tt");


                    
                    // m_gameObj is declared inside the loop, so each listener reads its own row's
                    // HandId.
                    m_gameObj.transform.Find("copy").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ticketIDText = m_gameObj.transform.Find("HandId").GetComponent<TMP_Text>();
                        CopyTicketID();
                    });

                    // Print is hidden and then shown again and Cancel stays hidden. Claim is not
                    // touched, so it keeps the prefab's state.
                    m_gameObj.transform.Find("Layout/Print").gameObject.SetActive(false);
                    m_gameObj.transform.Find("Layout/Cancel").gameObject.SetActive(false);
                    
                    
                    m_gameObj.transform.Find("Layout/Print").gameObject.SetActive(true);
                    // data, dateTimeObj, winAmt and drawTime are loop-body locals, so each Print
                    // button prints its own entry.
                    m_gameObj.transform.Find("Layout/Print").GetComponent<Button>().onClick
                        .AddListener(() =>
                        {
                            PrintHistory(data, dateTimeObj,
                                UIUtility.MakeString(winAmt),
                                drawTime.ToString("hh:mm"), multiplier);
                        });
                }
            }
        }

        /// <summary>
        /// Requests one page at the current offset. The container is cleared at offset 0 or once it
        /// holds 150 or more children; otherwise new rows append, e.g. offset 40 with 45 children
        /// keeps them.
        /// </summary>
        private void FetchGameHistory()
        {
            if (_container.childCount >= 150 || _pageNo == 0)
            {
                CommonUtility.DeleteAllChild(_container);
            }

            // OnServerResponseFound hides this again whether the reply succeeds or fails.
            _loadingScreen.SetActive(true);
            // All values are sent as strings; start is the record offset, not a page number.
            var request = new
            {
                roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId,
                start = _pageNo.ToString(),
                limit = MAX_RECORDS_PER_PAGE.ToString()
            };
            // Both endpoints reply to OnServerResponseFound, which reads fields according to
            // _isAdvanceBet at that time.
            if (_isAdvanceBet)
            {
                WebServices.instance.SendWebRequest(RequestParameters
                    .PostRequest(WebRequestKey.GetAdvanceBetTickets,
                        JsonUtility.ParseIntoString(request),
                        OnServerResponseFound));
            }
            else
            {
                
                WebServices.instance.SendWebRequest(RequestParameters
                    .PostRequest(WebRequestKey.GetListOfTickets,
                        JsonUtility.ParseIntoString(request),
                        OnServerResponseFound));
                // Loss entries are requested with the first page only, in normal mode, and
                // are added to the same container. Their callback never touches the loading
                // screen.
                if (_pageNo == 0)
                {
                    ShowLossHistory();
                }
            }
        }

        /// <summary>
        /// Disables the Report button and enables the other two. The offset reset makes
        /// FetchReportHistory clear the container.
        /// </summary>
        public void SwitchToReport()
        {
            _pageNo = 0;
            CommonUtility.DeleteAllChild(_container);
            _title2Object.SetActive(true);
            _otherBetsButton.interactable = true;
            _advanceBetButton.interactable = true;
            _reportButton.interactable = false;
            FetchReportHistory();
            
        }
        
        /// <summary>
        /// The report request carries no offset, so the report view has no load-more paging.
        /// </summary>
        private void FetchReportHistory()
        {
            if (_container.childCount >= 150 || _pageNo == 0)
            {
                CommonUtility.DeleteAllChild(_container);
            }
        _loadingScreen.SetActive(true);
            var onlineReportRequest = new { roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId };
            WebServices.instance.SendWebRequest(RequestParameters
                    .PostRequest(WebRequestKey.GetReportData, JsonUtility.ParseIntoString(onlineReportRequest),
                        OnReportFound));
        }

        #region Functions for Show History.
        
        /// <summary>
        /// Showing always restarts at the ordinary view with offset 0. Hiding only deactivates the
        /// root and leaves rows and state in place until the next show clears them.
        /// </summary>
        public void ToggleScreen(bool isShow)
        {
            screenObj.SetActive(isShow);
            if (isShow)
            {
                _otherBetsButton.interactable = false;
                _advanceBetButton.interactable = true;
                _reportButton.interactable = true;
                _title2Object.SetActive(false);
                _isAdvanceBet = false;
                _pageNo = 0;
                FetchGameHistory();
            }
        } // ToggleScreen ends.

        /// <summary>
        /// Net is sales minus winnings, e.g. playBetAmount 500 and winAmount 320 show Net 180. The
        /// print text is built once here and captured by the Print listener.
        /// </summary>
        private void SpawnReportHistory(Report report)
        {
            GameObject m_gameObj = Instantiate(_reportPrefab, _container);
            
            m_gameObj.transform.Find("SrNo").GetComponent<TMP_Text>().text = 1.ToString() ?? "";
            m_gameObj.transform.Find("Sale").GetComponent<TMP_Text>().text = report.data.playBetAmount.ToString() ?? "";
            m_gameObj.transform.Find("Win").GetComponent<TMP_Text>().text = report.data.winAmount.ToString() ?? "";
            double netAmount = report.data.playBetAmount - report.data.winAmount;
            m_gameObj.transform.Find("Net").GetComponent<TMP_Text>().text = netAmount.ToString() ?? "";
            
            // Plain text with newline separators, handed as is to PrintReports.
            string ticket = "Point Summery" + "\n" + "Login Id:-" +
                            (report.data.userName) + "\n" +
                            "------------------------" + "\n" +"Name " + report.data.userName + "\n" +
                            "Sales Points " + report.data.playBetAmount.ToString() + "\n" +
                            "Winning Points " + report.data.winAmount.ToString() + "\n" +"Net Points " + netAmount.ToString();
            m_gameObj.transform.Find("Print").GetComponent<Button>().onClick.AddListener(() =>
            {
                PrintingManager.instance.PrintReports(ticket);
            } );
        }
        
        /// <summary>
        /// Rows for multi-bets held locally by WinGameManager, numbered from 1 by list position
        /// regardless of the offset. These rows hide Claim and show Cancel, and show Print only off
        /// Android.
        /// </summary>
        private void SpawnMultiBets(List<MultiBetData> m_multiBets)
        {
            for (int i = 0; i < m_multiBets.Count; i++)
            {
                // index and betData are fresh per iteration, so the lambdas capture this row's
                // values rather than the final loop counter.
                var index = i;
                var betData = m_multiBets[index];

                GameObject m_gameObj = Instantiate(_elementPrefab, _container);
                var ticketId = m_multiBets[index].handId;

                // These rows turn on their background Image; server and loss rows leave it as the
                // prefab has it.
                m_gameObj.GetComponent<Image>().enabled = true;
                DateTime dateTimeObj =
                    DateTime.Parse(
                        m_multiBets[index].dateTime);

                // Advance multi-bets hold a parseable draw time shown as hh:mm tt; the others show
                // the stored drawTime text unchanged.
                if (m_multiBets[index].isAdvanceBet)
                {
                    DateTime drawTime = DateTime.Parse(m_multiBets[index].drawTime);
                    m_gameObj.transform.Find("DrawTime").GetComponent<TMP_Text>().text =
                        drawTime.ToString("hh:mm tt");
                }
                else
                    m_gameObj.transform.Find("DrawTime").GetComponent<TMP_Text>().text = m_multiBets[index].drawTime;

                m_gameObj.transform.Find("SrNo").GetComponent<TMP_Text>().text = (index + 1).ToString() ?? "";
                m_gameObj.transform.Find("HandId").GetComponent<TMP_Text>().text =ticketId;
                m_gameObj.transform.Find("TicketTime").GetComponent<TMP_Text>().text = dateTimeObj.ToString("dd/MM/yy hh:mm:ss tt");
                // After the loop this holds the stake of the last row spawned.
                betAmt = m_multiBets[index].totalBet;
                m_gameObj.transform.Find("Play").GetComponent<TMP_Text>().text = UIUtility.MakeString(m_multiBets[index].totalBet);
                m_gameObj.transform.Find("Layout/Claim").gameObject.SetActive(false);
                m_gameObj.transform.Find("Layout/Cancel").gameObject.SetActive(true);

                m_gameObj.transform.Find("copy").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ticketIDText = m_gameObj.transform.Find("HandId").GetComponent<TMP_Text>();
                    CopyTicketID();
                });
                
                // CancelTicket only sends the socket event; the row is removed later in
                // OnTicketCanceled.
                m_gameObj.transform.Find("Layout/Cancel").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CancelTicket(m_gameObj, ticketId);
                    // The local bet total is reduced by this stake once the server confirms the
                    // cancel.
                    betAmt = betData.totalBet;
                    
                });
                
                // On Android the Print button keeps its prefab state and gets no listener.
                if (Application.platform != RuntimePlatform.Android)
                {
                    m_gameObj.transform.Find("Layout/Print").gameObject.SetActive(true);
                    m_gameObj.transform.Find("Layout/Print").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        PrintHistory(betData);
                    });
                }
            }
        }

        /// <summary>
        /// Builds rows from a successful ticket page. filledRecord starts at the offset, and on the
        /// first ordinary page it also counts the multi-bets spawned before the server rows: 3
        /// multi-bets give server rows 4, 5…; offset 20 gives rows 21 to 40.
        /// </summary>
        private void ShowHistory(JsonData data)
        {
            // The first page's rows were cleared when it was fetched, so loss rows that came back
            // before this reply stay.
            if (_container.childCount >= 150)
            {
                CommonUtility.DeleteAllChild(_container);
            }

            var filledRecord = _pageNo;
            if (_pageNo == 0 && !_isAdvanceBet)
            {
                var multiBets = WinGameManager.instance.GetMultiBets();
                if (multiBets != null)
                {
                    // List.Reverse reorders the returned list object in place before its rows are
                    // spawned.
                    multiBets.Reverse();
                    filledRecord = filledRecord + multiBets.Count;
                    SpawnMultiBets(multiBets);
                }
            }

            if (_isAdvanceBet)
            {
                List<WinBettingHandller.AdvanceBetData> m_advanceBetHistory =
                    JsonConvert.DeserializeObject<List<WinBettingHandller.AdvanceBetData>>(JsonUtility.ExtractData(data).ToJson());
                m_advanceBetHistory.OrderBy(o => o.slotEndDatetime).ToList();
            }

            // Each element of data["data"] becomes one row, added after any rows already in the
            // container.
            for (int i = 0; i < data["data"].Count; i++)
            {
                GameObject m_gameObj = Instantiate(_elementPrefab, _container);

                DateTime dateTimeObj =
                    DateTime.Parse(
                        data["data"][i]["created"].ToString());
                double winAmt = 0;

                if (data["data"][i].Keys.Contains("winAmount") && data["data"][i]["winAmount"] != null)
                {
                    winAmt = double.Parse(data["data"][i]["winAmount"].ToString());
                }

                var ticketId = "";
                // Placeholder only; both branches below overwrite it from the server data.
                var drawTime = DateTime.Now;
                var multiplier = data["data"][i]["multiplier"].ToString();

                // Advance rows read handId, bets, slotEndDatetime and totalBet. Ordinary rows read
                // uniqueId, betData, roomDetails.currentSlot.endSlotTime and playBetAmount.
                if (_isAdvanceBet)
                {
                    ticketId = data["data"][i]["handId"].ToString();
                    JsonData advanceBets =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(data["data"][i]["bets"].ToJson()));
                    drawTime = DateTime.Parse(data["data"][i]["slotEndDatetime"].ToString());
                    m_gameObj.transform.Find("Play").GetComponent<TMP_Text>().text = data["data"][i]["totalBet"].ToString();
                    BetUtility.ParseServerGivenBetData(advanceBets["betData"]);
                }
                else
                {
                    JsonData betData =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(data["data"][i]["betData"].ToJson()));
                    ticketId = data["data"][i]["uniqueId"].ToString();
                    JsonData roomDetails =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(data["data"][i]["roomDetails"].ToJson()));
                    JsonData currentSlot =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(roomDetails["currentSlot"].ToJson()));
                    drawTime = DateTime.Parse(currentSlot["endSlotTime"].ToString());
                    m_gameObj.transform.Find("Play").GetComponent<TMP_Text>().text = data["data"][i]["playBetAmount"].ToString();
                    BetUtility.ParseServerGivenBetData(betData["betData"]);
                }

                m_gameObj.transform.Find("SrNo").GetComponent<TMP_Text>().text = (filledRecord + i + 1).ToString() ?? "";
                m_gameObj.transform.Find("HandId").GetComponent<TMP_Text>().text =
                    ticketId;

                // Kept for OnLossHistoryResponseFound, which numbers loss rows after the last
                // server row.
                lastIndex = filledRecord + i + 1;

                m_gameObj.transform.Find("TicketTime").GetComponent<TMP_Text>().text =
                    dateTimeObj.ToString("dd/MM/yy hh:mm:ss tt");
                m_gameObj.transform.Find("DrawTime").GetComponent<TMP_Text>().text = drawTime.ToString("hh:mm tt");
                // Server rows never offer Cancel; only local multi-bet rows do.
                m_gameObj.transform.Find("Layout/Cancel").gameObject.SetActive(false);

                m_gameObj.transform.Find("copy").GetComponent<Button>().onClick.AddListener(() =>
                {
                    ticketIDText = m_gameObj.transform.Find("HandId").GetComponent<TMP_Text>();
                    CopyTicketID();
                });

                // Only rows with a positive win show Claim.
                if (winAmt > 0)
                {
                    m_gameObj.transform.Find("Layout/Claim").gameObject.SetActive(true);
                    // The listener captures this row and its ticket id, so each Claim button
                    // claims its own ticket.
                    m_gameObj.transform.Find("Layout/Claim").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ClaimTicket(m_gameObj, ticketId);
                    });
                }
                else
                {
                    m_gameObj.transform.Find("Layout/Claim").gameObject.SetActive(false);
                }

                // Both branches wire Print the same way and differ only in the field parsed: bets
                // for advance rows, betData for ordinary rows.
                if (_isAdvanceBet)
                {
                    JsonData betData =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(data["data"][i]["bets"].ToJson()));
                    m_gameObj.transform.Find("Layout/Print").gameObject.SetActive(true);
                    m_gameObj.transform.Find("Layout/Print").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        PrintHistory(betData, dateTimeObj,UIUtility.MakeString(winAmt),drawTime.ToString("hh:mm"),  multiplier);
                    });
                }

                else
                {
                    JsonData betData =
                        JsonUtility.ParseIntoJsonObject(
                            JsonUtility.ConvertToValidJson(data["data"][i]["betData"].ToJson()));
                    
                    m_gameObj.transform.Find("Layout/Print").gameObject.SetActive(true);
                    
                    m_gameObj.transform.Find("Layout/Print").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        PrintHistory(betData, dateTimeObj, UIUtility.MakeString(winAmt),drawTime.ToString("hh:mm"), multiplier);
                    });
                }
            }

            // Only a reply with a full page of rows gets a load-more button; a shorter reply ends
            // paging.
            if (data["data"].Count >= MAX_RECORDS_PER_PAGE)
            {
                var loadMoreObj = Instantiate(_loadMorePrefab, _container);
                loadMoreObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The button removes itself before the fetch, so the next page's rows take its
                    // place at the end and get a new button if that page is also full.
                    if (loadMoreObj != null)
                    {
                        Destroy(loadMoreObj);
                    }

                    // Advances by a page size, e.g. 0 to 20 to 40, matching the start value
                    // FetchGameHistory sends.
                    _pageNo = _pageNo + MAX_RECORDS_PER_PAGE;
                    FetchGameHistory();
                });
            }
        }
        
        /// <summary>
        /// data must hold betData, handId and totalBet. For advance rows it is the parsed bets
        /// field; for ordinary and loss rows it is the parsed betData field. isRePrinting marks the
        /// print as a copy of an earlier ticket.
        /// </summary>
        private void PrintHistory(JsonData data, DateTime dateTime,string winAmt, string m_drawTime, string m_multiplier)
        {
            
            var m_betHistory = BetUtility.ParseServerGivenBetData(data["betData"]);
            PrintingData printingData = new PrintingData();
            printingData.ticketId = data["handId"].ToString();
            printingData.ticketTime = dateTime.ToString("dd/MM/yy hh:mm:ss tt");
            printingData.totalBet = data["totalBet"].ToString();
            printingData.winAmt = winAmt;
            printingData.drawTime = m_drawTime;
            printingData.isRePrinting = true;
            printingData.betHistory = m_betHistory;
            printingData.multiplier = m_multiplier;
            PrintingManager.instance.TakePrint(printingData);
            Debug.LogError(data["totalBet"].ToString());
        }
        
        /// <summary>
        /// Prints a local multi-bet from its stored fields, with "-" as the win amount and the
        /// stored bet histories passed unparsed.
        /// </summary>
        private void PrintHistory(MultiBetData m_multiBetData)
        {
            PrintingData printingData = new PrintingData();
            printingData.ticketId = m_multiBetData.handId;
            printingData.ticketTime = m_multiBetData.dateTime;
            printingData.totalBet = UIUtility.MakeString(m_multiBetData.totalBet);
            printingData.winAmt = "-";
            printingData.drawTime = m_multiBetData.drawTime;
            printingData.isRePrinting = true;
            printingData.betHistory = m_multiBetData.betHistories;
            printingData.multiplier = m_multiBetData.multiplier;
            PrintingManager.instance.TakePrint(printingData);
        }

        /// <summary>
        /// The claim result comes back through OnClaimTicketSocketResponseFound, which destroys the
        /// row stored here on success.
        /// </summary>
        private void ClaimTicket(GameObject ticketObj, string ticketId)
        {
            var model = new { ticketId = ticketId };
            _lastClaimTicket = ticketObj;
            SocketController.instance.SendToSocketServer("claimTicket", JsonUtility.ParseIntoString(model));
        }

        /// <summary>
        /// Replies are ignored while the screen is hidden, so a row is only destroyed if it is
        /// still shown. The server's message is shown on both success and failure.
        /// </summary>
        public void OnClaimTicketSocketResponseFound(string socketResponse)
        {
            if (!screenObj.activeInHierarchy)
            {
                return;
            }

            JsonData data = JsonUtility.ParseIntoJsonObject(socketResponse);
            if (JsonUtility.IsSuccess(data))
            {
                if (_lastClaimTicket != null)
                {
                    Destroy(_lastClaimTicket);
                }
                
                //FETCH USER BALANCE.
                PlayerDataManager.FetchUserBalance();
            }

            WinGameUiManager.instance.ShowMessage(JsonUtility.GetMessage(data));
        }

        /// <summary>
        /// Sends the room id and ticket id over the socket; OnTicketCanceled later removes the row
        /// stored here.
        /// </summary>
        private void CancelTicket(GameObject ticketObj, string ticketID)
        {
            var request = new
            {
                roomId = GameManager.instance.GetCurrentRoomData().roulleteRoomId,
                ticketId = ticketID
            };

            _lastCancelingTicketObj = ticketObj;
            isCancelingTicket = true;
            SocketController.instance.SendToSocketServer("cancleBet",
                JsonUtility.ParseIntoString(request));
        }
        
        /// <summary>
        /// Reads no payload, so it acts on the row stored by the latest CancelTicket call.
        /// </summary>
        public void OnTicketCanceled()
        {
            // The row is removed, its stake taken off the local bet total and the balance
            // refetched only when a cancel was sent from this screen.
            if (isCancelingTicket)
            {
                if (_lastCancelingTicketObj != null)
                {
                    Destroy(_lastCancelingTicketObj);
                    // Subtracts betAmt, the stake recorded by the Cancel click, e.g.
                    // localBetAmount 300 and betAmt 100 leave 200.
                    WinGameManager.instance.localBetAmount = WinGameManager.instance.localBetAmount - betAmt;
                    
                    //FETCH USER BALANCE.
                    PlayerDataManager.FetchUserBalance();
                }
            }
        }
        
        /// <summary>
        /// Hides the loading screen before any check so it also closes on errors. The reply is
        /// parsed twice: once to test success, and once with Json.NET into the Report model.
        /// </summary>
        private void OnReportFound(ResponseData m_responseData)
        {
            _loadingScreen.SetActive(false);

            if (!m_responseData.IsResponseFound(out var errorRes))
            {
                WinGameUiManager.instance.ShowMessage(errorRes);
                return;
            }

            Debug.Log(m_responseData.response);
            var data = JsonUtility.ParseIntoJsonObject(m_responseData.response);
            if (JsonUtility.IsSuccess(data))
            {
                Report report = JsonConvert.DeserializeObject<Report>(m_responseData.response);
                SpawnReportHistory(report);
            }
            
        }
        
        /// <summary>
        /// Handles both ticket endpoints. The loading screen is hidden first, and a transport error
        /// only shows a message.
        /// </summary>
        private void OnServerResponseFound(ResponseData m_responseData)
        {
            _loadingScreen.SetActive(false);

            if (!m_responseData.IsResponseFound(out var errorRes))
            {
                WinGameUiManager.instance.ShowMessage(errorRes);
                return;
            }

            var data = JsonUtility.ParseIntoJsonObject(m_responseData.response);
            if (JsonUtility.IsSuccess(data))
            {
                ShowHistory(data);
            }
            else
            {
                // On a failed first ordinary page the local multi-bets are still listed, with no
                // server rows and no load-more button.
                if (!_isAdvanceBet && _pageNo == 0)
                {
                    var multiBets = WinGameManager.instance.GetMultiBets();
                    if (multiBets != null)
                    {
                        multiBets.Reverse();
                        SpawnMultiBets(multiBets);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so childCount stays the same
        /// during the loop and every child is removed.
        /// </summary>
        public void OnClickOnBackButton()
        {
            _betHistoryPopup.SetActive(false);
            for (int i = 0;i < _bethistoryContainer1.childCount;i++)
            {
                Destroy(_bethistoryContainer1.GetChild(i).gameObject);
            }
            
        }
    }
}
