using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TormeZo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CasinoGames
{
    /// <summary>
    /// The app's singleton, kept across scenes: the current scene and room, the room list from the
    /// server, the scene prefabs from the asset bundle, the server's clock, the Win100 advance
    /// draw's slot settings and timer, and closing the app.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        [SerializeField]
        private Scenes _currentScene = Scenes.MainMenu;

        private RoomData _currentRoomData;
        private List<RoomData> _downloadedRooms;
        private List<SceneData> _downloadedScenes = new List<SceneData>();
        private TimeSpan _serverTimeOffset = TimeSpan.Zero;
        private AdvanceDrawConfigTime _advanceDrawConfig = new AdvanceDrawConfigTime();

        public bool isShowLoginScreenAtStartup;

        public bool IsChangePassword { get; set; }

        /// <summary>
        /// A game scene's prefab from the asset bundle, with the scene it stands for.
        /// </summary>
        [Serializable]
        public class SceneData
        {
            public GameObject prefab;
            public Scenes scene;

            public SceneData(GameObject prefab, Scenes scene)
            {
                this.prefab = prefab;
                this.scene = scene;
            }
        }

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public Scenes GetCurrentScene()
        {
            return _currentScene;
        }

        public RoomData GetCurrentRoomData()
        {
            return _currentRoomData;
        }

        public void SetCurrentRoomData(RoomData roomData)
        {
            _currentRoomData = roomData;
        }

        /// <summary>
        /// The rooms of the last GetRoomDetails reply, or null before the first one.
        /// </summary>
        public List<RoomData> GetDownloadedRooms()
        {
            return _downloadedRooms;
        }

        public void SetDownloadedAssetBundleData(List<SceneData> sceneData)
        {
            _downloadedScenes = new List<SceneData>(sceneData);
        }

        /// <summary>
        /// After login: fetches the room list, the settings and the server's clock.
        /// </summary>
        public void OnLoginSuccess()
        {
            DownloadRoomDetails();
            DownloadSettings();
            DownloadServerTime();
        }

        /// <summary>
        /// Fetches the room list and hands it to the main menu when one is open.
        /// </summary>
        public void DownloadRoomDetails()
        {
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetRoomDetails, "{}", (ResponseData responseData) =>
            {
                if (!responseData.IsResponseFound(out string errorMessage))
                {
                    Debug.LogError("Room details not found: " + errorMessage);
                    return;
                }
                JsonData parsedData = JsonMapper.ToObject(responseData.response);
                if (!JsonUtility.IsSuccess(parsedData))
                {
                    Debug.LogError("Room details not found: " + JsonUtility.GetMessage(parsedData));
                    return;
                }
                _downloadedRooms = JsonUtility.ParseIntoObject<List<RoomData>>(JsonUtility.ExtractData(parsedData).ToJson());
                if (MainMenuController.instance != null)
                {
                    MainMenuController.instance.OnRoomDetailsDownloaded(_downloadedRooms);
                }
            }));
        }

        private void DownloadSettings()
        {
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetSettings, "{}", (ResponseData responseData) =>
            {
                if (responseData.IsResponseFound(out string errorMessage))
                {
                    JsonData parsedData = JsonMapper.ToObject(responseData.response);
                    if (JsonUtility.IsSuccess(parsedData))
                    {
                        OnSettingsDownloaded(JsonUtility.ExtractData(parsedData));
                    }
                }
            }));
        }

        /// <summary>
        /// Takes the Win100 advance draw's slot settings from the GetSettings reply (slotStartTime,
        /// TIME_DIFFERENCE in minutes).
        /// </summary>
        private void OnSettingsDownloaded(JsonData settings)
        {
            if (settings != null && settings.Keys.Contains("TIME_DIFFERENCE"))
            {
                _advanceDrawConfig = JsonUtility.ParseIntoObject<AdvanceDrawConfigTime>(settings.ToJson());
            }
        }

        public AdvanceDrawConfigTime GetAdvanceDrawConfig()
        {
            return _advanceDrawConfig;
        }

        private void DownloadServerTime()
        {
            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.GetServerDateTime, "{}", (ResponseData responseData) =>
            {
                if (responseData.IsResponseFound(out string errorMessage))
                {
                    JsonData parsedData = JsonMapper.ToObject(responseData.response);
                    if (JsonUtility.IsSuccess(parsedData))
                    {
                        _serverTimeOffset = DateTime.Parse(parsedData["dateTime"].ToString()) - DateTime.Now;
                    }
                }
            }));
        }

        /// <summary>
        /// The server's current time, from the offset measured at login (the local time before).
        /// </summary>
        public DateTime GetServerTime()
        {
            return DateTime.Now + _serverTimeOffset;
        }

        /// <summary>
        /// Loads the scene by name; when the asset bundle handed over a prefab for it, the prefab
        /// is spawned into the loaded scene.
        /// </summary>
        public void LoadScene(Scenes scene)
        {
            _currentScene = scene;
            SceneManager.LoadScene(scene.ToString());
            SceneData sceneData = _downloadedScenes.Find(x => x.scene == scene);
            if (sceneData != null && sceneData.prefab != null)
            {
                StartCoroutine(WaitAndSpawnScene(sceneData.prefab));
            }
        }

        private IEnumerator WaitAndSpawnScene(GameObject prefab)
        {
            // The new scene is in place from the next frame on.
            yield return null;
            Instantiate(prefab);
        }

        /// <summary>
        /// The countdown timer of the Win100 table's round.
        /// </summary>
        public TimerScript SpawnTimer()
        {
            return new GameObject("Timer").AddComponent<TimerScript>();
        }

        public void CloseApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// Keeps asking the app to close, once a second, for platforms that ignore a single quit.
        /// </summary>
        public void CloseApplicationInLoop()
        {
            StartCoroutine(CloseApplicationLoop());
        }

        private IEnumerator CloseApplicationLoop()
        {
            while (true)
            {
                CloseApplication();
                yield return new WaitForSecondsRealtime(1f);
            }
        }
    }
}
