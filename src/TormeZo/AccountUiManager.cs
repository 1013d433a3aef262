/*
 * Shows a points report for a chosen date range in two panels, point summary and net to pay. Awake
 * defaults both dates to today. ToggleScreen shows the panel and calls FetchHistory, which posts
 * the range as yyyy-MM-dd JSON and, on success, hands the reply to ShowHistory to fill the panel
 * texts. PickDate opens a Calender; when a date is picked, it stores the date and fetches again.
 * HandleClickEvent routes UI button names to these actions and builds plain-text printouts from
 * the last report data.
 */
using System;
using TMPro;
using UnityEngine;
using CasinoGames;
using CalenderPicker;
using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{
    public class AccountUiManager : MonoBehaviour
    {
        /// <summary>
        /// Fields are filled by name from the reply's data object; only some of them are displayed
        /// or printed.
        /// </summary>
        [Serializable]
        public class ReportsData
        {
            public double playBetAmount;
            public double winAmount;
            public double adminMargin;
            public double distributorMargin;
            public double subDistributorMargin;
            public double agentMargin;
            public double netAmount;
            public double commission;
        }

        /// <summary>
        /// Set in Awake, so it points to the last AccountUiManager to wake.
        /// </summary>
        public static AccountUiManager instance;
        public GameObject calenderPrefab;
        public TMP_Text fromDateText,toDateText;
        public Transform pointSummaryTextParent,netToPayTextParent;
        public GameObject pointSummaryScreen, netToPayScreen, loadingScreen;
        public GameObject parentScreen;
        /// <summary>
        /// Starts with every amount at zero, so printing before a report arrives prints zeros.
        /// </summary>
        ReportsData _reportData=new ReportsData();
        DateTime fromDate,toDate;
        /// <summary>
        /// Holds the latest calendar spawned by PickDate, so ToggleScreen can remove one that is
        /// still open.
        /// </summary>
        GameObject calenderObj;

        void Awake(){
            instance=this;
            fromDate=DateTime.Today;
            toDate=DateTime.Today;
            fromDateText.text=fromDate.ToString("dd-MMM-yyyy");
            toDateText.text=toDate.ToString("dd-MMM-yyyy");
            ShowPointSummaryScreen();
        }
        /// <summary>
        /// Both hiding and showing remove an open calendar; only showing sends a new report
        /// request.
        /// </summary>
        public void ToggleScreen(bool isShow){
            parentScreen.SetActive(isShow);
            if(calenderObj!=null){
                Destroy(calenderObj);
            }
            if(isShow){
                FetchHistory();
            }			
        }

        void FetchHistory(){
            // A reversed range shows a message and sends no request, which leaves the previous
            // figures on screen.
            if(fromDate>toDate){
                WinGameUiManager.instance.ShowMessage("From date should be less than toDate", null, "Ok");
                return;
            }
            loadingScreen.SetActive(true);
            // Dates are sent without a time, e.g. 5 March 2024 becomes 2024-03-05.
            string _requestData=JsonUtility.ParseIntoString(new { fromDate = fromDate.ToString("yyyy-MM-dd"), toDate = toDate.ToString("yyyy-MM-dd") });
            WebServices.instance.SendWebRequest(new RequestParameters(WebRequestKey.GetReports,_requestData,WebRequestMethod.Post,(responseData)=>{
                // The loading screen is cleared before parsing, so it closes on both success and
                // failure.
                loadingScreen.SetActive(false);
                var _responseData = JsonUtility.ParseIntoJsonObject(responseData.response);
                if (JsonUtility.IsSuccess(_responseData))
                {
                    ShowHistory(_responseData);
                }
                else
                {
                    WinGameUiManager.instance.ShowMessage(JsonUtility.GetMessage(_responseData), () => { }, "Ok");
                }
            }));
        }

        /// <summary>
        /// Both panels show the player's userName in both the Name and the UserName fields. Child
        /// objects are found by exact name under each parent.
        /// </summary>
        void ShowHistory(LitJson.JsonData data){
            _reportData=JsonUtility.ParseIntoObject<ReportsData>(JsonUtility.ExtractData(data).ToJson());

            // Point Summary
            pointSummaryTextParent.Find("Name").GetComponent<TMP_Text>().text=PlayerDataManager.GetPlayerGameDetails().userName;
            pointSummaryTextParent.Find("UserName").GetComponent<TMP_Text>().text=PlayerDataManager.GetPlayerGameDetails().userName;
            pointSummaryTextParent.Find("SalePoint").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.playBetAmount);
            pointSummaryTextParent.Find("WinningPoints").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.winAmount);
            pointSummaryTextParent.Find("NetPoints").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.netAmount);

            // Net to pay
            netToPayTextParent.Find("Name").GetComponent<TMP_Text>().text=PlayerDataManager.GetPlayerGameDetails().userName;
            netToPayTextParent.Find("UserName").GetComponent<TMP_Text>().text=PlayerDataManager.GetPlayerGameDetails().userName;
            netToPayTextParent.Find("SalePoint").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.playBetAmount);
            netToPayTextParent.Find("WinningPoints").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.winAmount);
            // Only the net-to-pay panel has the commission field.
            netToPayTextParent.Find("Commision").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.commission);
            netToPayTextParent.Find("NetPoints").GetComponent<TMP_Text>().text=UIUtility.MakeString(_reportData.netAmount);
        }

        public void HandleClickEvent(string eventName)
        {
            switch(eventName){
                case "back":
                ToggleScreen(false);
                break;
                case "fromDate":
                PickDate(true);
                break;
                case "toDate":
                PickDate(false);
                break;
                case "pointSummary":
                ShowPointSummaryScreen();
                break;
                case "pointSummaryPrint":
                // Printed values use double.ToString, so they may be formatted differently from
                // the on-screen MakeString text.
                string _printingDataPointSummary="Name : "+PlayerDataManager.GetPlayerGameDetails().userName+"\n";
                _printingDataPointSummary+="SellsPoints : "+_reportData.playBetAmount.ToString()+"\n";
                _printingDataPointSummary+="WinningPoints : "+_reportData.winAmount.ToString()+"\n";
                _printingDataPointSummary+="NetPoints : "+_reportData.netAmount.ToString();
                PrintingManager.instance.PrintReports(_printingDataPointSummary);
                break;
                case "netToPay":
                ShowNetToPayScreen();
                break;
                case "netToPayPrint":
                string _printingDataNetPaySummary="Name : "+PlayerDataManager.GetPlayerGameDetails().userName+"\n";
                _printingDataNetPaySummary+="SellsPoints : "+_reportData.playBetAmount.ToString()+"\n";
                _printingDataNetPaySummary+="WinningPoints : "+_reportData.winAmount.ToString()+"\n";
                _printingDataNetPaySummary+="Commission : "+_reportData.commission.ToString()+"\n";
                _printingDataNetPaySummary+="NetPoints : "+_reportData.netAmount.ToString();
                PrintingManager.instance.PrintReports(_printingDataNetPaySummary);
                break;
                default:
                Debug.LogError("Unhandled event name found = " + eventName);
                break;
            }
        }

        /// <summary>
        /// Each call spawns a new calendar with the current moment as its max date, so its min
        /// defaults to 100 years back. A cancel (false) changes nothing. A pick stores the date,
        /// updates its label and fetches again, which is refused if the from date is then after the
        /// to date.
        /// </summary>
        public void PickDate(bool isFromDate){
            calenderObj=Instantiate(calenderPrefab, parentScreen.transform);
            Calender calender=calenderObj.GetComponent<Calender>();
            if(calender!=null){
                calender.ShowDatePicker(DateTime.Now,(m_selectedDate,isSuccess)=>{
                    if(isSuccess){
                        if(isFromDate){
                            fromDate=m_selectedDate;
                            fromDateText.text=m_selectedDate.ToString("dd-MMM-yyyy");
                        }else{
                            toDate=m_selectedDate;
                            toDateText.text=m_selectedDate.ToString("dd-MMM-yyyy");
                        }
                        FetchHistory();
                    }
                });
            }
        }
        public void ShowPointSummaryScreen(){
            pointSummaryScreen.SetActive(true);
            netToPayScreen.SetActive(false);
        }

        public void ShowNetToPayScreen(){
            pointSummaryScreen.SetActive(false);
            netToPayScreen.SetActive(true);
        }
    }



}
