/*
 * Screen loader for the main menu scene. Awake registers the menu screen prefabs. Start fits the
 * canvas to the screen, hides the warning popup, shows color selection and fetches user details,
 * which can resume an unfinished game when the app has just opened. Escape goes to back handling,
 * and the warning methods fill message parameters for this scene's own popup. LoadInGameScene
 * shows the loading screen before switching to the in-game scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WebServices = CasinoGames.WebServices;

namespace Ludo
{
    public class MainMenuController : ScreenLoader
    {
        public static MainMenuController instance;
        [SerializeField] private WarniningPopUpUI _warniningPopUpUI;
        void Awake()
        {
            instance = this;
            // Registration happens in Awake, before Start shows any screen.
            Init(PrefabContainer.Prefabs.mainMenu.GetPrefabsAsScreen());
        }

        void Start()
        {
            Canvas myCanvas = GetCanvas();
            _warniningPopUpUI.HidePopUP();
            if (myCanvas != null)
            {
                // The canvas renders through the main camera in camera space, which needs
                // worldCamera set.
                myCanvas.worldCamera = Camera.main;
                myCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                CanvasScaler scaler = myCanvas.GetComponent<CanvasScaler>();

                // Calculate the aspect ratio of the current resolution
                float targetAspectRatio = 16f / 9f; // Target aspect ratio for 16:9 resolution
                // Worked cases: 1920x1080 gives 1.78, equal to the target, so height is matched;
                // 1440x1080 gives 1.33, below the target, so width is matched.
                float currentAspectRatio = (float)Screen.width / (float)Screen.height;

                // Check if the aspect ratio is less than the target aspect ratio
                if (currentAspectRatio < targetAspectRatio)
                {
                    scaler.matchWidthOrHeight = 0f; // Set the scaler to match the canvas width to the screen width
                }
                else
                {
                    scaler.matchWidthOrHeight = 1f; // Set the scaler to match the canvas height to the screen height
                }
            }
            // Color selection is shown right away, before the user fetch finishes.
            OnSplashScreenDestroy();

            StartCoroutine(FetchUserDetails());
        }

        IEnumerator FetchUserDetails(int retryCount = 0)
        {
            // Without internet no request is made; Retry restarts this coroutine with a higher
            // retryCount and Cancel closes the application.
            if (!WebServices.instance.IsInternetAvailable())
            {
                ShowDoubleButtonWarning("Unable to fetch user details please check your internet connection and try again.", new Action(() =>
                {
                    StartCoroutine(FetchUserDetails(++retryCount));
                }), new Action(() => { GlobalGameManager.instance.CloseApplication(); }), "Retry", "Cancel");
            }
            else
            {
                ScreenUtility.ShowScreen(MainMenuScreens.LoadingScreen); // show loading screen while fetching user data.
                PlayerDataManager.FetchLudoUserDetails((isSuccess, data, errorMessage) =>
                {
                    // The loading screen is removed before either outcome is handled.
                    ScreenUtility.DestroyScreen(MainMenuScreens.LoadingScreen);
                    if (isSuccess)
                    {
                        // A previous game is resumed only on the first open of the app and only
                        // when the fetched data reports a last room id.
                        if (GlobalGameManager.instance.IsGameJustOpened() && data.IsLastRoomIdFound(out string roomId))
                        {
                            GlobalGameManager.instance.StartPreviousGame(PlayerDataManager.GetPlayerGameDetails().lastRoomId);
                        }
                    }
                    else
                    {
                        ShowDoubleButtonWarning("Unable to fetch user details please check your internet connection and try again.", new Action(() =>
                            {
                                StartCoroutine(FetchUserDetails(++retryCount));
                            }), new Action(() => { GlobalGameManager.instance.CloseApplication(); }), "Retry", "Cancel");
                    }
                });
            }
            // The coroutine ends at once; the fetch result arrives later through the callback.
            yield break;
        }

        void Update()
        {
            // Escape, which Unity also reports for the Android back button, goes to the same back
            // handling as the on-screen button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClickOnBack();
            }
        }

        public override void OnClickedOnBackButton()
        {
            SoundManager.instance.PlaySound(Sounds.Click);
            MessageUtilities.ShowDoubleButtonPopUP("Are you sure you wants to exit?", new Action(() =>
            {
                GlobalGameManager.instance.CloseApplication();
            }));
        }

        public void ShowScreen(MainMenuScreens screenName, ScreenParameters parameters = null)
        {
            // The enum's integer value is used as the screen index.
            SpawnScreen((int)screenName, parameters);
        }

        public void ShowSingleButtonWarning(string m_messageToShow, Action m_callBack = null, string m_okButtonText = "OK", bool m_isConvertToLocalLanguege = true)
        {
            // Builds a one-button message for this scene's popup, with m_callBack run from the OK
            // button.
            MessageUtilities.MessageParameters parameters = new MessageUtilities.MessageParameters();
            parameters.isConvertIntoLocalLanguage = m_isConvertToLocalLanguege;
            parameters.isShowSingleButtomPopUp = true;
            parameters.messageToShow = m_messageToShow;
            parameters.onClickOnOkButton = m_callBack;
            parameters.okButtonText = m_okButtonText;
            _warniningPopUpUI.ShowPopUP(parameters);
        }

        public void ShowDoubleButtonWarning(string m_messageToShow, Action m_yes_callBack = null, Action m_no_callBack = null, string m_yesButtonText = "Yes", string m_noButtonText = "No", bool m_isConvertToLocalLanguege = true)
        {
            // Same as the single-button version, but with yes and no callbacks and labels.
            MessageUtilities.MessageParameters parameters = new MessageUtilities.MessageParameters();
            parameters.isConvertIntoLocalLanguage = m_isConvertToLocalLanguege;
            parameters.isShowSingleButtomPopUp = false;
            parameters.messageToShow = m_messageToShow;
            parameters.onClickOnYesButton = m_yes_callBack;
            parameters.onClickOnNoButton = m_no_callBack;
            parameters.yesButtonText = m_yesButtonText;
            parameters.noButtonText = m_noButtonText;
            _warniningPopUpUI.ShowPopUP(parameters);
        }

        public void DestroyScreen(MainMenuScreens screenName)
        {
            base.DestroyScreen((int)screenName);
        }

        void OnSplashScreenDestroy()
        {
            ScreenUtility.ShowScreen(MainMenuScreens.ColorSelection);
        }

        public void StartOfflineGame()
        {
            // Offline matches are set to non-quick mode before the color selection screen opens.
            GlobalGameManager.instance.GetMatchDetails().isQuickMode = false;
            GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.OFFLINE;
            ScreenUtility.ShowScreen(MainMenuScreens.ColorSelection);
        }

        private IEnumerator WaitAndDestroySplash()
        {
            // Splash timing: wait, remove the splash, wait again, then show color selection.
            yield return new WaitForSeconds(GameConstant.SPLASH_SCREEN_DELAY);
            ScreenUtility.DestroyScreen(MainMenuScreens.Splash);
            yield return new WaitForSeconds(GameConstant.NEXT_SCREEN_COME_DELAY);
            OnSplashScreenDestroy();
        }

        public void LoadInGameScene()
        {
            StartCoroutine(WaitAndLoadInGameScene());
        }
        IEnumerator WaitAndLoadInGameScene()
        {
            // Waiting for the end of the frame lets the current frame finish before the loading
            // screen appears and the scene load starts.
            yield return new WaitForEndOfFrame();
            ScreenUtility.ShowScreen(MainMenuScreens.LoadingScreen);
            GlobalGameManager.instance.LoadScene(GameScenes.InGame);
        }

        /// <summary>
        /// Wraps the scene's message popup: showing activates it before filling the message, hiding
        /// deactivates it.
        /// </summary>
        [Serializable]
        public class WarniningPopUpUI
        {
            public MessageScript messageScript;

            public void ShowPopUP(MessageUtilities.MessageParameters m_messageParameters)
            {
                messageScript.gameObject.SetActive(true);
                messageScript.ShowMessage(m_messageParameters);
            }

            public void HidePopUP()
            {
                messageScript.gameObject.SetActive(false);
            }

        }
    }
}
