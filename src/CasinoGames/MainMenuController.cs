/*
 * Runs the main menu scene: it shows the splash, login, lobby and other screens, and decides which
 * game rooms are visible and clickable. A room appears only when both the downloaded room list
 * (admin status) and the player's allowed room ids (user status) permit it. Start chooses the
 * first screen from the login state and GameManager flags, and login code elsewhere in the program
 * calls OnLoginSuccess and CheckIfUserAccountBlock through the static instance. Balance refresh
 * retries until it succeeds, and choosing a room maps its subtype to a scene load.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CasinoGames
{
    public class MainMenuController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so other components should use it only after this object has awoken.
        /// </summary>
        public static MainMenuController instance;

        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private GameObject _rootObject;

        [SerializeField]
        private List<Screens> screens;

        [SerializeField]
        private UserData _userData;

        /// <summary>
        /// Length in seconds that the splash screen stays visible when it is shown.
        /// </summary>
        public float _splashScreenDuration = 3f;

        [SerializeField]
        private List<RoomUiData> allRooms;

        [SerializeField]
        private GameObject loadingScreen;

        /// <summary>
        /// Guards against starting a second balance-fetch coroutine while one is still retrying.
        /// </summary>
        bool isRoutineRunning;

        [System.Serializable]
        public class Screens
        {
            public MainMenuScreens screenName;
            public GameObject screenObject;
        }

        [System.Serializable]
        public class UserData
        {
            public Text userName;
            public Text balanceText;

            public void UpdateData(PlayerGameDetails pData)
            {
                userName.text = "Welcome, " + pData.userName;
                balanceText.text = UIUtility.MakeString(pData.totalWallet);
            }
        }

        private void Awake()
        {
            instance = this;
        }

        // Start is called before the first frame update
        void Start()
        {
            // A stored value of 1 skips the splash once. Resetting it to 0 means the next Start
            // shows the splash again unless something sets the flag back to 1.
            if (PlayerPrefs.GetInt("SplashScreenShow") != 1)
            {
                StartCoroutine(WaitAndHideSplashScreen(_splashScreenDuration));
            }
            else
            {
                PlayerPrefs.SetInt("SplashScreenShow", 0);
            }

            // The loading screen stays up until OnRoomDetailsDownloaded runs, either just below
            // with cached rooms or later when a download finishes.
            loadingScreen.SetActive(true);

            for (int i = 0; i < allRooms.Count; i++)
            {
                // Clearing admin status first hides every room until room data says which ones are
                // active.
                allRooms[i].SetAdminActiveStatus(false);
            }

            SoundManager.instance.ToggleAudio(true);
            Camera.main.orthographic = false;
            AdjustCanvas();

            if (GameManager.instance.GetDownloadedRooms() != null && GameManager.instance.GetDownloadedRooms().Count > 0)
            {
                OnRoomDetailsDownloaded(GameManager.instance.GetDownloadedRooms());
            }

            if (!PlayerDataManager.IS_LOGED_IN || GameManager.instance.isShowLoginScreenAtStartup)
            {
                ToggleScreen(MainMenuScreens.Login, true, true);
                // The forced-login flag is cleared so it applies to one startup only.
                GameManager.instance.isShowLoginScreenAtStartup = false;
            }
            else
            {
                if (GameManager.instance.IsChangePassword)
                {
                    GameManager.instance.IsChangePassword = false;
                    OpenChangePasswordScreen();
                }
                else
                {
                    ToggleScreen(MainMenuScreens.Lobby, true, true);
                }

                _userData.UpdateData(PlayerDataManager.GetPlayerGameDetails());
                FetchUserRecords();
            }
        }

        public void OpenChangePasswordScreen()
        {
            ToggleScreen(MainMenuScreens.ChangePassword, true);
        }

        IEnumerator WaitAndHideSplashScreen(float time)
        {
            ToggleScreen(MainMenuScreens.SplashScreen, true);
            yield return new WaitForSeconds(time);
            ToggleScreen(MainMenuScreens.SplashScreen, false);
        }

        public void FetchUserRecords()
        {
            if (!isRoutineRunning)
            {
                StartCoroutine(WaitAndFetchUserRecords());
            }
        }

        IEnumerator WaitAndFetchUserRecords()
        {
            bool isSuccess = false;
            isRoutineRunning = true;
            // Each pass asks for the balance, waits for its callback and one more frame, then
            // retries right away on failure. There is no delay beyond that frame and no retry
            // limit.
            while (!isSuccess)
            {
                bool isResponseFound = false;
                PlayerDataManager.FetchUserBalance((updatedBalalance, m_isSuccess) =>
                {
                    isResponseFound = true;
                    isSuccess = m_isSuccess;
                    if (m_isSuccess)
                    {
                        isRoutineRunning = false;
                        _userData.UpdateData(PlayerDataManager.GetPlayerGameDetails());
                        UpdateRooms();
                    }
                });
                yield return new WaitUntil(() => isResponseFound);
                yield return new WaitForEndOfFrame();
            }
            isRoutineRunning = false;
            yield return new WaitForEndOfFrame();
        }

        public void UpdateRooms()
        {
            List<int> allAvailableRooms = PlayerDataManager.GetPlayerGameDetails().availableRoomIds;
            // An id of -1 in the player's allowed list unlocks every room. Otherwise a room shows
            // only when its gameType, cast to int, is in the list.
            bool showAllRooms = allAvailableRooms.Contains(-1);
            for(int i = 0; i < allRooms.Count; i++)
            {
                allRooms[i].SetUserActiveStatus(showAllRooms || allAvailableRooms.Contains((int)allRooms[i].gameType));
            }
        }

        void AdjustCanvas()
        {
            _canvas.worldCamera = Camera.main;

            // The scale is read from the canvas but written to the root object, and only x
            // changes.
            Vector3 scaleNew = _canvas.transform.localScale;

            // Example: with canvas scale x of 1 on a 2400x1080 screen, 1 / (1366/768 ≈ 1.7786) ≈
            // 0.5622, times 2.2222 gives x ≈ 1.249, which stretches the root horizontally to match
            // the wider screen.
            float targetRatio = 1366f / 768f;
            float screenRatio = (float)Screen.width / Screen.height;

            float scalePerRatio = scaleNew.x / targetRatio;
            scaleNew.x = scalePerRatio * screenRatio;

            _rootObject.transform.localScale = scaleNew;
        }

        public void OnLoginSuccess()
        {
            // The socket is started here after a fresh login. This path opens the lobby, then puts
            // the change-password screen on top if the password was never changed.
            SocketController.instance.Init();
            ToggleScreen(MainMenuScreens.Lobby, true, true);
            _userData.UpdateData(PlayerDataManager.GetPlayerGameDetails());
            if (!PlayerDataManager.GetPlayerGameDetails().IsPasswordChanged())
            {
                ToggleScreen(MainMenuScreens.ChangePassword, true);
            }
            UpdateRooms();
        }

        public void OnApplicationPause(bool pause)
        {
            // Only on resume (pause false): room details are downloaded again and the balance
            // refreshed, with no callback.
            if (!pause)
            {
                GameManager.instance.DownloadRoomDetails();
                PlayerDataManager.FetchUserBalance(null);
            }              
        }

        public void OnClickOnCloseButton()
        {
            // The logout response and the 2-second timer both close the app, whichever comes
            // first. The response callback closes regardless of the outcome.
            StartCoroutine(WaitAndCloseApplication());

            WebServices.instance.SendWebRequest(RequestParameters.PostRequest(WebRequestKey.Logout, "{}", (ResponseData responseData) =>
            {
                GameManager.instance.CloseApplication();
            }));
        }

        IEnumerator WaitAndCloseApplication()
        {
            yield return new WaitForSeconds(2f);
            GameManager.instance.CloseApplication();
        }

        public void OnRoomDetailsDownloaded(List<RoomData> roomData)
        {
            loadingScreen.SetActive(false);
            for (int i = 0; i < allRooms.Count; i++)
            {
                allRooms[i].SetAdminActiveStatus(false);
            }

            // Only active rooms are matched to a UI entry by subtype. Rooms with no matching entry
            // are skipped. If two rooms share a subtype, the later one's click data replaces the
            // earlier one's.
            for (int i = 0; i < roomData.Count;  i++)
            {
                RoomData data = roomData[i];
                if (data.IsRoomActive())
                {
                    RoomUiData targeRoom = allRooms.Where(x => x.GetGameType() == data.subType).FirstOrDefault();
                    if (targeRoom != null)
                    {
                        targeRoom.SetAdminActiveStatus(true);
                        targeRoom.AssignClickListner(OnClickOnRoom, data);
                    }
                }
            }
        }

        public void OnClickOnRoom(RoomData roomData)
        {
            SoundManager.instance.ToggleAudio(true);
            // Entering a room is blocked until the password has been changed. The popup's OK
            // button opens that screen.
            if (!PlayerDataManager.GetPlayerGameDetails().IsPasswordChanged())
            {
                ShowMessage("Please change your password first to continue", () =>
                {
                    ToggleScreen(MainMenuScreens.ChangePassword, true);
                }, "Ok");
                return;
            }

            GameManager.instance.SetCurrentRoomData(roomData);
            PlayerDataManager.FetchUserBalance(null);

            // The green-table flag is reset on each room entry. Manual mode, by contrast, is set
            // only in its own case below.
            GameManager.instance.GetCurrentRoomData().isGreenTable = false;

            switch (roomData.subType)
            {
                case GameTypes.FunTargetTimer:
                    GameManager.instance.LoadScene(Scenes.FunTargetTimer);
                    return;
                case GameTypes.FunTarget:
                    GameManager.instance.LoadScene(Scenes.FunTarget);
                    return;
                case GameTypes.Ping_Pong:
                    GameManager.instance.LoadScene(Scenes.PingPong);
                    return;
                case GameTypes.Spin2WinProTimer:
                    GameManager.instance.LoadScene(Scenes.Spin2WinProTimer);
                    return;
                case GameTypes.AmericanRoulette:
                    GameManager.instance.LoadScene(Scenes.AmericanRoulette);
                    return;
                case GameTypes.AB_Spin:
                    GameManager.instance.LoadScene(Scenes.AB_Spin);
                    return;
                case GameTypes.RouletteTimer:
                    GameManager.instance.LoadScene(Scenes.RouletteTimer);
                    return;
                // Manual mode reuses the RouletteTimer scene and is told apart only by the flag on
                // the current room data.
                case GameTypes.RouletteTimerManualMode:
                    GameManager.instance.GetCurrentRoomData().isManualMode = true;
                    GameManager.instance.LoadScene(Scenes.RouletteTimer);
                    return;
                case GameTypes.FunCasino:
                    GameManager.instance.LoadScene(Scenes.FunCasino);
                    return;
                case GameTypes.Win100:
                    GameManager.instance.LoadScene(Scenes.Win100);
                    return;
                case GameTypes.AndarBahar:
                    Debug.Log("Enter in andar bahar case ");
                    GameManager.instance.LoadScene(Scenes.AndarBahar);
                    return;
                case GameTypes.DragonVsTiger:
                    GameManager.instance.LoadScene(Scenes.DragonVsTiger);
                    return;
                case GameTypes.HorseGame:
                    GameManager.instance.LoadScene(Scenes.HorseGame);
                    return;
                case GameTypes.CarRaceGame:
                    GameManager.instance.LoadScene(Scenes.CarRaceGame);
                    return;
                case GameTypes.BullRace:
                    GameManager.instance.LoadScene(Scenes.BullRace);
                    return;
                case GameTypes.SuperOver:
                    GameManager.instance.LoadScene(Scenes.SuperOver);
                    return;
                // These three game types load scenes directly by name through SceneManager instead
                // of through GameManager.LoadScene.
                case GameTypes.Ludo:
                    SceneManager.LoadScene("Ludo");
                    return;
                case GameTypes.Rummy:
                    SceneManager.LoadScene("Rummy");
                    return;
                case GameTypes.TeenPatti:
                    SceneManager.LoadScene("GameScene");
                    return;
            }

            // Reached only when no case matched. Every handled case returns before this line.
            Debug.LogError("Unhandled request found = " + roomData.gameType.ToString());
        }

        public void ToggleScreen(MainMenuScreens screenName, bool isShow, bool isCloseOtherScreens = false, object parameters = null)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i].screenName == screenName)
                {
                    screens[i].screenObject.SetActive(isShow);

                    // The AppDownload screen is passed the parameters to start its download as
                    // soon as it is toggled, including when it is hidden.
                    if (screenName == MainMenuScreens.AppDownload)
                    {
                        screens[i].screenObject.GetComponent<AppUpdateManager>().DownloadApp(parameters);
                    }
                    // Closing others goes on past the target, so screens listed after it close too.
                    if (!isCloseOtherScreens)
                    {
                        break;
                    }
                }
                else if (isCloseOtherScreens)
                {
                    screens[i].screenObject.SetActive(false);
                }
            }
        }

        public void ShowMessage(string message, System.Action callBack = null, string okButtonText = "Ok")
        {
            // Both overloads do nothing if no Message screen or object is configured. The object
            // is activated before its script is called.
            Screens messageScreen = screens.Where(x => x.screenName == MainMenuScreens.Message).FirstOrDefault();
            if (messageScreen != null && messageScreen.screenObject != null)
            {
                messageScreen.screenObject.SetActive(true);
                messageScreen.screenObject.GetComponent<MessageScript>().ShowSingleButtonPopUp(message, callBack, okButtonText);
            }
        }

        public void ShowMessage(string message, System.Action yesButton, System.Action noButton, string yesButtonText = "Yes", string noButtonText = "No")
        {
            Screens messageScreen = screens.Where(x => x.screenName == MainMenuScreens.Message).FirstOrDefault();
            if (messageScreen != null && messageScreen.screenObject != null)
            {
                messageScreen.screenObject.SetActive(true);
                messageScreen.screenObject.GetComponent<MessageScript>().ShowDualButtonPopUp(message, yesButton, noButton, yesButtonText, noButtonText);
            }
        }

        public bool CheckIfUserAccountBlock()
        {
            // Refreshes room visibility before checking, so rooms are updated even when the
            // account turns out to be blocked.
            UpdateRooms();

            if (PlayerDataManager.GetPlayerGameDetails().isAccountBlock)
            {
                // A blocked account gets a single-button popup whose OK button closes the
                // application. Returning true tells the caller to stop the login flow.
                ShowMessage("Your account is blocked by admin, please contact with admin to unlock your account", () =>
                {
                    GameManager.instance.CloseApplicationInLoop();
                }, "Ok");

                return true;
            }

            return false;
        }
    }
}
