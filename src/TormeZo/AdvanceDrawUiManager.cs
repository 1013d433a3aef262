/*
 * Offers advance draw times as a list of tickable slots built on the children of timeSlotParent.
 * On its first run, Init gives each child a draw time, spaced TIME_DIFFERENCE minutes apart from
 * the configured start. Each later run re-marks which slots are still open against the server time
 * set through GetServerDateTime, so that call should come before ToggleScreen. Slots can be ticked
 * one by one, by a count of the first N typed into the input field, or all at once through Draw
 * All. Submit passes the ticked draw times to WinBettingHandller and closes the screen.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CasinoGames;
using TormeZo;

namespace TormeZo
{
    [Serializable]
    public class AdvanceDrawConfigTime{
        /// <summary>
        /// Base time for the slot list; the first slot is TIME_DIFFERENCE minutes after it.
        /// </summary>
        public DateTime slotStartTime;
        public int TIME_DIFFERENCE;
    }
    public class AdvanceDrawUiManager : MonoBehaviour
    {
        [Serializable]
        public class TimeSlotData
        {
            public DateTime drawTime;
            public DateTime drawTimeToShow;
            public TMP_Text label;
            public GameObject checkMark;
            public Image checkMarkBg;

            public bool IsInteractable;
            public GameObject parentObj;
            public TimeSlotData(GameObject slotObj, DateTime m_timeSlot, bool m_isInteractable, Action<TimeSlotData> callBack)
            {
                parentObj=slotObj;
                label = slotObj.transform.Find("Text").GetComponent<TMP_Text>();
                label.text = m_timeSlot.ToString("hh:mm tt");
                checkMark = slotObj.transform.Find("CheckMarkBg/Icon").gameObject;
                checkMarkBg = slotObj.transform.Find("CheckMarkBg").GetComponent<Image>();
                IsInteractable = m_isInteractable;
                ToggleInteractable(IsInteractable);
                drawTime = m_timeSlot;
                // Whether a slot is open is judged on this time, 14 minutes after the draw time,
                // not on the draw time itself.
                drawTimeToShow=m_timeSlot.AddMinutes(14);
                checkMark.SetActive(false);
                // Existing listeners are removed so each button ends up with a single handler.
                Button _button = parentObj.GetComponent<Button>();
                if (_button != null)
                {
                    _button.onClick.RemoveAllListeners();
                    _button.onClick.AddListener(() =>
                    {
                        // A tick is ignored while the slot is not interactable, since
                        // ToggleCheckMark checks IsInteractable; clearing one always works.
                        ToggleCheckMark(!checkMark.activeSelf);
                        callBack?.Invoke(this);
                    });
                }
            }

            /// <summary>
            /// Dimming to 30% alpha only changes the look; it doesn't clear a tick that is already
            /// set, which ToggleScreen does afterwards.
            /// </summary>
            public void ToggleInteractable(bool isShow)
            {
                IsInteractable = isShow;
                UIUtility.SetAlpha(label, isShow ? 1f : 0.3f);
                UIUtility.SetAlpha(checkMarkBg, isShow ? 1f : 0.3f);
            }

            public void ToggleCheckMark(bool isShow)
            {
                if (IsInteractable || !isShow)
                {
                    checkMark.SetActive(isShow);
                }
            }

            public bool IsCheckMarkActive()
            {
                return checkMark.activeSelf;
            }
        }
        public static AdvanceDrawUiManager instance;
        /// <summary>
        /// Replaced by the configured TIME_DIFFERENCE on every Init.
        /// </summary>
        public static int DIFFERENCE_BETWEEN_EACH_TIME=2;
        public Transform timeSlotParent;
        public GameObject parentScreen;
        public GameObject drawAllCheckMark;
        public TMP_InputField inputField;
        bool isInitialized;
        List<TimeSlotData> listOfTimeSlots = new List<TimeSlotData>();
        /// <summary>
        /// Holds the slots that were open at the last Init, in child order; the input field counts
        /// along this list.
        /// </summary>
        List<TimeSlotData> availableTimeSlot=new List<TimeSlotData>();
        AdvanceDrawConfigTime _advanceDrawConfig;
        DateTime _currentServerDateTime;
        void Awake()
        {
            instance = this;
        }

        

        void Init()
        {

            inputField.text="";
            availableTimeSlot.Clear();
            _advanceDrawConfig=GameManager.instance.GetAdvanceDrawConfig();
            DIFFERENCE_BETWEEN_EACH_TIME=_advanceDrawConfig.TIME_DIFFERENCE;
            // Cut-off for open slots, e.g. a server time of 10:00 with a 15-minute difference
            // gives 10:14.
            DateTime _threshold=_currentServerDateTime.AddMinutes(DIFFERENCE_BETWEEN_EACH_TIME-1);
            if (!isInitialized)
            {
                drawAllCheckMark.SetActive(false);
                DateTime _timeSlot = _advanceDrawConfig.slotStartTime.AddMinutes(DIFFERENCE_BETWEEN_EACH_TIME);
                // This single value, 30 minutes before the first slot, gives every slot the same
                // starting interactability; the loop at the end of Init replaces it.
                DateTime _maxTimeSlotToShow=_timeSlot.AddMinutes(-30);
                for (int i = 0; i < timeSlotParent.childCount; i++)
                {
                    // The per-slot callback is empty, so a slot click only toggles its own tick.
                    listOfTimeSlots.Add(new TimeSlotData(timeSlotParent.GetChild(i).gameObject,_timeSlot,(_maxTimeSlotToShow>_threshold), (TimeSlotData timeSlotData) => {
                    }));
                    // Slot times are set only on this first run; later config changes alter only
                    // the cut-off.
                    _timeSlot = _timeSlot.AddMinutes(DIFFERENCE_BETWEEN_EACH_TIME);
                }

                // Add listener on input field
                inputField.onValueChanged.AddListener((string enteredText)=>{
                    if(!drawAllCheckMark.activeSelf){
                        if(!string.IsNullOrEmpty(enteredText)){
                            // Typing is ignored while Draw All is ticked. Non-numeric text leaves
                            // drawCount at 0, which clears every available slot; e.g. typing 3
                            // ticks the first three open slots and clears the rest.
                            int.TryParse(enteredText,out int drawCount);
                            for(int i=0;i<availableTimeSlot.Count;i++){
                                availableTimeSlot[i].ToggleCheckMark(i<drawCount);
                            }
                        }else{
                            for(int i=0;i<listOfTimeSlots.Count;i++){
                                listOfTimeSlots[i].ToggleCheckMark(false);
                            }
                        }
                    }
                });


                isInitialized = true;
            }

            // A slot is open when its shown time reaches the cut-off: with a threshold of 10:14, a
            // 10:00 slot (shown 10:14) is open and a 09:45 slot (shown 09:59) is not.
            for (int i = 0; i < listOfTimeSlots.Count; i++)
            {
                listOfTimeSlots[i].ToggleInteractable(listOfTimeSlots[i].drawTimeToShow>=_threshold);
                if(listOfTimeSlots[i].drawTimeToShow>=_threshold){
                    availableTimeSlot.Add(listOfTimeSlots[i]);
                }
            }
        }

        public void ToggleScreen(bool isShow)
        {
            // Init runs on hide as well as on show, and every tick is cleared in both cases.
            Init();
            parentScreen.SetActive(isShow);
            for (int i = 0; i < listOfTimeSlots.Count; i++)
            {
                listOfTimeSlots[i].ToggleCheckMark(false);
            }
        }

        /// <summary>
        /// Only stores the time; it takes effect at the next Init.
        /// </summary>
        public void GetServerDateTime(DateTime m_currentServerDateTime){
            _currentServerDateTime=m_currentServerDateTime;
        }
        public void HandleClickEvent(string eventName)
        {
            switch (eventName)
            {
                case "back":
                    ToggleScreen(false);
                    break;
                case "drawAll":
                    // Draw All ticks or clears every slot; slots that are not interactable ignore
                    // the tick.
                    drawAllCheckMark.SetActive(!drawAllCheckMark.activeSelf);
                    for (int i = 0; i < listOfTimeSlots.Count; i++)
                    {
                        listOfTimeSlots[i].ToggleCheckMark(drawAllCheckMark.activeSelf);
                    }

                    break;
                case "submit":
                    // Collects the draw times, not the shown times, of the ticked slots in child
                    // order; the list may be empty.
                    List<DateTime> _timeSlot = new List<DateTime>();
                    for (int i = 0; i < listOfTimeSlots.Count; i++)
                    {
                        if (listOfTimeSlots[i].IsCheckMarkActive())
                        {
                            _timeSlot.Add(listOfTimeSlots[i].drawTime);
                        }
                    }
                    WinBettingHandller.instance.SetAdvanceBetData(_timeSlot);
                    ToggleScreen(false);
                    break;

                default:
                    Debug.LogError("Unhandled event name found = " + eventName);
                    break;
            }
        }
    }
}
