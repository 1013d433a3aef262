/*
 * Drives the ticket-claim popup: the player enters a ticket id, and the id is sent to the socket
 * server as a claimTicket request. OnClaimTicketSocketResponseFound takes the raw reply and fills
 * a result panel with the ticket's bets and details. The static instance is set in Awake.
 * ChildData groups the panel's objects and show/hide helpers. Escape and the close button step
 * back from the result panel to the input screen, or from the input screen to hidden.
 */
using System;
using System.Collections.Generic;
using CasinoGames;
using DG.Tweening;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TicketClaimUiManager : MonoBehaviour
{
    public static TicketClaimUiManager instance;

    /// <summary>
    /// Serialized group of the result panel's objects. ResetData empties the bet list and header
    /// texts before each new request.
    /// </summary>
    [Serializable]
    public class ChildData
    {
        public GameObject uiObject;
        public GameObject laodingScreen;
        public GameObject noDataFoundScreen;
        public Transform betContainer;
        public GameObject betPrefab;
        public TMP_Text totalBetText;
        public TMP_Text ticketIdText;
        public TMP_Text userNameText;
        public TMP_Text winningText;
        public TMP_Text dateTimeText;
        public TMP_Text errorMessageText;
        public TMP_Text winNumberText;


        public void ResetData()
        {
            CommonUtility.DeleteAllChild(betContainer);
            totalBetText.text = ticketIdText.text = userNameText.text = winningText.text = dateTimeText.text = "";
        }


        public void ToggleUI(bool isShow)
        {
            uiObject.SetActive(isShow);
        }

        public void ToggleLoadingScreen(bool isShow)
        {
            laodingScreen.SetActive(isShow);
        }

        public void ToggleErrorScreen(bool isShow, string msg = "")
        {
            noDataFoundScreen.SetActive(isShow);
            errorMessageText.text = msg;
        }
    }

    [SerializeField] private ChildData _childData;
    [SerializeField] private InputField ticketIdField;
    [SerializeField] private GameObject inputFieldScreen;
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        _childData.ToggleUI(false);
        inputFieldScreen.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickOnClose();
        }
    }

    public void ShowScanUI()
    {
        inputFieldScreen.SetActive(true);
        ticketIdField.text="";
        // Clearing and selecting the field sends the next typed id straight into it.
        ticketIdField.Select();
    }

    public bool IsUiActive()
    {
        return inputFieldScreen.activeInHierarchy || _childData.uiObject.activeInHierarchy;
    }


    public void OnClickOnClaim()
    {
        OnBarCodeReaded(ticketIdField.text);
    }

    private void OnBarCodeReaded(string m_barCode)
    {
        // Without a logged-in player nothing is sent. An empty id is also ignored, and the input
        // screen stays open.
        if (!PlayerDataManager.IS_LOGED_IN)
        {
            Debug.LogError("Player not logged in");
            return;
        }

        if (!string.IsNullOrEmpty(m_barCode))
        {
            _childData.ToggleUI(true);
            inputFieldScreen.SetActive(false);
            _childData.ResetData();
            _childData.ToggleUI(true);
            // The loading screen stays up until OnClaimTicketSocketResponseFound hides it.
            _childData.ToggleLoadingScreen(true);

            // The id is wrapped in a RequestDataObject and serialised to a JSON string before it
            // is sent.
            var data=new RequestDataObject<string>(m_barCode);

            CasinoGames.SocketController.instance.SendToSocketServer("claimTicket", CasinoGames.JsonUtility.ParseIntoString(data));
        }
    }

    public void OnClaimTicketSocketResponseFound(string resp)
    {
        _childData.ToggleLoadingScreen(false);
        // Clearing the error first means an old message never stays visible over a successful
        // reply.
        _childData.ToggleErrorScreen(false, ""); //reset error msg on popup open
        JsonData data = CasinoGames.JsonUtility.ParseIntoJsonObject(resp);
        // On a failed reply only the server message is shown. No bet rows are added, and the
        // header texts stay as ResetData left them.
        if(!CasinoGames.JsonUtility.IsSuccess(data))
        {
            _childData.ToggleErrorScreen(true, CasinoGames.JsonUtility.GetMessage(data));
            return;
        }

        // The balance refresh is requested before the panel is filled. Its callback writes the new
        // balance into the game's result data only when the fetch succeeded and an InGameManager
        // exists.
        PlayerDataManager.FetchUserBalance((updatedBal, isSuccess) =>
        {
            if (isSuccess)
            {
                if(InGameManager.instance!=null)
                InGameManager.instance.GetResultData().userBalance = updatedBal;
            }
        });

        // The bet data is turned back into JSON text, passed through ConvertToValidJson and parsed
        // again. The resulting object holds its own betData list and totalBet.
        JsonData betData = CasinoGames.JsonUtility.ParseIntoJsonObject(CasinoGames.JsonUtility.ConvertToValidJson(data["data"]["betData"].ToJson()));
        List<BetHistory> dataList = BetUtility.ParseServerGivenBetData(betData["betData"]);
        Scenes currentScene = GameManager.instance.GetCurrentScene();

        // Each bet gets one row. Its position is converted to the current scene's local label, and
        // its amount is formatted by AddComma.
        for (int i = 0; i < dataList.Count; i++)
        {
            GameObject betObj = Instantiate(_childData.betPrefab, _childData.betContainer);
            betObj.transform.Find("BetPos").GetComponent<TMP_Text>().text =	CommonUtility.ConvertWheelNumberIntoLocalValue(dataList[i].betPosition,currentScene);
            betObj.transform.Find("BetAmount").GetComponent<TMP_Text>().text =UIUtility.AddComma(dataList[i].betAmount);
        }

        _childData.totalBetText.text = betData["totalBet"].ToString();
        _childData.ticketIdText.text ="Ticket Id : "+ data["data"]["uniqueId"].ToString();
        _childData.userNameText.text ="Username : "+ data["data"]["userName"].ToString();
        _childData.winningText.text ="winning Amount : "+ data["data"]["winAmount"].ToString();
        // The created time is reformatted as day/month/two-digit year with a 12-hour clock and an
        // AM/PM marker.
        _childData.dateTimeText.text ="Date Time : "+ (DateTime.Parse(data["data"]["created"].ToString())).ToString("dd/MM/yy hh:mm:ss tt");
        _childData.winNumberText.text = "WIN NO. : " + data["data"]["winningNumber"].ToString();
    }

    public void OnClickOnClose()
    {
        // From the result panel, closing returns to an empty, focused input screen. Otherwise both
        // screens are hidden.
        if (_childData.uiObject.activeInHierarchy)
        {
            _childData.ToggleUI(false);
            inputFieldScreen.SetActive(true);
            ticketIdField.text = "";
            ticketIdField.Select();
        }
        else
        {
            _childData.ToggleUI(false);
            inputFieldScreen.SetActive(false);
        }
    }

}
