/*
 * Keeps the result-history strip for the current game scene and a list of the player's own bet
 * records. Start clears every slot and works out from the scene whether text colours, alignments
 * and background sprites apply. Results then arrive by one of two paths. Normally they come from
 * the server through SetServerGivenHistoryList and are drawn once FetchHistory has asked for them.
 * In manual-mode rooms they come instead from AddLocalHistoryData. Both paths build HistoryData
 * lists and pass them to ShowHistoryOnUI, which fills the HistoryElement slots in list order and
 * hands the last entry to the wheel or card scroller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    public class HistoryUiManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so another instance waking later replaces it.
        /// </summary>
        public static HistoryUiManager instance;

        /// <summary>
        /// One slot per shown result; its length caps how many results ShowHistoryOnUI draws and
        /// how many manual-mode results are kept.
        /// </summary>
        [SerializeField] private HistoryElement[] historyTexts;

        /// <summary>
        /// Used as slot backgrounds when a result's colour type is Red or Black, in scenes that
        /// apply sprites but don't pick them from bgImageList.
        /// </summary>
        public Sprite redSprite;
        public Sprite blackSprite;

        [SerializeField] private ColorData _colorData;

        /// <summary>
        /// Only bets with a playPoint above zero are added; GetLocalBetList hands out this same
        /// list object.
        /// </summary>
        [SerializeField] private List<LocalBetHistoryData> _localBetHistoryData = new List<LocalBetHistoryData>();

        /// <summary>
        /// Indexed by result number minus one, so entry 0 belongs to result "1".
        /// </summary>
        [SerializeField] private List<Sprite> bgImageList;

        private List<string> localHistoryList = new List<string>();

        /// <summary>
        /// Holds the caller's list object itself, which SetServerGivenHistoryList reverses in
        /// place.
        /// </summary>
        public  List<TableHistoryData> serverGivenTableHistoryList = new List<TableHistoryData>();

        /// <summary>
        /// These flags are fixed once in Start from the current scene and copied into each
        /// HistoryParameters.
        /// </summary>
        private bool isApplyNumberColors;
        private bool isApplyAlignment;
        private bool isApplySprite;
        private bool isPickSpriteFromList;

        /// <summary>
        /// Manual-mode results, oldest first, trimmed to at most historyTexts.Length entries.
        /// </summary>
        private List<HistoryData> manualModeHistoryList = new List<HistoryData>();

        /// <summary>
        /// Read from the room data in Start; when true, server history is ignored and only
        /// AddLocalHistoryData feeds the strip.
        /// </summary>
        private bool isManualMode;

        private Scenes currentScene;
        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // Clears every slot before any data arrives, so slots that are never filled stay
            // empty.
            ResetHistory();
            currentScene = GameManager.instance.GetCurrentScene();
            isApplyNumberColors = currentScene == Scenes.AmericanRoulette ||
                                  currentScene == Scenes.RouletteTimer || currentScene==Scenes.FunCasino;
            isApplyAlignment = currentScene == Scenes.RouletteTimer;
            // These scenes take slot backgrounds from bgImageList by result number instead of from
            // the red and black sprites.
            isPickSpriteFromList = currentScene == Scenes.DragonVsTiger ||
                                   currentScene == Scenes.HorseGame || currentScene == Scenes.BullRace;

            // isApplySprite also decides whether ShowHistory touches bgImage at all. AndarBahar is
            // included because ShowHistoryOnUI later gives it a card sprite. DragonVsTiger appears
            // in both lists, but the pick-from-list branch is checked first.
            isApplySprite = isPickSpriteFromList || currentScene == Scenes.FunCasino ||
                            currentScene == Scenes.DragonVsTiger||currentScene==Scenes.AndarBahar;


            isManualMode = GameManager.instance.GetCurrentRoomData().isManualMode;
        }

        private void ResetHistory()
        {
            for (int i = 0; i < historyTexts.Length; i++)
            {
                historyTexts[i].Reset();
            }
        }

        /// <summary>
        /// Bets with a playPoint of zero or less stay out of the bet list, yet in manual mode their
        /// result still enters the strip.
        /// </summary>
        public void AddLocalHistoryData(LocalBetHistoryData m_history)
        {
            if (m_history.playPoint > 0)
            {
                _localBetHistoryData.Add(m_history);
            }

            if (isManualMode)
            {
                // The bonus is fixed to "1", which ShowHistory shows as an empty bonus label
                // outside FunTargetTimer.
                manualModeHistoryList.Add(new HistoryData(m_history.resultNumber, "1"));

                // Drops the oldest entries from the front until the list fits the slots; with 8
                // slots and 9 entries, excessCount is 1 and entry 0 goes. When the list is
                // shorter, excessCount is negative and the loop doesn't run.
                int excessCount = manualModeHistoryList.Count - historyTexts.Length;

                for (int i = 0; i < excessCount; i++)
                {
                    if (manualModeHistoryList.Count <= 0)
                    {
                        break;
                    }

                    manualModeHistoryList.RemoveAt(0);
                }

                ShowHistoryOnUI(manualModeHistoryList);
            }
        }

        public List<LocalBetHistoryData> GetLocalBetList()
        {
            return _localBetHistoryData;
        }

        /// <summary>
        /// Ignored in manual mode. Otherwise stores the list and reverses it in place, which also
        /// reorders the caller's list.
        /// </summary>
        public void SetServerGivenHistoryList(List<TableHistoryData> m_tableHistoryData)
        {
            if (isManualMode)
            {
                return;
            }

            serverGivenTableHistoryList = m_tableHistoryData;
            if (serverGivenTableHistoryList != null && serverGivenTableHistoryList.Count > 0)
            {
                serverGivenTableHistoryList.Reverse();
            }

            // A FetchHistory that found no data leaves the fetch pending, so the list is drawn as
            // soon as it arrives here.
            if (_isFetchingHistoryData)
            {
                ParseServerGivenHistoryList();
            }
        }

        private bool _isFetchingHistoryData = false;
        private bool isAvoidLastNumber;
        /// <summary>
        /// Requests a draw of the server history; m_isAvoidLastNumber makes the draw skip the first
        /// entry of the reversed list. If no data is stored yet, drawing waits for
        /// SetServerGivenHistoryList.
        /// </summary>
        public void FetchHistory(bool m_isAvoidLastNumber)
        {
            isAvoidLastNumber = m_isAvoidLastNumber;
            _isFetchingHistoryData = true;
            ParseServerGivenHistoryList();
        }

        /// <summary>
        /// Takes up to historyTexts.Length entries from the front of the reversed list and flips
        /// them back before showing them.
        /// </summary>
        private  void ParseServerGivenHistoryList()
        {
            if (serverGivenTableHistoryList == null || serverGivenTableHistoryList.Count <= 0)
            {
                return;
            }
            // Cleared only once there is data, so a null or empty list keeps the request pending.
            _isFetchingHistoryData = false;

            int endIndex = historyTexts.Length;
            int startIndex = 0;
            if (endIndex > serverGivenTableHistoryList.Count)
            {
                endIndex = serverGivenTableHistoryList.Count;
            }

            // Skipping shifts the window on by one entry; with 10 slots and 15 entries, indices 1
            // to 10 are taken.
            if (isAvoidLastNumber)
            {
                endIndex++;
                startIndex++;
            }

            List<HistoryData> tempHistoryDataList = new List<HistoryData>();
            // If the shifted window runs past the list, the skip is dropped. With 10 slots and 5
            // entries the window would be 1 to 6, so indices 0 to 4 are all shown instead.
            if (serverGivenTableHistoryList.Count < endIndex)
            {
                startIndex = 0;
                endIndex = serverGivenTableHistoryList.Count;
            }

            for (int i = startIndex; i < endIndex; i++)
            {
                tempHistoryDataList.Add(new HistoryData(serverGivenTableHistoryList[i]));
            }
            
            // Restores the order the entries had before SetServerGivenHistoryList reversed the
            // list.
            tempHistoryDataList.Reverse();
            ShowHistoryOnUI(tempHistoryDataList);
        }

        /// <summary>
        /// Slot i shows historyList[i], and slots past the end of the list are reset. The last list
        /// entry is then passed on to whichever result display exists.
        /// </summary>
        public void ShowHistoryOnUI(List<HistoryData> historyList)
        {

            for (int i = 0; i < historyTexts.Length; i++)
            {
                int tempI = i;
                if (tempI < historyList.Count)
                {
                    HistoryParameters tempParameters = new HistoryParameters();
                    tempParameters.res = historyList[tempI];
                    tempParameters.isApplyTextColor = isApplyNumberColors;
                    tempParameters.isApplyAlignments = isApplyAlignment;
                    tempParameters.isApplySprite = isApplySprite;
                    // Computed from the converted number; it drives the text colour, the alignment
                    // and the red or black sprite choice.
                    tempParameters.textProperties = CommonUtility.GetTextProperties(historyList[tempI].number);
                    if (isPickSpriteFromList)
                    {
                        // Expects a whole number from 1 to bgImageList.Count; "3" selects
                        // bgImageList[2].
                        int tempIndex = int.Parse(historyList[tempI].number);
                        tempParameters.bgSprite = bgImageList[tempIndex-1];
                       
                    }

                    else if (isApplySprite)
                    {
                        // Colour types other than Red and Black leave bgSprite null, so
                        // ShowHistory disables the slot background.
                        if (tempParameters.textProperties.colorType == TextProperties.ColorType.Red)
                        {
                            tempParameters.bgSprite = redSprite;
                        }
                        else if (tempParameters.textProperties.colorType == TextProperties.ColorType.Black)
                        {
                            tempParameters.bgSprite = blackSprite;
                        }


                    }

                    // Runs after the branches above, so in AndarBahar the card sprite for the
                    // result number replaces any sprite chosen there.
                    if (currentScene == Scenes.AndarBahar)
                    {
                        tempParameters.bgSprite = CardScroller.instance.GetCardSpriteData().GetSprite(int.Parse(tempParameters.res.number));
                    }
                    historyTexts[tempI].ShowHistory(tempParameters);
                }
                else
                {
                    historyTexts[tempI].Reset();
                }
            }

            if (historyList != null && historyList.Count > 0)
            {
                if (historyList[historyList.Count-1] != null)
                {
                    // The wheel controller, when present, takes precedence over the card scroller.
                    if (FunTargetTimerWheelController.instance != null)
                    {
                        FunTargetTimerWheelController.instance.ShowLastWin(historyList[historyList.Count-1].number);
                        // ShowLastWin gets the converted number. The wheel is rotated with the raw
                        // serverGivenNumber and the bonus, and only when no wheel animation is
                        // running.
                        if (!FunTargetTimerWheelController.instance.IsWheelAnimationRunning())
                        {
                            FunTargetTimerWheelController.instance.RotateWheelAt(historyList[historyList.Count-1].serverGivenNumber, historyList[historyList.Count-1].bonus);
                        }
                    }
                    else if (CardScroller.instance != null)
                    {
                        // The end result is shown only while no card animation is running.
                        if (!CardScroller.instance.IsAnimationRunning())
                        {
                            CardScroller.instance.ShowEndResult(historyList[historyList.Count - 1].number);
                        }
                      
                    }

                }

            }
        }


        /// <summary>
        /// One history slot. historyText and bonusText may be left unassigned, and bonusText is
        /// updated only when historyText is set.
        /// </summary>
        [Serializable]
        public class HistoryElement
        {
            public Text historyText;
            public Text bonusText;
            public Image bgImage;

            public void ShowHistory(HistoryParameters m_parameters)
            {
                CommonUtility.Toggle(bgImage, true);
                if (historyText != null)
                {
                    historyText.text = m_parameters.res.number;
                    if (m_parameters.isApplyTextColor)
                    {
                        historyText.color = m_parameters.textProperties.color;
                    }

                    if (m_parameters.isApplyAlignments)
                    {
                        historyText.alignment = m_parameters.textProperties.textAnchor;
                    }

                    if (bonusText != null)
                    {
                        // FunTargetTimer always shows the bonus with a lower-case x, even "1".
                        // Other scenes add an upper-case X only to bonuses other than "1" or "1x"
                        // in any case, so "2" becomes "2X" and "1X" is blanked.
                        if (GameManager.instance.GetCurrentScene() == Scenes.FunTargetTimer)
                        {
                            bonusText.text = m_parameters.res.bonus + "x";
                        }
                        else if (m_parameters.res.bonus.ToLower() != "1" && m_parameters.res.bonus.ToLower() != "1x")
                        {
                            bonusText.text = m_parameters.res.bonus + "X";
                        }
                        else
                        {
                            bonusText.text = "";
                        }

                    }

                }

                // The background is left alone unless the scene applies sprites; when it does, a
                // null sprite hides the image.
                if (bgImage != null && m_parameters.isApplySprite)
                {
                    if (m_parameters.bgSprite != null)
                    {
                        bgImage.sprite = m_parameters.bgSprite;
                        bgImage.enabled = true;
                    }
                    else
                    {
                        bgImage.enabled = false;
                    }
                }
            }

            public void Reset()
            {
                if (historyText != null)
                {
                    historyText.text = "";
                }

                if (bonusText != null)
                {
                    bonusText.text = "";
                }
              CommonUtility.Toggle(bgImage, false);
                
            }
        }


        /// <summary>
        /// Maps a result number to one of three inspector-set colours, each paired with an
        /// alignment.
        /// </summary>
        [Serializable]
        public class ColorData
        {
            [SerializeField] private Color leftAlignmentColor;
            [SerializeField] private Color rightAlignmenetColor;
            [SerializeField] private Color centerAlignmentColor;

            public bool isApplyColor = false;

            [Serializable]
            public class NumberColorData
            {
                public Color color;
                public TextAlignment alignment;

                public NumberColorData(Color m_color, TextAlignment m_textAlignment)
                {
                    color = m_color;
                    alignment = m_textAlignment;
                }

                public NumberColorData()
                {
                }
            }

            /// <summary>
            /// "0" and "37" give the centre pair, the eighteen listed strings give the right pair,
            /// and any other string, including a non-numeric one, gives the left pair; "5" gives
            /// right and "2" gives left.
            /// </summary>
            public NumberColorData GetNumberColor(string num)
            {
                switch (num)
                {
                    case "0":
                    case "37":
                        return new NumberColorData(centerAlignmentColor, TextAlignment.Center);
                    default:
                        if (num == "32" || num == "19" || num == "21" || num == "25" || num == "34" || num == "27" ||
                            num == "36" || num == "30" || num == "23" || num == "5" || num == "16" || num == "1" ||
                            num == "14" || num == "9" || num == "18" || num == "7" || num == "12" || num == "3")
                        {
                            return new NumberColorData(rightAlignmenetColor, TextAlignment.Right);
                        }

                        return new NumberColorData(leftAlignmentColor, TextAlignment.Left);
                }
            }
        }
    }

    /// <summary>
    /// Carries everything one slot needs from ShowHistoryOnUI to HistoryElement.ShowHistory;
    /// bgSprite stays null unless a sprite rule matched.
    /// </summary>
    [Serializable]
    public class HistoryParameters
    {
        public HistoryData res;
        public bool isApplyTextColor;
        public bool isApplyAlignments;
        public bool isApplySprite;
        public TextProperties textProperties;
        public Sprite bgSprite;
    }

    /// <summary>
    /// One result. number is converted for the current scene and used for display and sprite
    /// lookup, while serverGivenNumber keeps the raw value for wheel rotation.
    /// </summary>
    [Serializable]
    public class HistoryData
    {
        public string number;
        public string serverGivenNumber;
        public string bonus;

        public HistoryData(TableHistoryData m_tableHistoryData)
        {
            // Concatenating with "" yields a string whatever number's type is, and a null becomes
            // an empty string before conversion.
            serverGivenNumber = m_tableHistoryData.number + "" ?? "";
            string tempString = m_tableHistoryData.number + "" ?? "";
            tempString = CommonUtility.ConvertWheelNumberIntoLocalValue(tempString, GameManager.instance.GetCurrentScene());
            number = tempString;
            bonus = m_tableHistoryData.bonusX + "" ?? "";
        }

        /// <summary>
        /// Builds manual-mode results; the raw value is saved before the conversion overwrites the
        /// parameter.
        /// </summary>
        public HistoryData(string m_num, string m_bonus)
        {
            serverGivenNumber = m_num;
            m_num = CommonUtility.ConvertWheelNumberIntoLocalValue(m_num, GameManager.instance.GetCurrentScene());
            number = m_num;
            bonus = m_bonus;
        }

        public HistoryData()
        {
        }
    }

    [Serializable]
    public class NumberBg
    {
        public string number;
        public Sprite sprite;
        public NumberBg(string m_number,Sprite m_sprite)
        {
            number = m_number;
            sprite = m_sprite;
        }

        public NumberBg()
        {
        }
    }
    /// <summary>
    /// One bet record, shown as a row on the info screen.
    /// </summary>
    [Serializable]
    public class LocalBetHistoryData
    {
        public string handID;
        public double playPoint;
        public double winPoint;
        public string resultNumber;
    

        /// <summary>
        /// Child objects named "SrNo", "GameID", "Play" and "Win" must exist on element, or Find returns
        /// null and the call throws. "BallPos" is needed only when isAddBallPos is true.
        /// </summary>
        public void UpdateUI(GameObject element, int index, bool isAddBallPos = false)
        {
            element.transform.Find("SrNo").GetComponent<Text>().text = index + ""??"";
            element.transform.Find("GameID").GetComponent<Text>().text = handID;
            // Casting to long truncates toward zero, so 12.9 shows as "12" and -3.7 as "-3".
            element.transform.Find("Play").GetComponent<Text>().text = (long)playPoint + "";
            element.transform.Find("Win").GetComponent<Text>().text = ((long)winPoint) + "";

            if (isAddBallPos)
            {
                element.transform.Find("BallPos").GetComponent<Text>().text = resultNumber??"";
            }
        }

        public LocalBetHistoryData(string m_handId, double m_playPoint, double m_winPoint , string res)
        {
            handID = m_handId;
            playPoint = m_playPoint;
            winPoint = m_winPoint;
            // Only the result number is converted for the scene; handID and the points are stored
            // as given.
            resultNumber=CommonUtility.ConvertWheelNumberIntoLocalValue(res,GameManager.instance.GetCurrentScene());
        }

        public LocalBetHistoryData()
        {
        }
    }
}
