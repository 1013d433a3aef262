/*
 * Shows or hides the player screen and refreshes the user name and the stored server date each
 * time it is toggled, even when hiding. GetServerDateTime only stores the date, so it must be
 * called before ToggleScreen.
 */
using System;
using TMPro;
using UnityEngine;

namespace TormeZo
{
    /// <summary>
    /// The player screen of the draw game: the logged-in player on the server's current date.
    /// </summary>
    public class PlayerUiManager : MonoBehaviour
    {
        public static PlayerUiManager instance;
        public GameObject parentScreen;
        public TMP_Text userNameText;
        public TMP_Text dateText;
        private DateTime _currentServerDateTime;

        private void Awake()
        {
            instance = this;
        }

        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
            userNameText.text = PlayerDataManager.GetPlayerGameDetails().userName;
            // Before any GetServerDateTime call this formats the default DateTime value; "/" is
            // replaced by the current culture's date separator.
            dateText.text = _currentServerDateTime.ToString("dd/MM/yyyy");
        }

        public void GetServerDateTime(DateTime m_currentServerDateTime)
        {
            _currentServerDateTime = m_currentServerDateTime;
        }
    }
}
