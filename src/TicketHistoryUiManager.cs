/*
 * Lists the player's tickets for the current room in pages of 20, with the room's pending
 * multi-bets shown above them. Enabling the panel clears the list and requests the first page;
 * each server response adds its rows, and a full page adds a Load More button that raises the
 * start index and requests the next page. Multi-bet rows can be cancelled over the socket, and
 * ticket rows can be reprinted through PrintingManager.
 */
using System.Collections.Generic;
using UnityEngine;
using CasinoGames;
using TormeZo;
using TMPro;
using UnityEngine.UI;
using LitJson;
using System;
using JsonUtility = CasinoGames.JsonUtility;

public class TicketHistoryUiManager : MonoBehaviour
{
    public static TicketHistoryUiManager instance;
    const int MAX_RECORDS_PER_PAGE = 20;
    [SerializeField] Transform container;
    [SerializeField] GameObject prefabElement;
    [SerializeField] GameObject loadingScreen;
    [SerializeField] GameObject loadMoreObject;
    [SerializeField] TMP_Text messageText;
    /// <summary>
    /// Sent to the server as pageNo; it starts at 0 and each Load More click raises it by 20.
    /// </summary>
    int _startIndex = 0;
    /// <summary>
    /// The number of multi-bet rows above the server rows; ticket serial numbers are counted after
    /// it.
    /// </summary>
    int multiBetTotalCount = 0;

    List<GameObject> _listOfSpawnedMultiBet = new List<GameObject>();

    /// <summary>
    /// Resets the list, counters and loading screen each time the panel opens, so every opening
    /// starts again from the first page.
    /// </summary>
    void OnEnable()
    {
        instance = this;
        loadingScreen.SetActive(true);
        messageText.text = "";
        container.DeleteAllChild();
        _startIndex = 0;
        multiBetTotalCount = 0;

        FetchRecords();
    }

