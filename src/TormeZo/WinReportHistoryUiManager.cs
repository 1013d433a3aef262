/*
 * Shows a point report for a date range in the current room. Opening the screen resets both dates
 * to today and fetches at once, and each date picked in the calendar fetches again. The response
 * is turned into a single summary row. That row's print button asks the server for its time and
 * then prints a text summary of the report.
 */
using CasinoGames;

using UnityEngine;

using JsonUtility = CasinoGames.JsonUtility;

namespace TormeZo
{

	public class WinReportHistoryUiManager : MonoBehaviour
	{
		private const int MAX_RECORDS_PER_PAGE = 20;
		public static WinReportHistoryUiManager instance;
		[SerializeField] private GameObject _loadingScreen;
		[SerializeField] private GameObject screenObj;
		[SerializeField] private GameObject _reportPrefab;
		[SerializeField] private GameObject parentScreen;
		[SerializeField] private Transform _container;
		private int _pageNo;
		public GameObject calenderPrefab;
		public TMPro.TMP_Text fromDateText;
		public TMPro.TMP_Text toDateText;
		GameObject calenderObj;
		System.DateTime fromDate;
		System.DateTime toDate;
		/// <summary>
		/// The screen starts hidden once this component is awake.
		/// </summary>
		private void Awake()
		{
			instance = this;
			ToggleScreen(false);
		}
		public void HandleClickEvent(string eventName)
		{
			switch (eventName)
			{
				case "fromDate":
					PickDate(true);
					break;
				case "toDate":
					PickDate(false);
					break;
				default:
					Debug.LogError("Unhandled event name found = " + eventName);
					break;
			}
		}

		public void PickDate(bool isFromDate)
		{
			// A new calendar is created under parentScreen for every pick; calenderObj only keeps
			// the latest one.
			calenderObj = Instantiate(calenderPrefab, parentScreen.transform);
			CalenderPicker.Calender calender = calenderObj.GetComponent<CalenderPicker.Calender>();
			if (calender != null)
			{
				// The picker opens on the current local date. Cancelling changes nothing and does
				// not refetch.
				calender.ShowDatePicker(System.DateTime.Now, (m_selectedDate, isSuccess) =>
				 {
					 if (isSuccess)
					 {
						 if (isFromDate)
						 {
							 fromDate = m_selectedDate;
							 fromDateText.text = m_selectedDate.ToString("dd-MMM-yyyy");
						 }
						 else
						 {
							 toDate = m_selectedDate;
							 toDateText.text = m_selectedDate.ToString("dd-MMM-yyyy");
						 }
						 FetchReportHistory();
					 }
				 });
			}
		}

		/// <summary>
		/// Only a start later than the end is rejected, so a single-day range is allowed. Old rows
		/// are removed and the loading screen is shown before the request is sent, and
		/// OnReportFound hides it again.
		/// </summary>
		private void FetchReportHistory()
		{
			if (fromDate > toDate)
			{
				WinGameUiManager.instance.ShowMessage("From date should be less than toDate");
				return;
			}
			CommonUtility.DeleteAllChild(_container);
			_loadingScreen.SetActive(true);

			// The range is sent as yyyy-MM-dd strings for the current room.
			ReportRequestData requestData = new ReportRequestData(GameManager.instance.GetCurrentRoomData().roulleteRoomId, fromDate.ToString("yyyy-MM-dd"), toDate.ToString("yyyy-MM-dd"));
			WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetReportData, requestData.ParseAsString(), OnReportFound));
		}

		public void ToggleScreen(bool isShow)
		{
			screenObj.SetActive(isShow);
			if (isShow)
			{
				fromDate = System.DateTime.Today;
				toDate = System.DateTime.Today;
				fromDateText.text = fromDate.ToString("dd-MMM-yyyy");
				toDateText.text = toDate.ToString("dd-MMM-yyyy");
				CommonUtility.DeleteAllChild(_container);
				_pageNo = 0;
				FetchReportHistory();
			}
		}

		/// <summary>
		/// Spawns one row with serial number 1. Sale is the server sale plus the local stored
		/// stake, while Net uses the server figures alone. For example, a sale of 100, a local
		/// stake of 20 and a win of 30 show Sale 120 and Net 70.00. Net uses "00.00", so 5 shows as
		/// 05.00.
		/// </summary>
		private void SpawnReportHistory(Report report)
		{
			var reportObj = Instantiate(_reportPrefab, _container);
			PrintingData printData = new PrintingData();
			reportObj.transform.Find("SrNo").GetComponent<TMPro.TMP_Text>().text = (1) + "";
			double totalBet = report.data.playBetAmount + WinGameManager.instance.localBetAmount;
			reportObj.transform.Find("Sale").GetComponent<TMPro.TMP_Text>().text = totalBet + "";
			reportObj.transform.Find("Win").GetComponent<TMPro.TMP_Text>().text = report.data.winAmount.ToString() + "";
			double netpoint = report.data.playBetAmount - report.data.winAmount;
			reportObj.transform.Find("Net").GetComponent<TMPro.TMP_Text>().text = netpoint.ToString("00.00") + "";

			printData.isPrintReport = true;
			// Each click sends a new server-time request, and the printed text is built only when
			// that request succeeds. The same printData object is reused by later clicks on this
			// row.
			reportObj.transform.Find("Print").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
				{
					WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetServerDateTime, "{}", (responseData) => {
						LitJson.JsonData rawData = JsonUtility.ParseIntoJsonObject(responseData.response);
						if (JsonUtility.IsSuccess(rawData))
						{
							string reportText =
									"Point Summery" + "\n"
									+ "Login Id:-" + report.data.userName + "\n"
									+ "From Date: " + fromDateText.text + "\n"
									+ "To Date: " + toDateText.text + "\n"
									+ "Time: " + rawData["dateTime"].ToString() + "\n"
									+ "------------------------" + "\n"
									+ "Name " + report.data.userName + "\n"
									+ "Sales Points " + report.data.playBetAmount.ToString("00.00") + "\n"
									+ "Winning Points " + report.data.winAmount.ToString("00.00") + "\n"
									+ "Net Points " + netpoint.ToString("00.00") + "\n\n"
									+ "------------------------";
							printData.winReport = reportText;
							PrintingManager.instance.TakePrint(printData);
						}
					}));
				});
		}
		/// <summary>
		/// The loading screen is hidden whatever the outcome. A transport error is shown to the
		/// player. A response that arrives but reports failure is only logged and spawns no row.
		/// </summary>
		private void OnReportFound(ResponseData m_responseData)
		{
			_loadingScreen.SetActive(false);
			if (!m_responseData.IsResponseFound(out string errorMessage))
			{
				WinGameUiManager.instance.ShowMessage(errorMessage);
			}
			else
			{
				Debug.Log(m_responseData.response);
				if (JsonUtility.IsSuccess(JsonUtility.ParseIntoJsonObject(m_responseData.response)))
				{
					Report report = Newtonsoft.Json.JsonConvert.DeserializeObject<Report>(m_responseData.response);
					SpawnReportHistory(report);
				}
			}
		}
	}
}
