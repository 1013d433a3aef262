using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CasinoGames;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using JsonUtility = CasinoGames.JsonUtility;

namespace Ludo
{
    /// <summary>
    /// Ludo's state across its scenes: the kept settings, the match being set up, the room list
    /// from the server and scene loading.
    /// </summary>
    public class GlobalGameManager : MonoBehaviour
    {
        public static GlobalGameManager instance;
        private MatchDetails _matchDetails;
        private SettingsData _settingsData;
        private List<RoomData> _listOfRoomData;
        private bool _isGameJustOpened = true;

        void Awake()
        {
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// The kept settings; all on until the player changes one.
        /// </summary>
        public SettingsData GetSettingsData()
        {
            if (_settingsData == null)
            {
                string settings = PlayerPrefs.GetString(PrefsKey.SettingsData.ToString());
                _settingsData = string.IsNullOrEmpty(settings) ? new SettingsData() : JsonUtility.ParseIntoObject<SettingsData>(settings);
            }
            return _settingsData;
        }

        public void SetSettingsData(SettingsData settingsData)
        {
            _settingsData = settingsData;
            PlayerPrefs.SetString(PrefsKey.SettingsData.ToString(), JsonUtility.ParseIntoString(settingsData));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The match being set up, changed in place by the menus; the last stored one after a
        /// restart.
        /// </summary>
        public MatchDetails GetMatchDetails()
        {
            if (_matchDetails == null)
            {
                string matchDetails = PlayerPrefs.GetString(PrefsKey.MatchDetails.ToString());
                _matchDetails = string.IsNullOrEmpty(matchDetails) ? new MatchDetails() : JsonUtility.ParseIntoObject<MatchDetails>(matchDetails);
            }
            return _matchDetails;
        }

        public void StoreMatchDetails()
        {
            PlayerPrefs.SetString(PrefsKey.MatchDetails.ToString(), JsonUtility.ParseIntoString(GetMatchDetails()));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Null until FetchRoomDetails has an answer.
        /// </summary>
        public List<RoomData> GetListOfRoomData()
        {
            return _listOfRoomData;
        }

        /// <summary>
        /// Downloads the Ludo tables and hands them to the colour selection screen.
        /// </summary>
        public void FetchRoomDetails()
        {
            StartCoroutine(DownloadRoomDetails());
        }

        IEnumerator DownloadRoomDetails()
        {
            UnityWebRequest request = UnityWebRequest.PostWwwForm(WebConstants.GetServerUrl(WebRequestKey.GetRoomDetails.GetURL()), "POST");
            request.uploadHandler = new UploadHandlerRaw(Encoding.ASCII.GetBytes("{}"));
            request.uploadHandler.contentType = "application/json";
            request.SetRequestHeader("Authorization", "Bearer " + PlayerDataManager.GetPlayerGameDetails().userToken);
            yield return request.SendWebRequest();
            string response = request.downloadHandler.text;
            request.Dispose();
            if (string.IsNullOrEmpty(response) || !response.IsValidJson())
            {
                Debug.LogError("Unable to fetch ludo rooms = " + GameConstant.DEFAULT_ERROR);
                yield break;
            }
            JsonData responseData = JsonMapper.ToObject(response);
            if (responseData.IsSuccess())
            {
                _listOfRoomData = JsonUtility.ParseIntoObject<List<RoomData>>(responseData.ExtractData().ToJson());
                foreach (RoomData room in _listOfRoomData)
                {
                    room.Init();
                }
                if (ColorSelectionScript.instacne != null)
                {
                    ColorSelectionScript.instacne.OnRoomDetailsFound(_listOfRoomData);
                }
            }
        }

        /// <summary>
        /// True only the first time it is asked, so an unfinished game is resumed once per run.
        /// </summary>
        public bool IsGameJustOpened()
        {
            bool isGameJustOpened = _isGameJustOpened;
            _isGameJustOpened = false;
            return isGameJustOpened;
        }

        public void StartPreviousGame(string roomId)
        {
            GetMatchDetails().roomId = roomId;
            LoadScene(GameScenes.InGame);
        }

        public void LoadScene(GameScenes scene)
        {
            SceneManager.LoadScene(scene.ToString());
        }

        /// <summary>
        /// Any scene other than the game's own counts as the main menu.
        /// </summary>
        public GameScenes GetSceneName()
        {
            return SceneManager.GetActiveScene().name == GameScenes.InGame.ToString() ? GameScenes.InGame : GameScenes.MainMenu;
        }

        public void CloseApplication()
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// The match the player sets up in the menus and the game scene plays.
    /// </summary>
    [Serializable]
    public class MatchDetails
    {
        public GameMode gameMode;
        public bool isQuickMode;
        public int numberOfPlayers;
        public BoardColors userChoosenColor;
        public string roomId;
        public float entryAmount;
        public float winnigAmount;
        public float commission;
        public bool isRoomCreator;
    }

    [Serializable]
    public class SettingsData
    {
        public bool isMusicOn = true;
        public bool isSfxOn = true;
        public bool isVibrationsOn = true;
    }
}
