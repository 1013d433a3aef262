/*
 * Drives the table-selection screen: it stores the chosen board color and player count in the
 * shared match details, keeps the tables with that player count and quick-mode flag, and shows
 * them four per page sorted by entry fee. Start sets online mode and lets the child UI fire its
 * first color and player buttons, then uses cached room data or asks for it, with
 * OnRoomDetailsFound filling the list. Picking a table copies its id, fee, prize and commission
 * into the match details. The play path then checks block status, the chosen table and balance
 * before loading the game scene.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UtilityScript = Rummy.UtilityScript;

namespace Ludo
{
    public class ColorSelectionScript : MonoBehaviour, BackClickHandller
    {
        /// <summary>
        /// Static handle to the latest instance, set in Awake so other code can reach this screen.
        /// </summary>
        public static ColorSelectionScript instacne;
        [SerializeField] private ChildData _childData;
        /// <summary>
        /// Full room list; filteredRoomList is the subset for the current player count and mode,
        /// and only its current page is spawned.
        /// </summary>
        [SerializeField] private List<RoomData> _roomData = new List<RoomData>();
        [SerializeField] private List<RoomData> filteredRoomList = new List<RoomData>();
        /// <summary>
        /// Active-icon objects of the tables on the visible page only; the list is cleared whenever
        /// the page is rebuilt.
        /// </summary>
        private List<GameObject> spawnedRoomActiveEffects = new List<GameObject>();
        /// <summary>
        /// Index in filteredRoomList of the first table on the visible page; every assignment keeps
        /// it a multiple of MAX_ROOMS_PER_PAGE.
        /// </summary>
        private int roomStartIndex = 0;
        private const int MAX_ROOMS_PER_PAGE = 4;

        void Awake()
        {
            instacne = this;
        }

        void Start()
        {
            // Mode is set before Init because Init uses it to show or hide the room and play
            // sections.
            GlobalGameManager.instance.GetMatchDetails().gameMode = GameMode.ONLINE;
            // Init clicks the first color and player-count buttons, so numberOfPlayers is set
            // through OnPlayerCountChange before the filtering below.
            _childData.Init(OnBoardColorChange, OnPlayerCountChange, GlobalGameManager.instance.GetMatchDetails().gameMode);
            // Cached rooms are shown at once; otherwise a fetch is started instead.
            if (GlobalGameManager.instance.GetListOfRoomData() != null)
            {
                OnRoomDetailsFound(GlobalGameManager.instance.GetListOfRoomData());
            }
            else
            {
                GlobalGameManager.instance.FetchRoomDetails();
            }
        }

        /// <summary>
        /// Replaces the room list and rebuilds the view from the first page.
        /// </summary>
        public void OnRoomDetailsFound(List<RoomData> roomData)
        {
            _roomData = roomData;
            UpdateRoomLists();
        }

        public void UpdateRoomLists()
        {
            // With an empty room list nothing is rebuilt, so the previous page and the table
            // stored in the match details stay as they were.
            if (_roomData.Count > 0)
            {
                roomStartIndex = 0;
                int playersCount = GlobalGameManager.instance.GetMatchDetails().numberOfPlayers;
                bool isQuickMode = GlobalGameManager.instance.GetMatchDetails().isQuickMode;
                // Keeps tables whose player count and quick-mode flag both equal the match
                // details; with 4 players and quick mode off, a 2-player table or a quick 4-player
                // table is dropped.
                filteredRoomList = _roomData.Where(x => x.players == playersCount && x.isQuickMode == isQuickMode).ToList();
                SpawnRooms();
            }
        }

        private void SpawnRooms()
        {
            // Old table views are destroyed and their icons dropped from the list before the page
            // is rebuilt, so the icon list only holds icons of the new page.
            UtilityScript.DestroyAllChild(_childData.container);
            spawnedRoomActiveEffects.Clear();
            Button firstRoomButton = null;
            // Sorting here means indices from roomStartIndex refer to the list ordered by
            // ascending entry fee.
            filteredRoomList = filteredRoomList.OrderBy(x => x.entryFee).ToList();
            // Shows at most four tables starting at roomStartIndex; with 6 tables and
            // roomStartIndex 4, only indices 4 and 5 are spawned.
            for (int i = roomStartIndex; i < roomStartIndex + MAX_ROOMS_PER_PAGE && i < filteredRoomList.Count; i++)
            {
                RoomData room = filteredRoomList[i];
                GameObject roomView = Instantiate(_childData.roomPrefab, _childData.container);
                // The prefab needs children named EntryAmount, Win and ActiveIcon for these
                // lookups to find anything.
                roomView.transform.Find("EntryAmount").GetComponent<Text>().text = UIUtility.MakeString(room.entryFee);
                roomView.transform.Find("Win").GetComponent<Text>().text = UIUtility.MakeString(room.GetWinningAmount());
                GameObject activeEffectIcon = roomView.transform.Find("ActiveIcon").gameObject;
                spawnedRoomActiveEffects.Add(activeEffectIcon);
                Button roomButton = roomView.GetComponent<Button>();
                // Each listener captures its own room and icon, so a click lights only that
                // table's icon and copies that table's values into the shared match details.
                roomButton.onClick.AddListener(() =>
                {
                    DeActivateAllRoomsActiveEffects();
                    activeEffectIcon.SetActive(true);
                    GlobalGameManager.instance.GetMatchDetails().roomId = room.roomId;
                    GlobalGameManager.instance.GetMatchDetails().entryAmount = room.entryFee;
                    GlobalGameManager.instance.GetMatchDetails().winnigAmount = room.GetWinningAmount();
                    GlobalGameManager.instance.GetMatchDetails().commission = room.commision;
                });
                if (firstRoomButton == null)
                {
                    firstRoomButton = roomButton;
                }
            }
            // Auto-selects the first table on the page, so the match details always hold a table
            // from the visible page. If the page is empty, the table fields are cleared.
            if (firstRoomButton != null)
            {
                firstRoomButton.onClick.Invoke();
            }
            else
            {
                GlobalGameManager.instance.GetMatchDetails().roomId = "";
                GlobalGameManager.instance.GetMatchDetails().entryAmount = 0;
                GlobalGameManager.instance.GetMatchDetails().winnigAmount = 0;
                GlobalGameManager.instance.GetMatchDetails().commission = 0;
            }
        }

        /// <summary>
        /// The block check comes first. Offline play clears the table fields so that no fee is
        /// charged. Online play needs a chosen table and the total balance to cover its entry fee.
        /// </summary>
        public void OnClickOnPlay()
        {
            if (PlayerDataManager.GetPlayerGameDetails().IsAccountOrBetBlock())
            {
                MessageUtilities.ShowSingleButtonPopUP("Your account is blocked please contact to your agent or distributor");
            }
            else
            {
                if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
                {
                    GlobalGameManager.instance.GetMatchDetails().roomId = "";
                    GlobalGameManager.instance.GetMatchDetails().entryAmount = 0;
                    GlobalGameManager.instance.GetMatchDetails().winnigAmount = 0;
                    MainMenuController.instance.LoadInGameScene();
                }
                else if (string.IsNullOrEmpty(GlobalGameManager.instance.GetMatchDetails().roomId))
                {
                    // An empty roomId here comes from a page with no tables, which SpawnRooms
                    // clears.
                    MessageUtilities.ShowSingleButtonPopUP("No table found for the selected players, please select another.");
                }
                else
                {
                    // Equal balance is enough: a fee of 50 with a total balance of 50 passes.
                    if (GlobalGameManager.instance.GetMatchDetails().entryAmount <= PlayerDataManager.GetPlayerGameDetails().GetTotalBalance())
                    {
                        if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.PlAY_WITH_FRIENDS)
                        {
                            // In play-with-friends mode the player who presses play is marked as
                            // the room's creator; joinRoom in HandleClickEvent sets the flag to
                            // false instead.
                            GlobalGameManager.instance.GetMatchDetails().isRoomCreator = true;
                        }
                        StartCoroutine(WaitAndLoadGameScene());
                    }
                    else
                    {
                        MessageUtilities.ShowSingleButtonPopUP("You don't have sufficient balance please add balance to continue.");
                    }
                }
            }
        }

        IEnumerator WaitAndLoadGameScene()
        {
            // The loading screen stays up on the path that loads the scene and is removed on every
            // other outcome so the popup can be seen.
            ScreenUtility.ShowScreen(MainMenuScreens.LoadingScreen);
            // The short pause lets the loading screen appear before the request starts.
            yield return new WaitForSeconds(.3f);
            PlayerDataManager.FetchLudoUserDetails((isSuccess, playerData, errorMessage) =>
             {
                 if (isSuccess)
                 {
                     PlayerProgressData.DataContainer playerProgress = PlayerDataManager.GetPlayerProgressData().data;
                     // A lastRoomId that is empty or "0" means there is no unfinished game; any
                     // other value stops the new game, and the popup's button resumes that room
                     // instead.
                     if (string.IsNullOrEmpty(playerData.lastRoomId) == false && playerData.lastRoomId != "0")
                     {
                         ScreenUtility.DestroyScreen(MainMenuScreens.LoadingScreen);
                         MessageUtilities.ShowSingleButtonPopUP("Previous game is not ended yet please leave or complete running game.", () => GlobalGameManager.instance.StartPreviousGame(playerData.lastRoomId));
                     }
                     else
                     {
                         MainMenuController.instance.LoadInGameScene();
                     }
                 }
                 else
                 {
                     ScreenUtility.DestroyScreen(MainMenuScreens.LoadingScreen);
                     // Retry runs this coroutine again from the loading screen; Cancel does
                     // nothing.
                     MessageUtilities.ShowDoubleButtonPopUP("Unable to fetch user details please check your internet connection and try again.", () => StartCoroutine(WaitAndLoadGameScene()), () => { }, "Retry", "Cancel");
                 }
             });
            // The coroutine does not wait for the fetch callback, which may run after the
            // coroutine has ended.
            yield return new WaitForEndOfFrame();
        }

        public void OnBoardColorChange(BoardColors m_boardColor)
        {
            // Stores the chosen color only; the room list does not depend on it.
            GlobalGameManager.instance.GetMatchDetails().userChoosenColor = m_boardColor;
        }

        public void OnPlayerCountChange(int m_playerCount)
        {
            GlobalGameManager.instance.GetMatchDetails().numberOfPlayers = m_playerCount;
            // Changing the player count refilters and returns to the first page, which also
            // selects that page's cheapest table.
            UpdateRoomLists();
        }

        void DeActivateAllRoomsActiveEffects()
        {
            for (int i = 0; i < spawnedRoomActiveEffects.Count; i++)
            {
                spawnedRoomActiveEffects[i].SetActive(false);
            }
        }


        public void OnClickedOnBackButton()
        {
            // Stores 1 under SplashScreenShow before the application is closed.
            PlayerPrefs.SetInt("SplashScreenShow", 1);
            SoundManager.instance.PlaySound(Sounds.Click);
            GlobalGameManager.instance.CloseApplication();
        }

        public void HandleClickEvent(string eventName)
        {
            // Back plays its own click sound in OnClickedOnBackButton, so it is left out here to
            // avoid a double sound.
            if (eventName != "back")
            {
                SoundManager.instance.PlaySound(Sounds.Click);
            }
            switch (eventName)
            {
                case "back":
                    {
                        OnClickedOnBackButton();
                    }
                    break;
                case "next":
                    {
                        // Moves forward one page if any table lies beyond the current page,
                        // otherwise wraps to the first: with 10 tables, start 4 goes to 8 and
                        // start 8 wraps to 0.
                        if (filteredRoomList.Count > roomStartIndex + MAX_ROOMS_PER_PAGE)
                        {
                            roomStartIndex += MAX_ROOMS_PER_PAGE;
                        }
                        else
                        {
                            roomStartIndex = 0;
                        }
                        SpawnRooms();
                    }
                    break;
                case "prev":
                    {
                        // Moves back one page, or from the first page wraps to the start of the
                        // last page.
                        if (filteredRoomList.Count <= MAX_ROOMS_PER_PAGE)
                        {
                            roomStartIndex = 0;
                        }
                        else if (roomStartIndex >= MAX_ROOMS_PER_PAGE)
                        {
                            roomStartIndex -= MAX_ROOMS_PER_PAGE;
                        }
                        else
                        {
                            // The last page starts at the count rounded down to a multiple of
                            // four, less one page when the count divides evenly: 10 tables give 8,
                            // 8 tables give 4.
                            roomStartIndex = (filteredRoomList.Count / MAX_ROOMS_PER_PAGE);
                            roomStartIndex *= MAX_ROOMS_PER_PAGE;
                            if (roomStartIndex > 0 && filteredRoomList.Count % MAX_ROOMS_PER_PAGE == 0)
                            {
                                roomStartIndex -= MAX_ROOMS_PER_PAGE;
                            }
                        }
                        SpawnRooms();
                    }
                    break;
                case "joinRoom":
                    {
                        // Joining marks the player as not the creator and loads the game scene
                        // directly rather than through OnClickOnPlay.
                        GlobalGameManager.instance.GetMatchDetails().isRoomCreator = false;
                        MainMenuController.instance.LoadInGameScene();
                    }
                    break;
                case "createRoom":
                case "play":
                    {
                        // StoreMatchDetails runs first, before any check, on every play or create
                        // press.
                        GlobalGameManager.instance.StoreMatchDetails();
                        if (GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE)
                        {
                            OnClickOnPlay();
                        }
                        else
                        {
                            // Online play is checked for balance here and again inside
                            // OnClickOnPlay, which also covers the block check and a missing
                            // table.
                            if (CanJoinToRoom(GlobalGameManager.instance.GetMatchDetails().entryAmount))
                            {
                                OnClickOnPlay();
                            }
                            else
                            {
                                MessageUtilities.ShowSingleButtonPopUP("You don't have sufficient balance.");
                            }
                        }
                    }
                    break;
                case "addMoney":
                    {
                        ScreenUtility.ShowScreen(MainMenuScreens.AddCash);
                    }
                    break;
                case "confirmPlay":
                    {
                        OnClickOnPlay();
                    }
                    break;
                default:
                    Debug.LogError("Unhandled event name ");
                    break;
            }
        }

        /// <summary>
        /// True when the total balance is at least the entry fee; equal amounts pass, as in
        /// OnClickOnPlay.
        /// </summary>
        private bool CanJoinToRoom(float entryAmount)
        {
            PlayerGameDetails playerDetails = PlayerDataManager.GetPlayerGameDetails();
            return playerDetails.GetTotalBalance() >= entryAmount;
        }

        /// <summary>
        /// Inspector-wired widgets of this screen: the color and player-count button groups, the
        /// room prefab and its container, and the sections shown per game mode.
        /// </summary>
        [Serializable]
        public class ChildData
        {
            public ButtonData[] colorActiveEffect;
            public ButtonData[] playersActiveEffect;
            public GameObject roomPrefab;
            public Transform container;
            public GameObject privateTablePlayButtonParent;
            public GameObject playButtonParent;
            public GameObject roomSelectionParent;

            public void Init(Action<BoardColors> boardColorChangeCallBack, Action<int> playerSelectionCallBack, GameMode gameMode)
            {
                // Room selection is hidden in offline mode, and the play button section is hidden
                // in play-with-friends mode.
                roomSelectionParent.SetActive(gameMode != GameMode.OFFLINE);
                if (gameMode == GameMode.PlAY_WITH_FRIENDS)
                {
                    playButtonParent.SetActive(false);
                }
                else
                {
                    playButtonParent.SetActive(true);
                }
                // Each group works as a radio set: a click hides every active effect in the group,
                // shows the clicked one and reports its buttonValue.
                for (int i = 0; i < colorActiveEffect.Length; i++)
                {
                    colorActiveEffect[i].SetListner((m_buttonData) =>
                    {
                        DeactivateAll(colorActiveEffect);
                        m_buttonData.Toggle(true);
                        // buttonValue is cast to BoardColors, so color buttons must hold values of
                        // that enum.
                        boardColorChangeCallBack?.Invoke((BoardColors)m_buttonData.buttonValue);
                    });
                }
                for (int i = 0; i < playersActiveEffect.Length; i++)
                {
                    playersActiveEffect[i].SetListner((m_buttonData) =>
                    {
                        DeactivateAll(playersActiveEffect);
                        m_buttonData.Toggle(true);
                        playerSelectionCallBack?.Invoke(m_buttonData.buttonValue);
                    });
                }
                // Clicking element 0 of both groups picks the defaults and fires the callbacks;
                // each array needs at least one entry for this to work.
                colorActiveEffect[0].ExecuteAssignedMethod();
                playersActiveEffect[0].ExecuteAssignedMethod();
            }

            private void DeactivateAll(ButtonData[] objectsToDisable)
            {
                for (int i = 0; i < objectsToDisable.Length; i++)
                {
                    objectsToDisable[i].Toggle(false);
                }

            }
            /// <summary>
            /// One selectable button with its highlight object and the value it reports when
            /// clicked.
            /// </summary>
            [Serializable]
            public class ButtonData
            {
                public int buttonValue;
                public GameObject activeEffect;
                public Button button;
                public void SetListner(Action<ButtonData> callBack)
                {
                    // Removing old listeners first means a repeated Init leaves one handler per
                    // button rather than a growing stack.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() => callBack?.Invoke(this));
                }
                public void ExecuteAssignedMethod()
                {
                    // Runs every listener on the button as if the player had clicked it.
                    button.onClick.Invoke();
                }

                public void Toggle(bool isShow)
                {
                    activeEffect.SetActive(isShow);
                }
            }
        }
    }
    /// <summary>
    /// Table description; Init derives the quick-mode flag from mode.
    /// </summary>
    [System.Serializable]
    public class RoomData
    {
        public string roomId;
        public float commision;
        public float entryFee;
        public int players;
        public string mode;
        public int startRoundTime;
        public int tokenMoveTime;
        public int rollDiceTime;
        public bool isQuickMode;
        public int numberOfOnlinePlayers;
        public float GetWinningAmount()
        {
            // The prize pool is the fee times the seat count, less the commission percent: fee 10,
            // 4 players and commission 10 give 40 - 4 = 36.
            float total = entryFee * players;
            return total - (total * (commision / 100));
        }

        public void Init()
        {
            // Only the first character is checked, for Q in either case, so mode must be non-empty
            // for the index to succeed.
            isQuickMode = mode[0] == 'Q' || mode[0] == 'q';
        }
    }
}