    void FetchRecords()
    {
        var requestBody = new
        {
            tableId = GameManager.instance.GetCurrentRoomData().roulleteRoomId,
            pageNo = _startIndex.ToString(),
            itemPerPage = MAX_RECORDS_PER_PAGE.ToString()
        };
        WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetListOfTickets,
                                              JsonUtility.ParseIntoString(requestBody),
                                              OnServerResponseFound));

    }

    void OnServerResponseFound(ResponseData m_responseData)
    {
        loadingScreen.SetActive(false);

        // An error message is shown only when the list is empty, so a failed Load More leaves the
        // rows already shown.
        if (!m_responseData.IsResponseFound(out string errorMessage))
        {
            if (container.childCount <= 0)
            {
                messageText.text = errorMessage;
            }
            return;
        }
        ShowHistory(m_responseData.response);
    }

    /// <summary>
    /// Entries can already be destroyed by a Cancel click, and Unity then compares them equal to
    /// null, hence the check.
    /// </summary>
    public void DestroyMultiBets()
    {
        for (int i = 0; i < _listOfSpawnedMultiBet.Count; i++)
        {
            if (_listOfSpawnedMultiBet[i] != null)
            {
                Destroy(_listOfSpawnedMultiBet[i]);
            }
        }
    }

    void SpawnMultiBetData(MultiBetData bet, int srNo)
    {
        GameObject gm = Instantiate(prefabElement, container);
        _listOfSpawnedMultiBet.Add(gm);

        gm.transform.Find("SrNo").GetComponent<TMP_Text>().text = srNo.ToString();
        gm.transform.Find("TotalBet").GetComponent<TMP_Text>().text = bet.totalBet.MakeString();
        gm.transform.Find("WinAmt").GetComponent<TMP_Text>().text = "";
        gm.transform.Find("DateTime").GetComponent<TMP_Text>().text = bet.dateTime;

        gm.transform.Find("Button").gameObject.SetActive(false);
        gm.transform.Find("Cancel").gameObject.SetActive(true);
        // Cancelling lowers the multi-bet count, sends the room and hand id under cancleBet and
        // removes the row; serial numbers of pages loaded later start one lower.
        gm.transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            multiBetTotalCount--;
            var requestBody = new
            {
                tableId = GameManager.instance.GetCurrentRoomData().roulleteRoomId,
                handId = bet.handId
            };
            SocketController.instance.SendToSocketServer("cancleBet", JsonUtility.ParseIntoString(requestBody));
            Destroy(gm);
        });
    }


    void ShowHistory(string serverResponse)
    {
        JsonData responseJson = JsonUtility.ParseIntoJsonObject(serverResponse);

        // On the first page, or once the list holds 200 or more rows, the list is cleared and the
        // multi-bets from InGameManager are added back before the server rows.
        if (_startIndex <= 0 || container.childCount >= 200)
        {
            container.DeleteAllChild();

            //Spawning Multi Bets
            List<MultiBetData> allMultiBets = InGameManager.instance.GetMultiBets();
            if (allMultiBets != null && allMultiBets.Count > 0)
            {
                // For Multi Bets
                DestroyMultiBets();
                multiBetTotalCount = allMultiBets.Count;
                for (int i = 0; i < allMultiBets.Count; i++)
                {
                    SpawnMultiBetData(allMultiBets[i], i + 1);
                }
            }
        }

        if (JsonUtility.IsSuccess(responseJson))
        {
            messageText.text = "";
            for (int i = 0; i < responseJson["data"].Count; i++)
            {
                // Serial numbers continue after the multi-bets: with 3 multi-bets and a start
                // index of 20, the first row of that page is 20 + 0 + 1 + 3 = 24.
                SpawnHistory(responseJson["data"][i], _startIndex + i + 1 + multiBetTotalCount);
            }

            // A short page is taken as the last one, so no Load More button is added.
            if (responseJson["data"].Count >= MAX_RECORDS_PER_PAGE)
            {
                SpawnLoadMoreObj(() =>
                {
                    _startIndex += MAX_RECORDS_PER_PAGE;
                    FetchRecords();
                });

            }
        }
        else
        {
            if (container.childCount <= 0)
            {
                messageText.text = JsonUtility.GetMessage(responseJson);
            }
        }
    }

    GameObject SpawnLoadMoreObj(Action callBack)
    {
        GameObject gm = Instantiate(loadMoreObject, container);
        // The button removes itself before asking for the next page, so only one Load More button
        // stays in the list.
        gm.GetComponent<Button>().onClick.AddListener(() =>
        {
            if (gm != null)
            {
                Destroy(gm);
            }
            callBack?.Invoke();
        }
        );

        return gm;
    }

    void SpawnHistory(JsonData jsonData, int srNo)
    {
        // The betData field is converted to valid JSON and parsed again before totalBet and
        // dateTime are read from it.
        JsonData betJson = JsonUtility.ParseIntoJsonObject(JsonUtility.ConvertToValidJson(jsonData["betData"].ToJson()));

        GameObject gm = Instantiate(prefabElement, container);

        gm.transform.Find("SrNo").GetComponent<TMP_Text>().text = srNo.ToString();
        gm.transform.Find("TotalBet").GetComponent<TMP_Text>().text = betJson["totalBet"].ToString();
        gm.transform.Find("WinAmt").GetComponent<TMP_Text>().text = jsonData["winAmount"].ToString();
        gm.transform.Find("DateTime").GetComponent<TMP_Text>().text = System.DateTime.Parse(betJson["dateTime"].ToString()).ToString("dd/MM/yy hh:mm:ss tt");


        // Ticket rows hide Cancel and use the Button child for reprinting, the opposite of
        // multi-bet rows.
        gm.transform.Find("Cancel").gameObject.SetActive(false);
        gm.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnClickOnPrint(jsonData, betJson);
        });
    }

    /// <summary>
    /// Builds the reprint data from the ticket and its parsed bets, taking the draw time as hours
    /// and minutes from the room's current slot end time.
    /// </summary>
    void OnClickOnPrint(JsonData jsonData, JsonData betJson)
    {
        List<BetHistory> betList = BetUtility.ParseServerGivenBetData(betJson["betData"]);
        PrintingData printingData = new PrintingData();
        printingData.ticketId = jsonData["uniqueId"].ToString();
        printingData.ticketTime = System.DateTime.Parse(jsonData["created"].ToString()).ToString("dd/MM/yy hh:mm:ss tt");
        printingData.totalBet = betJson["totalBet"].ToString();
        printingData.winAmt = jsonData["winAmount"].ToString();
        printingData.betHistory = betList;
        printingData.multiplier = jsonData["multiplier"].ToString();
        printingData.drawTime = System.DateTime.Parse(JsonUtility.ParseIntoJsonObject(JsonUtility.ConvertToValidJson(jsonData["roomDetails"].ToJson()))["currentSlot"]["endSlotTime"].ToString()).ToString("hh:mm");
        printingData.isRePrinting = true;
        PrintingManager.instance.TakePrint(printingData);
    }

    /// <summary>
    /// Clears the rows before hiding the panel; the next OnEnable fetches the first page again.
    /// </summary>
    public void OnClickOnClose()
    {
        container.DeleteAllChild();
        gameObject.SetActive(false);
    }
}
