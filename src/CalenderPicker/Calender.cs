/*
 * A date picker for Unity UI that shows one month as a grid of day cells, plus month and year
 * lists, all bounded by a min and a max date. ShowDatePicker stores the bounds and the callback.
 * Init wraps the pre-built day and month cells once and spawns the year buttons, and UpdateDate
 * redraws the grid so only in-range cells are enabled. The navigation methods move
 * currentSelectedDate, clamp it into range and call UpdateDate again. Picking a day or cancelling
 * reports through the callback and then destroys the picker's GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CalenderPicker {
    public class Calender : MonoBehaviour {
        /// <summary>
        /// Wraps one pre-built day or month cell. canClick is what the click handlers check, so a
        /// cell that looks disabled still can't be chosen.
        /// </summary>
        [Serializable]
        public class TextData {
            public GameObject obj;
            public Text text;
            public bool canClick;
            /// <summary>
            /// The click reports the cell's sibling index, which matches its position in allDates
            /// or allMonths because Init adds the children in order.
            /// </summary>
            public TextData(GameObject gm, Action<int> callBack) {
                text = gm.transform.Find("Text").GetComponent<Text>();
                obj = gm;
                obj.GetComponent<Button>().onClick.AddListener(() => {
                    callBack(obj.transform.GetSiblingIndex());
                });
            }
            public void Toggle(bool isEnabled, Color color){
                text.gameObject.SetActive(true);
                text.color=color;
                canClick=isEnabled;
            }
            /// <summary>
            /// Hides only the label; the button stays, and canClick = false makes its clicks be
            /// ignored.
            /// </summary>
            public void Hide(){
                text.gameObject.SetActive(false);
                canClick=false;
            }
        }

        /// <summary>
        /// Holds the inspector-wired screens, texts and colours; each of the three Show methods
        /// leaves exactly one of the date, month and year screens active.
        /// </summary>
        [Serializable]
        public class ChildData{
            public Text yearText;
            public Text monthText;
            public GameObject dateScreen;
            public GameObject monthScreen;
            public GameObject yearScreen;
            public GameObject yearPrefab;
            public Transform yearContainer;
            public Transform allDateParent;
            public Transform allMonthsParent;
            public ScrollRect yearScrollRect;
            public Color disableDateColor;
            public Color normalDateColor;
            public Color GetColor(bool isGetEnabledColor){
                if(!isGetEnabledColor){
                    return disableDateColor;
                }
                return normalDateColor;
            }
            public void ShowDateScreen(){
                dateScreen.SetActive(true);
                monthScreen.SetActive(false);
                yearScreen.SetActive(false);
            }
            public void ShowYearScreen(){
                dateScreen.SetActive(false);
                monthScreen.SetActive(false);
                yearScreen.SetActive(true);
                // Zero scrolls the year list to its bottom, where the latest years sit because
                // Init adds them oldest first.
                yearScrollRect.verticalNormalizedPosition=0f;
            }
            public void ShowMonthScreen(){
                dateScreen.SetActive(false);
                monthScreen.SetActive(true);
                yearScreen.SetActive(false);
            }
        }
        public ChildData _childData;
        List<TextData> allDates = new List<TextData>();
        List<TextData> allMonths = new List<TextData>();
        /// <summary>
        /// Receives the chosen date and true on a pick, or the current date and false on a cancel.
        /// </summary>
        private Action<DateTime, bool> callBackMethod;
        private DateTime currentSelectedDate = DateTime.Now;
        private bool isInitialized;
        private DateTime minDate;
        private DateTime maxDate;
        public void DestroyCalender() {
            Destroy(gameObject);
        }
        /// <summary>
        /// Without a min date the range defaults to 100 years, e.g. max 10 Mar 2024 gives min 10
        /// Mar 1924. The grid opens on the max date's month. Init must run before UpdateDate
        /// because UpdateDate indexes the cell lists.
        /// </summary>
        public void ShowDatePicker(DateTime m_maxDate, Action<DateTime, bool> m_callBack, DateTime? m_minDate = null) {
            callBackMethod = m_callBack;
            if(m_minDate==null){
                m_minDate=m_maxDate.AddYears(-100);
            }
            minDate = (DateTime)m_minDate;
            maxDate = m_maxDate;
            currentSelectedDate = m_maxDate;
            Init();
            UpdateDate();
            _childData.ShowDateScreen();
        }

        /// <summary>
        /// Its body runs once per instance, so the year buttons reflect the min and max of the
        /// first ShowDatePicker call only.
        /// </summary>
        private void Init() {
            if (!isInitialized) {
                for (int i = 0; i < _childData.allDateParent.childCount; i++) {
                    allDates.Add(new TextData(_childData.allDateParent.GetChild(i).gameObject, OnClickOnDate));
                }

                for (int i = 0; i < _childData.allMonthsParent.childCount; i++) {
                    allMonths.Add(new TextData(_childData.allMonthsParent.GetChild(i).gameObject, OnClickOnMonth));
                }

                // Init years
                for(int i=minDate.Year;i<=maxDate.Year;i++){
                    // Copies the loop variable so each button's closure keeps its own year.
                    int year=i;
                    GameObject yearObject=Instantiate(_childData.yearPrefab,_childData.yearContainer);
                    yearObject.transform.Find("Text").GetComponent<Text>().text=year.ToString();
                    yearObject.GetComponent<Button>().onClick.AddListener(()=>{
                        OnClickOnYear(year);
                    });
                }
                isInitialized = true;
            }
        }

        public void ShowYearList(){
            _childData.ShowYearScreen();
        }

        public void ShowMonthList(){
            _childData.ShowMonthScreen();
        }

        /// <summary>
        /// Moves one month forward or back, then clamps to the range. For example, a current date
        /// of 20 Feb with a max of 10 Mar in the same year becomes 20 Mar and is then clamped to 10
        /// Mar. No step is taken once the max (or min) month is reached.
        /// </summary>
        public void SwitchMonth(bool isMoveNext) {
            if (isMoveNext) {
                if(currentSelectedDate.Year<maxDate.Year || currentSelectedDate.Month<maxDate.Month){
                    currentSelectedDate = currentSelectedDate.AddMonths(1);
                }
                if(currentSelectedDate>maxDate){
                    currentSelectedDate=maxDate;
                }
            } else {
                if(currentSelectedDate.Year>minDate.Year || currentSelectedDate.Month>minDate.Month){
                    currentSelectedDate = currentSelectedDate.AddMonths(-1);
                }
                if(currentSelectedDate<minDate){
                    currentSelectedDate=minDate;
                }
            }
            UpdateDate();
        }

        /// <summary>
        /// On the year or month list, Cancel only returns to the day grid; on the grid it reports
        /// false and closes the picker.
        /// </summary>
        public void OnClickOnCancel() {
            if (_childData.yearScreen.activeInHierarchy || _childData.monthScreen.activeInHierarchy) {
                _childData.ShowDateScreen();
            } else {
                callBackMethod?.Invoke(currentSelectedDate,false);
                DestroyCalender();
            }
        }

        void UpdateDate() {
            // In the max year, month i (zero-based) is enabled when i < max.Month, e.g. a max in
            // March enables Jan to Mar. In the min year, months from min.Month on are enabled. The
            // max-year check comes first, so it alone decides when both bounds fall in the same
            // year.
            if(currentSelectedDate.Year>=this.maxDate.Year){
                for(int i=0;i<allMonths.Count;i++){
                    if(i<this.maxDate.Month){
                        allMonths[i].Toggle(true,_childData.GetColor(true));
                    }else{
                        allMonths[i].Toggle(false,_childData.GetColor(false));
                    }
                }
            }else if(currentSelectedDate.Year<=minDate.Year){
                for(int i=0;i<allMonths.Count;i++){
                    if((i+1)>=minDate.Month){
                        allMonths[i].Toggle(true,_childData.GetColor(true));
                    }else{
                        allMonths[i].Toggle(false,_childData.GetColor(false));
                    }
                }
            }else{
                for(int i=0;i<allMonths.Count;i++){
                    allMonths[i].Toggle(true,_childData.GetColor(true));
                }
            }
            // The grid is Monday-first: a month that starts on a Wednesday gets index 2, so cells
            // 0 and 1 are hidden.
            int startingDateIndex= GetStartingDateIndex(new DateTime(currentSelectedDate.Year, currentSelectedDate.Month, 1).DayOfWeek);
            for (int i = 0; i < startingDateIndex; i++) {
                allDates[i].Hide();
            }
            int daysInMonth = GetMaxDate(currentSelectedDate.Year, currentSelectedDate.Month);
            int day = 1;
            int maxDateToShow = daysInMonth;
            // Zero lets every day pass the lower check unless the shown month is the min month.
            int minDateToShow = 0;
            if(currentSelectedDate.Year==this.maxDate.Year && currentSelectedDate.Month==this.maxDate.Month){
                maxDateToShow=this.maxDate.Day;
            }

            if(currentSelectedDate.Year==this.minDate.Year && currentSelectedDate.Month==this.minDate.Month){
                minDateToShow=this.minDate.Day;
            }
            // A day cell is enabled when minDateToShow ≤ day ≤ maxDateToShow; e.g. with a max of
            // 10 Mar, days 11 to 31 of March are shown greyed. The count check stops writing past
            // the last cell.
            for (int i = startingDateIndex; i < (startingDateIndex + daysInMonth) && i < allDates.Count; i++) {
                allDates[i].text.text = day.ToString();
                if (day <= maxDateToShow && day>=minDateToShow) {
                    allDates[i].Toggle(true,_childData.GetColor(true));
                } else {
                    allDates[i].Toggle(false,_childData.GetColor(false));
                }
                day++;
            }
            // Cells after the last day are hidden; with 31 days starting at index 2, hiding starts
            // at cell 33.
            for (int i = (startingDateIndex + daysInMonth); i < allDates.Count; i++) {
                allDates[i].Hide();
            }
            _childData.yearText.text = currentSelectedDate.Year.ToString();
            // MMM gives the abbreviated month name for the current culture.
            _childData.monthText.text = currentSelectedDate.ToString("MMM");
        }

        /// <summary>
        /// Returns the month's day count. February has 29 days whenever the year divides by 4, e.g.
        /// 2024 gives 29 and 2023 gives 28.
        /// </summary>
        int GetMaxDate(int year, int month) {
            switch (month) {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    return 31;
                case 2:
                    if ((year % 4) == 0) {
                        return 29;
                    } else {
                        return 28;
                    }
                default:
                    return 30;
            }
        }

        /// <summary>
        /// Maps a weekday to a Monday-first column, from Monday 0 through Sunday 6.
        /// </summary>
        int GetStartingDateIndex(DayOfWeek dayOfWeek) {
            switch (dayOfWeek) {
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                case DayOfWeek.Sunday:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Reads the day number back from the cell's label, builds the date in the shown month,
        /// reports it with true and closes the picker. Disabled or hidden cells are skipped through
        /// canClick.
        /// </summary>
        void OnClickOnDate(int index) {
            if (index >= 0 && index < allDates.Count) {
                if (allDates[index].canClick) {
                    string text = allDates[index].text.text;
                    if (!string.IsNullOrEmpty(text)) {
                        int date = int.Parse(text);
                        currentSelectedDate = new DateTime(currentSelectedDate.Year, currentSelectedDate.Month, date);
                        callBackMethod?.Invoke(currentSelectedDate,true);
                        DestroyCalender();
                    }
                }
            }
        }

        /// <summary>
        /// The index is the zero-based month. The day is clamped to the new month's length, e.g. 31
        /// Jan moved to February 2023 gives 28 Feb. Only maxDate is applied here; out-of-range
        /// months are disabled by UpdateDate and can't be clicked.
        /// </summary>
        public void OnClickOnMonth(int index) {
            if (index >= 0 && index < allMonths.Count) {
                if (allMonths[index].canClick) {
                    int day = Math.Min(currentSelectedDate.Day, DateTime.DaysInMonth(currentSelectedDate.Year, index + 1));
                    currentSelectedDate = new DateTime(currentSelectedDate.Year, (index + 1), day);
                    if(currentSelectedDate>maxDate){
                        currentSelectedDate=maxDate;
                    }
                    UpdateDate();
                    _childData.ShowDateScreen();
                }
            }
        }

        /// <summary>
        /// Keeps the month and day, clamping the day as OnClickOnMonth does (29 Feb 2024 moved to
        /// 2023 gives 28 Feb), then pulls the date back into the min-to-max range.
        /// </summary>
        public void OnClickOnYear(int year){
            int day = Math.Min(currentSelectedDate.Day, DateTime.DaysInMonth(year, currentSelectedDate.Month));
            currentSelectedDate=new DateTime(year, currentSelectedDate.Month, day);
            if(currentSelectedDate>maxDate){
                currentSelectedDate=maxDate;
            }else if(currentSelectedDate<minDate){
                currentSelectedDate=minDate;
            }
            UpdateDate();
            _childData.ShowDateScreen();
        }
    }
}
