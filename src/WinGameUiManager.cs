/*
 * Runs the main game screen's UI: it shows the balance, the server date and the room description,
 * and routes button events to other TormeZo screen managers. Start hides every configured screen,
 * switches the main camera to perspective, rescales the UI for the screen's aspect ratio and
 * subscribes to profile updates; OnDestroy removes that subscription. Screens are looked up by
 * their InGameScreens name in the serialized list, and message pop-ups go through the Message
 * entry's MessageScript.
 */
using System.Collections.Generic;
using System.Linq;
using CasinoGames;
using LitJson;
using TMPro;
using UnityEngine;
using TormeZo;

public class WinGameUiManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance, so other scripts can reach it without a
    /// reference.
    /// </summary>
    public static WinGameUiManager instance;

    [SerializeField] private Canvas        _canvas;
    [SerializeField] private GameObject _rootObject;
    
    /// <summary>
    /// Entries are matched by screenName; ToggleScreen and ShowMessage both use the first match
    /// only.
    /// </summary>
    [SerializeField] private List<Screens> screens;
    
    [SerializeField] private TMP_Text _footerText;
    [SerializeField] private TMP_Text _userBalanceText;
    [SerializeField] private TMP_Text _TodayDateTime;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        CurrentDateTime();

        for (int i = 0; i < screens.Count; i++)
        {
            screens[i].screenObject?.SetActive(false);
        }

        // The UI canvas is then bound to this camera by AdjustCanvasForPerspectiveCamera.
        Camera.main.orthographic = false;
        AdjustCanvasForPerspectiveCamera();
        _footerText.text = GameManager.instance.GetCurrentRoomData().GetDescription();
        OnUserBalanceUpdated();

        // Subscribed after the first manual refresh so the label is filled even if no update event
        // ever fires.
        PlayerDataManager.OnProfileDataUpdate_Event += OnUserBalanceUpdated;
    }

    private void OnDestroy()
    {
        PlayerDataManager.OnProfileDataUpdate_Event -= OnUserBalanceUpdated;
    }

    public void OnUserBalanceUpdated()
    {
        _userBalanceText.text = UIUtility.MakeString(PlayerDataManager.GetPlayerGameDetails().GetTotalBalance());
    }

    public void CurrentDateTime()
    {
        WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetServerDateTime, "{}", OnServerResponseFound));
    }

    private void OnServerResponseFound(ResponseData responseData)
    {
        JsonData jsonData = JsonMapper.ToObject(responseData.response);
        if (CasinoGames.JsonUtility.IsSuccess(jsonData))
        {
            // Only the date part is shown, formatted day/month/year.
            _TodayDateTime.text = System.DateTime.Parse(jsonData["dateTime"].ToString()).ToString("dd/MM/yyyy");
        }
    }

    public void ApplyContestSelection(List<int> m_listOfSelectedContest)
    {
        
    }
    
    /// <summary>
    /// Scales the width by the actual aspect ratio over the fixed target. For example, with a
    /// canvas scale.x of 1 and a 2.0 aspect ratio, x becomes 1 / 1.7786459 × 2 ≈ 1.124. The scale
    /// is read from the canvas but written to _rootObject.
    /// </summary>
    private void AdjustCanvasForPerspectiveCamera()
    {
        _canvas.worldCamera = Camera.main;
        Vector3 scale       = _canvas.transform.localScale;
        float   target      = 1.7786459f;
        float   currentAspect = ((float) Screen.width) / Screen.height;
        float   xScale         = scale.x / target;
        scale.x             = xScale * currentAspect;
        _rootObject.transform.localScale = scale;
    }

    /// <summary>
    /// eventName is the string sent by UI buttons; unknown names are only logged.
    /// </summary>
    public void HandleClickEvent(string eventName)
    {
        switch (eventName)
        {
            case "rePrint":
                // Reprint needs a stored print with a non-empty ticketId; otherwise the user gets
                // a message.
                if (TormeZo.WinGameManager.instance.GetLastPrintData() != null && !string.IsNullOrEmpty(TormeZo.WinGameManager.instance.GetLastPrintData().ticketId))
                {
                    PrintingManager.instance.TakePrint(TormeZo.WinGameManager.instance.GetLastPrintData());
                }
                else
                {
                    ShowMessage("Previous print history not available");
                }
                break;
            case "result":
                TormeZo.WinResultHistoryUiManager.instance.ToggleScreen(true);
                break;
            case "cancel":
                TormeZo.WinCancelLastBetUiManager.instance.ToggleScreen(true);
                break;
            case "account":
                TormeZo.WinBetHistoryUiManager.instance.ToggleScreen(true);
                break;
            case "password":
                // The flag is set before leaving so the main menu can open on the password change.
                CasinoGames.GameManager.instance.IsChangePassword = true;
                TormeZo.WinGameManager.instance.LoadMainMenu();
                break;
            case "support":
                TormeZo.WinSupportUiManager.instance.ToggleScreen(true);
                break;
            case "player":
                TormeZo.PlayerUiManager.instance.ToggleScreen(true);
                break;
            case "report":
                TormeZo.WinReportHistoryUiManager.instance.ToggleScreen(true);
                break;
            case "logout":
                TormeZo.WinGameManager.instance.LoadMainMenu();
                break;
            case "advanceDraw":
                AdvanceDrawUiManager.instance.ToggleScreen(true);
                break;
            default:
                Debug.LogError("Unhandled event found = " + eventName);
                break;
        }
    }
    /// <summary>
    /// Stops at the first entry with a matching name; if none matches or its object is null,
    /// nothing changes.
    /// </summary>
    public void ToggleScreen(InGameScreens screenName, bool isShow)
    {
        for (int i = 0; i < screens.Count; i++)
        {
            if(screens[i] != null && screens[i].screenName == screenName)
            {
                if (screens[i].screenObject != null)
                {
                    screens[i].screenObject.SetActive(isShow);
                }
                break;
            }
        }
    }

    /// <summary>
    /// If the list has no Message entry, no pop-up is shown and callBack is never called.
    /// </summary>
    public void ShowMessage(string message, System.Action callBack = null, string okButtonText = "Ok")
    {
        var messageScreen = screens.Where(x => x.screenName == InGameScreens.Message).FirstOrDefault();
        if (messageScreen != null && messageScreen.screenObject != null)
        {
            messageScreen.screenObject.SetActive(true);
            messageScreen.screenObject.GetComponent<CasinoGames.MessageScript>().ShowSingleButtonPopUp(message, callBack, okButtonText);
        }
    }

    /// <summary>
    /// Two-button version; with no Message entry, neither yesButton nor noButton is ever called.
    /// </summary>
    public void ShowMessage(string message, System.Action yesButton, System.Action noButton, string yesButtonText = "Yes", string noButtonText = "No")
    {
        var messageScreen = screens.Where(x => x.screenName == InGameScreens.Message).FirstOrDefault();
        if (messageScreen != null && messageScreen.screenObject !=null)
        {
            messageScreen.screenObject.SetActive(true);
            messageScreen.screenObject.GetComponent<CasinoGames.MessageScript>().ShowDualButtonPopUp(message, yesButton, noButton, yesButtonText, noButtonText);
        }
    }
}
