/*
 * Shows a screen where the player types a ticket id to cancel a bet in the current room. It
 * rejects empty input, sends a "cancleBet" socket message, and on confirmation clears the field
 * and refreshes the balance.
 */
using CasinoGames;


using TMPro;

using UnityEngine;

namespace TormeZo
{
	public class WinCancelLastBetUiManager : MonoBehaviour
	{
		public static WinCancelLastBetUiManager instance;
		public TMP_InputField inputField;
		public GameObject parentScreen;

		private void Awake()
		{
			instance = this;
		}
		/// <summary>
		/// Opening or closing the screen always clears the typed ticket id.
		/// </summary>
		public void ToggleScreen(bool isShow)
		{
			parentScreen.SetActive(isShow);
			inputField.text = "";
		}
		public void Submit()
		{
			if (string.IsNullOrEmpty(inputField.text))
			{
				WinGameUiManager.instance.ShowMessage("Please enter ticket id");
				return;
			}

			// Sends the cancel for the current room; OnBetCancled clears the field and refetches the
			// balance afterwards.
			CancleBetRequestData cancleBetRequestData = new CancleBetRequestData(GameManager.instance.GetCurrentRoomData().roulleteRoomId, inputField.text);
			SocketController.instance.SendToSocketServer("cancleBet", cancleBetRequestData.ParseAsString());
		}
		public void Close()
		{
			ToggleScreen(false);
		}

		public void OnBetCancled()
		{
			inputField.text = "";
			PlayerDataManager.FetchUserBalance();
		}
	}
}
