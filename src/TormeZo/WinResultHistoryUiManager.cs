using System;
using TMPro;
using UnityEngine;

namespace TormeZo
{
    /// <summary>
    /// The result screen of the draw game; it opens on the server's current date.
    /// </summary>
    public class WinResultHistoryUiManager : MonoBehaviour
    {
        public static WinResultHistoryUiManager instance;
        public GameObject parentScreen;
        public TMP_Text dateText;
        private DateTime _currentServerDateTime;

        private void Awake()
        {
            instance = this;
        }

        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
            dateText.text = _currentServerDateTime.ToString("dd/MM/yyyy");
        }

        public void GetServerDateTime(DateTime m_currentServerDateTime)
        {
            _currentServerDateTime = m_currentServerDateTime;
        }
    }
}
