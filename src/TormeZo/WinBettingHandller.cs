/*
 * Runs a grid betting screen. Start builds a matrix of cell fields from child input fields, wires
 * up the multiplier and contest UIs, and keeps betting hidden outside server hours 10:00 to 21:59.
 * Edits to cells, rows and columns come back through callbacks. Each edit is applied after a short
 * realtime delay, stored into the per-contest bet details, and the quantity and point totals are
 * then recalculated. Contest-selection callbacks copy bets between contests and show the chosen
 * contest's bets. SubmitBet reads every stored contest, sends the positive cells over the socket
 * and then clears all state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    public class WinBettingHandller : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awakened handler is the one other code reaches.
        /// </summary>
        public static WinBettingHandller instance;
        [SerializeField] private ChildData _childData;
        [SerializeField] private BettingFields _bettingField;
        [SerializeField] private BettingButtons _bettingButtons;
        [SerializeField] private GameObject _betHideOverlay;
        [SerializeField] private BettingChips _bettingChips;
        [SerializeField] private ContestUiManager _contestUiManager;
        /// <summary>
        /// Index of the contest column reported by OnContestColumnSelected; it is passed to every
        /// totals recalculation.
        /// </summary>
        private int _lastSelectedContestColumn = 0;
        private int _lastSelectedContestNo = 0;
        private bool _isSelectingLastContestNo = false;
        [SerializeField] private PointQuantityData _pointQuantityData;
        [SerializeField] private BetMultiplierData _betMultiplier = null;
        public bool isAdvanceBet = false;
        private AllContestBetDetails _allContestBetDetails = new AllContestBetDetails();
        /// <summary>
        /// Contest whose bets are currently shown in the grid. When bets are copied to other
        /// selected contests, this is the source, so it must be updated only after the copy.
        /// </summary>
        private int _previousSelectedContestNumber = 0;
        /// <summary>
        /// Replaced by the list reference handed over by the contest callbacks.
        /// StoreCurrentBettings writes the grid into each contest in it.
        /// </summary>
        [SerializeField] private List<int> _selectedContestList = new List<int>();
        /// <summary>
        /// Slot windows for advance bets. SubmitBet sends them, and clearing bets empties them.
        /// </summary>
        private List<AdvanceBetData> _advanceBetData = new List<AdvanceBetData>();
        /// <summary>
        /// Computed once in Start from server time. ToggleBetting cannot show the betting area
        /// while it is false.
        /// </summary>
        private bool _isTimeAvailableToBet = true;
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            // Allowed window is hour 10 through hour 21 inclusive. For example, 09:59 and 22:00
            // both disable betting, while 21:59 allows it.
            DateTime dt = CasinoGames.GameManager.instance.GetServerTime();
            if (dt.Hour >= 10)
            {
                if (dt.Hour < 22)
                {
                    _isTimeAvailableToBet = true;
                }
                else
                {
                    _isTimeAvailableToBet = false;
                }
            }
            else
            {
                _isTimeAvailableToBet = false;
            }
            // Init must run first, because it creates the field matrix that the later calls and
            // edit callbacks index into.
            Init();
            FieldParentClass.valueFilledColor = ColorData.Instance.valueFilledColor;
            _pointQuantityData = new PointQuantityData(_childData._quantityPointsUI);
            _betMultiplier = new BetMultiplierData(_childData._multiplierUiData, OnMultiplierChanged, OnMultiplierCategoryChanged);
            // Betting starts hidden. Even a later ToggleBetting(true) stays hidden outside the
            // allowed hours.
            ToggleBetting(false);
            _bettingChips.Init();
            // Callbacks are registered before the contest UI is initialised, so they exist by the
            // time it can raise them.
            _contestUiManager.SetContestChangeCallBack(OnContestSelected, OnContestColumnSelected, OnAllContestSelected);
            _contestUiManager.InitialiseContestUI();
        }
        private void Update()
        {
            // While the overlay covers the betting area, no shortcut or navigation key is
            // processed.
            if (_betHideOverlay.activeInHierarchy)
                return;
            CheckifKeyBoardButtonGotHit();
            // The repeat routine lives exactly as long as some key is held: it starts on the first
            // frame any key goes down and is stopped once all keys are released.
            if (isRoutineRunning && !Input.anyKey)
            {
                ToggleKeyPressRoutine(false);
            }
            else if (!isRoutineRunning && Input.anyKey)
            {
                ToggleKeyPressRoutine(true);
            }
        }
        private void ToggleKeyPressRoutine(bool isShow)
        {
            isRoutineRunning = isShow;
            // Any earlier routine is stopped first, so at most one navigation routine polls at a
            // time.
            if (_keyPressRoutine != null)
                StopCoroutine(_keyPressRoutine);
            if (isShow)
            {
                _keyPressRoutine = WaitAndCheckNavigationKeys();
                StartCoroutine(_keyPressRoutine);
            }
        }
        IEnumerator _keyPressRoutine;
        bool isRoutineRunning = false;
        IEnumerator WaitAndCheckNavigationKeys()
        {
            // StartCoroutine runs this first block immediately, in the same frame as the key
            // press, so GetKeyDown still sees the press that started the routine.
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                _bettingField.SelectNextField(KeyCode.LeftArrow);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                _bettingField.SelectNextField(KeyCode.RightArrow);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                _bettingField.SelectNextField(KeyCode.UpArrow);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                _bettingField.SelectNextField(KeyCode.DownArrow);
            }
            else if (Input.GetKeyDown(KeyCode.PageUp))
            {
                _contestUiManager.NavigateToContest(KeyCode.PageUp);
            }
            else if (Input.GetKeyDown(KeyCode.PageDown))
            {
                _contestUiManager.NavigateToContest(KeyCode.PageDown);
            }
            // After a 0.5 second hold delay, keys are polled every 0.1 seconds. Arrows use
            // GetKeyDown and react only to a fresh press on a polled frame, whereas PageUp and
            // PageDown use GetKey and keep stepping contests while held.
            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                CheckNaviationKeys();
                yield return new WaitForSeconds(0.1f);
            }
        }
        private void CheckifKeyBoardButtonGotHit()
        {
            // Only one shortcut is handled per frame: F2 high multiplier, F3 low multiplier, F6
            // submit, F8 clear.
            if (Input.GetKeyDown(KeyCode.F2))
            {
                if (!_betHideOverlay.activeSelf)
                    _childData._multiplierUiData.InvokeHighMultiplier();
            }
            else if (Input.GetKeyDown(KeyCode.F3))
            {
                if (!_betHideOverlay.activeSelf)
                    _childData._multiplierUiData.InvokeLowMultiplier();
            }
            else if (Input.GetKeyDown(KeyCode.F6))
            {
                if (!_betHideOverlay.activeSelf)
                    SubmitBet();
            }
            else if (Input.GetKeyDown(KeyCode.F8))
            {
                if (!_betHideOverlay.activeSelf)
                {
                    // Leaves advance-bet mode before clearing, the same as the "clear" button
                    // event.
                    isAdvanceBet = false;
                    OnClickOnClearBets();
                }
            }
        }
        private void CheckNaviationKeys()
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
                _bettingField.SelectNextField(KeyCode.LeftArrow);
            else if (Input.GetKeyDown(KeyCode.RightArrow))
                _bettingField.SelectNextField(KeyCode.RightArrow);
            else if (Input.GetKeyDown(KeyCode.UpArrow))
                _bettingField.SelectNextField(KeyCode.UpArrow);
            else if (Input.GetKeyDown(KeyCode.DownArrow))
                _bettingField.SelectNextField(KeyCode.DownArrow);
            else if (Input.GetKey(KeyCode.PageUp))
                _contestUiManager.NavigateToContest(KeyCode.PageUp);
            else if (Input.GetKey(KeyCode.PageDown))
                _contestUiManager.NavigateToContest(KeyCode.PageDown);
        }
        public void ToggleBetting(bool isShow)
        {
            // The time window overrides the caller, so outside hours the overlay is always made
            // active.
            if (!_isTimeAvailableToBet)
                isShow = false;
            _betHideOverlay.SetActive(!isShow);
        }
        private void Init()
        {
            // Replaces any serialized BettingFields and fills it from the scene. Rows, columns and
            // the matrix all share the same FieldData objects, so an edit through a row or column
            // reaches the cells.
            _bettingField = new BettingFields();
            TMP_InputField[] rowInputs = _childData.rowParent.GetComponentsInChildren<TMP_InputField>();
            TMP_InputField[] columnInputs = _childData.columnParent.GetComponentsInChildren<TMP_InputField>();
            TMP_InputField[] gridInputs = _childData.gridParent.GetComponentsInChildren<TMP_InputField>();
            _bettingField.rows = new List<RowColumnField>();
            _bettingField.columns = new List<RowColumnField>();
            _bettingField.fieldMattrix = new List<List<FieldData>>();
            for (int i = 0; i < rowInputs.Length; i++)
            {
                List<FieldData> rowFields = new List<FieldData>();
                for (int j = 0; j < columnInputs.Length; j++)
                {
                    // Flat grid index, using the row count as the stride. With 10 rows, row 2
                    // column 3 gets index 2 * 10 + 3 = 23.
                    int index = i * rowInputs.Length + j;
                    rowFields.Add(new FieldData(index, gridInputs[index], OnFieldValueEdited));
                }
                _bettingField.fieldMattrix.Add(rowFields);
            }
            for (int i = 0; i < rowInputs.Length; i++)
            {
                // Each row field wraps the matrix row list itself, not a copy.
                _bettingField.rows.Add(new RowColumnField(rowInputs[i], i, true, _bettingField.fieldMattrix[i], OnRowColumnValueEdited));
            }
            for (int i = 0; i < columnInputs.Length; i++)
            {
                // Column fields get a new list gathered from the matrix, but its entries are the
                // same FieldData instances.
                _bettingField.columns.Add(new RowColumnField(columnInputs[i], i, false, GetFieldInColumn(i), OnRowColumnValueEdited));
            }
            _bettingField.LoadFamilyGroups();

            // Collects the cell at columnIndex from every matrix row, top to bottom.
            List<FieldData> GetFieldInColumn(int columnIndex)
            {
                List<FieldData> columnFields = new List<FieldData>();
                for (int i = 0; i < _bettingField.fieldMattrix.Count; i++)
                {
                    columnFields.Add(_bettingField.fieldMattrix[i][columnIndex]);
                }
                return columnFields;
            }
        }
        [System.Serializable]
        public class AdvanceBetData
        {
            public string slotStartDatetime;
            public string slotEndDatetime;

            /// <summary>
            /// Builds a slot that ends at the given minute and starts DIFFERENCE_BETWEEN_EACH_TIME
            /// minutes earlier. Seconds are forced to 00, so 14:30:45 becomes an end time of
            /// 14:30:00.
            /// </summary>
            public AdvanceBetData(DateTime m_dateTime)
            {
                slotEndDatetime = m_dateTime.ToString("yyyy-MM-dd HH:mm:00");
                slotStartDatetime = m_dateTime.AddMinutes(-AdvanceDrawUiManager.DIFFERENCE_BETWEEN_EACH_TIME).ToString("yyyy-MM-dd HH:mm:00");
            }
            /// <summary>
            /// Parameterless constructor, kept for serialisers that need to create the object
            /// before filling its fields.
            /// </summary>
            public AdvanceBetData()
            {
            }
        }
        [System.Serializable]
        public class ChildData
        {
            public Transform rowParent;
            public Transform columnParent;
            public Transform gridParent;
            public QuantityPointsUI _quantityPointsUI;
            public MultiplierUiData _multiplierUiData;
            [System.Serializable]
            public class QuantityPointsUI
            {
                public TMP_Text totalQuantityText;
                public TMP_Text totalPointsText;
                public Transform quantityParent;
                public Transform pointsParent;
            }
            [System.Serializable]
            public class MultiplierUiData
            {
                public Transform lowMultiplierParent;
                public Transform highMultiplierParent;
                public Button lowMultiplierButton;
                public Button highMultiplierButton;
                public void InvokeHighMultiplier()
                {
                    // Keyboard shortcuts go through the button's own onClick, so a missing or
                    // non-interactable button ignores the key exactly as a click would be ignored.
                    if (highMultiplierButton != null && highMultiplierButton.interactable)
                        highMultiplierButton.onClick.Invoke();
                }
                public void InvokeLowMultiplier()
                {
                    if (lowMultiplierButton != null && lowMultiplierButton.interactable)
                        lowMultiplierButton.onClick.Invoke();
                }
            }
        }
        [System.Serializable]
        public class BettingButtons
        {
            public ButtonData odd;
            public ButtonData even;
            public ButtonData familyGroup1;
            public ButtonData familyGroup2;
            /// <summary>
            /// Deactivates every filter button except the given one, leaving that one's state for
            /// ToggleActive to flip.
            /// </summary>
            public void ResetButtonExceptOn(ButtonData buttonData)
            {
                if (odd != buttonData)
                {
                    odd.Deactivate();
                }
                if (even != buttonData)
                {
                    even.Deactivate();
                }
                if (familyGroup1 != buttonData)
                {
                    familyGroup1.Deactivate();
                }
                if (familyGroup2 != buttonData)
                {
                    familyGroup2.Deactivate();
                }
            }
            public void ResetAllButtons()
            {
                odd.Deactivate();
                even.Deactivate();
                familyGroup1.Deactivate();
                familyGroup2.Deactivate();
            }
            [System.Serializable]
            public class ButtonData
            {
                public Button button;
                private bool _isActive;
                public ButtonEvent buttonEvent;
                /// <summary>
                /// Flips the state and returns the new one. A second click on an active button
                /// therefore returns false, and the caller skips applying its filter.
                /// </summary>
                public bool ToggleActive()
                {
                    if (_isActive)
                    {
                        Deactivate();
                    }
                    else
                    {
                        Activate();
                    }
                    return _isActive;
                }
                public void Activate()
                {
                    this._isActive = true;
                    // Half alpha is the only visual marker of an active filter button; Deactivate
                    // restores full alpha.
                    UIUtility.SetAlpha(button.image, 0.5f);
                }
                public void Deactivate()
                {
                    this._isActive = false;
                    UIUtility.SetAlpha(button.image, 1f);
                }
                public bool IsActive()
                {
                    return _isActive;
                }
            }
        }
        [System.Serializable]
        public enum ButtonEvent
        {
            Odd,
            Even,
            FamilyGroup1,
            FamilyGroup2
        }
        public void HandleClickEvent(string eventName)
        {
            // Event names must match the strings the UI buttons send, spelling included. Any
            // unmatched name is only logged.
            switch (eventName)
            {
                case "odd":
                    // All four filter cases follow one pattern: clear filters, deactivate the
                    // other buttons, toggle this one, and apply its filter only if it ended up
                    // active. At most one filter is therefore on at a time.
                    _bettingField.ClearFilters();
                    _bettingButtons.ResetButtonExceptOn(_bettingButtons.odd);
                    if (_bettingButtons.odd.ToggleActive())
                    {
                        _bettingField.ApplyOddFilters();
                    }
                    break;

                case "even":
                    _bettingField.ClearFilters();
                    _bettingButtons.ResetButtonExceptOn(_bettingButtons.even);
                    if (_bettingButtons.even.ToggleActive())
                    {
                        _bettingField.ApplyEvenFilters();
                    }
                    break;

                case "familiy1":
                    _bettingField.ClearFilters();
                    _bettingButtons.ResetButtonExceptOn(_bettingButtons.familyGroup1);
                    if (_bettingButtons.familyGroup1.ToggleActive())
                    {
                        _bettingField.ApplyFamilyGroup1Filter();
                    }
                    break;
                case "familiy2":
                    _bettingField.ClearFilters();
                    _bettingButtons.ResetButtonExceptOn(_bettingButtons.familyGroup2);
                    if (_bettingButtons.familyGroup2.ToggleActive())
                    {
                        _bettingField.ApplyFamilyGroup2Filter();
                    }
                    break;

                case "clear":
                    isAdvanceBet = false;
                    OnClickOnClearBets();
                    break;
                case "clearFilters":
                    _bettingButtons.ResetAllButtons();
                    _bettingField.ClearFilters();
                    break;
                case "luckyPoint":
                    LuckyPoint();
                    break;
                case "submitBet":
                    SubmitBet();
                    break;

                case "exit":
                    WinGameManager.instance.LoadMainMenu();
                    break;
                case "multiple":
                    // Opens the selection screen preloaded with the currently selected columns;
                    // the chosen columns go back to the contest UI.
                    TeamSelectionUiManager.instance.ToggleScreen(true, _contestUiManager.GetListOfSelectedContestColumns(), (List<int> selectedColumns) =>
                    {
                        _contestUiManager.ApplySelectedContest(selectedColumns);
                    });
                    break;

                default:
                    Debug.LogError("Unhandled event name found = " + eventName);
                    break;
            }
        }
        public int GetTotalBet()
        {
            return _bettingField.GetTotalBet();
        }
        public void OnClickOnClearBets()
        {
            // Leaves advance-bet mode with quantity 0 before dropping the slot list, so totals no
            // longer count advance draws.
            UpdateIsAdvanceBetBool(false, 0);
            _advanceBetData.Clear();
            _allContestBetDetails.ResetAllBets();
            _bettingButtons.ResetAllButtons();
            _bettingField.ClearFilters();
            _bettingField.ClearBets();
            _pointQuantityData.Clear();
        }
        private void LuckyPoint()
        {
            // Collects every cell with no bet (total of 0 or less).
            List<FieldData> fieldDatas = new List<FieldData>();
            for (int i = 0; i < _bettingField.fieldMattrix.Count; i++)
            {
                for (int j = 0; j < _bettingField.fieldMattrix[i].Count; j++)
                {
                    if (_bettingField.fieldMattrix[i][j].GetTotalBet() <= 0)
                    {
                        fieldDatas.Add(_bettingField.fieldMattrix[i][j]);
                    }
                }
            }

            if (fieldDatas.Count > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any index from 0 to
                // Count - 1 can be picked. The amount "1" goes through the normal edit path, so it
                // is delayed, stored and totalled like a typed value.
                FieldData fieldData = fieldDatas[UnityEngine.Random.Range(0, fieldDatas.Count)];
                OnFieldValueEdited(fieldData, "1", false);
            }
            else
            {
                Debug.LogError("No empty space found to place luckyPoint");
            }
        }
        public BettingFields GetBettingField()
        {
            return _bettingField;
        }
        public int GetLastSelectedContestColumn()
        {
            return _lastSelectedContestColumn;
        }
        public int GetLastSelectedContestNo()
        {
            return _lastSelectedContestNo;
        }
        public bool IsSelectingLastContestNumber()
        {
            return _isSelectingLastContestNo;
        }
        public void OnMultiplierChanged(Multiplier m_multipliers)
        {
            // The picker's constructor selects its first option before _betMultiplier holds it.
            if (_betMultiplier == null)
                return;
            // Recalculates totals for the current column with the new multiplier; the stored bets
            // themselves are unchanged.
            _allContestBetDetails.CalculateBettingAmounts(_pointQuantityData, GetLastSelectedContestColumn(), _betMultiplier);
        }
        public void OnMultiplierCategoryChanged()
        {
            // A category change wipes the buttons, filters, grid, stored bets and totals, but
            // keeps the advance-bet slots and flag.
            _bettingButtons.ResetAllButtons();
            _bettingField.ClearFilters();
            _bettingField.ClearBets();
            _allContestBetDetails.ResetAllBets();
            _pointQuantityData.Clear();
        }
        public void OnContestColumnSelected(int selectedIndex, List<int> listOfSelectedColumns)
        {
            _lastSelectedContestColumn = selectedIndex;
            // Pushes the stored bets onto the given list of selected columns, then refreshes
            // history for the column just chosen, if the history UI exists.
            _allContestBetDetails.ApplyBetsToSelectedColumns(listOfSelectedColumns);
            if (WinGameHistoryUiManager.instance != null)
                WinGameHistoryUiManager.instance.ShowHistoryOfContest(GetLastSelectedContestColumn());
        }
        public void OnContestSelected(int m_contestNumber, List<int> m_selectedContest, bool m_isSelecting, bool isContestColumnValueChanged)
        {
            _selectedContestList = m_selectedContest;
            _lastSelectedContestNo = m_contestNumber;
            _isSelectingLastContestNo = m_isSelecting;
            // Bets are copied from the previously shown contest only when the contest is being
            // selected (not deselected) and the column did not change. This must happen before the
            // grid is reloaded and before _previousSelectedContestNumber moves on.
            if (!isContestColumnValueChanged && !m_isSelecting)
            {
                _allContestBetDetails.ApplySameBetsToAllSelectedContest(_previousSelectedContestNumber, m_selectedContest);
            }
            // Loads the grid from the stored bets of the new contest. m_contestNumber must be a
            // valid index into bets.
            _bettingField.ChangeUiAndBetsAccordingToSelectedContest(_allContestBetDetails.bets[m_contestNumber], m_contestNumber);
            _previousSelectedContestNumber = m_contestNumber;
            _allContestBetDetails.CalculateBettingAmounts(_pointQuantityData, GetLastSelectedContestColumn(), _betMultiplier);
        }
        public void OnAllContestSelected(int m_contestNumber, List<int> m_selectedContest)
        {
            _selectedContestList = m_selectedContest;
            // Unlike OnContestSelected, this always copies the shown contest's bets to every
            // selected contest before switching the grid.
            _allContestBetDetails.ApplySameBetsToAllSelectedContest(_previousSelectedContestNumber, m_selectedContest);
            _bettingField.ChangeUiAndBetsAccordingToSelectedContest(_allContestBetDetails.bets[m_contestNumber], m_contestNumber);
            _previousSelectedContestNumber = m_contestNumber;
            _allContestBetDetails.CalculateBettingAmounts(_pointQuantityData, GetLastSelectedContestColumn(), _betMultiplier);
        }
        private void StoreCurrentBettings()
        {
            // With no selected contests nothing is stored. The logged value is the contest
            // currently shown in the grid.
            if (_selectedContestList.Count > 0)
            {
                _allContestBetDetails.StoreCurrentBettings(_selectedContestList, _bettingField);
                _allContestBetDetails.CalculateBettingAmounts(_pointQuantityData, GetLastSelectedContestColumn(), _betMultiplier);
            }
            else
            {
                Debug.LogError("Unable to store bet as contestIndex is not valid = " + _previousSelectedContestNumber);
            }
        }

        #region  Betting
        private void OnRowColumnValueEdited(RowColumnField m_rowColumnData, string enteredText, bool isSelectedOnly)
        {
            // Restarts the delayed handler so the latest edit is processed after a 0.1 second
            // realtime wait, which is unaffected by timeScale.
            StopCoroutine(nameof(WaitColumnValueEdited));
            StartCoroutine(WaitColumnValueEdited(m_rowColumnData, enteredText, isSelectedOnly));
        }
        private IEnumerator WaitColumnValueEdited(RowColumnField m_rowColumnData, string enteredText, bool isSelectedOnly)
        {
            yield return new WaitForSecondsRealtime(0.1f);

            // The row or column becomes the selected one even when this call only reports a
            // selection.
            _bettingField.OnRowColumnSelected(m_rowColumnData);

            if (isSelectedOnly)
            {
                // dont proceed if it is for chip selection.
                yield break;
            }

            int enteredAmt = 0;

            if (!string.IsNullOrEmpty(enteredText))
            {
                // Empty text means 0. Non-numeric text makes int.Parse throw FormatException, and
                // text beyond the int range makes it throw OverflowException; either one ends the
                // coroutine before anything is stored.
                enteredAmt = int.Parse(enteredText);
            }

            // The parsed value is turned back into text, so input such as "007" is passed on as
            // "7".
            m_rowColumnData.OnFieldValueChanged("" + enteredAmt);

            // After the row or column spreads the value, the whole grid is written into every
            // selected contest and the totals are recalculated.
            StoreCurrentBettings();
        }
        private void OnFieldValueEdited(FieldData m_fieldData, string enteredText, bool isSelectedOnly)
        {
            StopCoroutine(nameof(WaitOnFieldValueEdited));
            StartCoroutine(WaitOnFieldValueEdited(m_fieldData, enteredText, isSelectedOnly));
        }
        private IEnumerator WaitOnFieldValueEdited(FieldData m_fieldData, string enteredText, bool isSelectedOnly)
        {
            yield return new WaitForSecondsRealtime(0.1f);

            _bettingField.OnFieldSelected(m_fieldData);

            if (isSelectedOnly)
            {
                // A cell picked only for chip placement is coloured as filled but gets no bet.
                m_fieldData.inputField.image.color = FieldParentClass.valueFilledColor;
                // dont proceed if it is for chip selection.
                yield break;
            }

            int enteredAmt = 0;

            if (!string.IsNullOrEmpty(enteredText))
            {
                enteredAmt = int.Parse(enteredText);
            }


            // When a family filter is active, the typed amount is set on every member of that
            // family instead of only on the edited cell.
            if (_bettingButtons.familyGroup1.IsActive())
            {
                if (!ApplySameAmountToFamilyGroup1(m_fieldData, enteredAmt))
                    Debug.LogError("Insufficient balance");
            }
            else if (_bettingButtons.familyGroup2.IsActive())
            {
                if (!ApplySameAmountToFamilyGroup2(m_fieldData, enteredAmt))
                    Debug.LogError("Insufficient balance");
            }
            else
            {
                m_fieldData.SetTotalBet(enteredAmt, true);
            }

            StoreCurrentBettings();
        }
        private bool ApplySameAmountToFamilyGroup2(FieldData m_fieldData, int enteredAmt)
        {
            // The family numbers depend on this cell's flat index; each one is mapped back to a
            // row and column index pair to find its cell in the matrix.
            List<int> numbersIndex = WinbetUtility.FindFamilyNumbers(m_fieldData.index);
            for (int i = 0; i < numbersIndex.Count; i++)
            {
                int[] tempIndex = WinbetUtility.FindRowColumnIndex(numbersIndex[i]);
                _bettingField.fieldMattrix[tempIndex[0]][tempIndex[1]].SetTotalBet(enteredAmt, true);
            }
            return true;
        }

        private bool ApplySameAmountToFamilyGroup1(FieldData m_fieldData, int enteredAmt)
        {
            // Group 1 uses the fixed list prepared by LoadFamilyGroups, so the edited cell does
            // not affect which cells receive the amount.
            for (int i = 0; i < _bettingField.familyGroup1.Count; i++)
            {
                _bettingField.familyGroup1[i].SetTotalBet(enteredAmt, true);
            }
            return true;
        }
        #endregion
        public void SetAdvanceBetData(List<DateTime> dateTimes)
        {
            // Earlier slots are replaced, and the advance quantity becomes the number of slots.
            // For example, three dates give a quantity of 3.
            _advanceBetData.Clear();
            for (int i = 0; i < dateTimes.Count; i++)
            {
                _advanceBetData.Add(new AdvanceBetData(dateTimes[i]));
            }
            UpdateIsAdvanceBetBool(true, _advanceBetData.Count);
            this.isAdvanceBet = true;
        }
        public void UpdateIsAdvanceBetBool(bool m_isAdvanceBet, int m_quantity)
        {
            _allContestBetDetails.isAdvanceBet = m_isAdvanceBet;
            _allContestBetDetails.advanceBetQuantity = m_quantity;
        }
        #region BetSubmission
        public void SubmitBet()
        {
            List<CasinoGames.BetData> betdatas = new List<CasinoGames.BetData>();

            // The counter advances for every cell, whether or not it holds a bet, so a bet number
            // encodes its position across all contests. With 10x10 grids, contest 1 row 0 column 0
            // is number 101.
            int betNumberCounter = 1;

            for (int i = 0; i < _allContestBetDetails.bets.Count; i++)
            {
                // Contests share the multiplier table modulo 10. For example, contest 13 uses
                // MULTIPLIER[3].
                int multiplierIndex = (int)(i % 10f);
                for (int j = 0; j < _allContestBetDetails.bets[i].fieldMattrix.Count; j++)
                {
                    for (int k = 0; k < _allContestBetDetails.bets[i].fieldMattrix[j].Count; k++)
                    {
                        if (_allContestBetDetails.bets[i].fieldMattrix[j][k].GetTotalBet() > 0)
                        {
                            CasinoGames.BetData betData = new CasinoGames.BetData();
                            betData.betNumber = "" + betNumberCounter;
                            // The sent amount is the cell's stake times the multiplier for its
                            // contest.
                            betData.totalBetAmt = _allContestBetDetails.bets[i].fieldMattrix[j][k].GetTotalBet() * _betMultiplier.MULTIPLIER[multiplierIndex];
                            betdatas.Add(betData);
                        }
                        betNumberCounter++;
                    }
                }
            }

            // When no cell holds a bet, nothing is sent and the stored bets are kept.
            if (betdatas.Count <= 0)
            {
                Debug.LogError("No bet submited");
                return;
            }

            // The payload bundles the current room id, the bets converted for the current scene,
            // the advance slots and the chosen multiplier value.
            BetSubmitData submitData = new BetSubmitData(CasinoGames.GameManager.instance.GetCurrentRoomData().roulleteRoomId, CasinoGames.BetUtility.ParseBetIntoServerReadableForm(betdatas, CasinoGames.GameManager.instance.GetCurrentScene()), _advanceBetData, _betMultiplier.GetMultiplierValueForBetSubmission());
            string json = CasinoGames.JsonUtility.ParseIntoString(submitData);
            CasinoGames.SocketController.instance.SendToSocketServer("submitBet", json);
            // Everything is cleared right after sending, including the advance slots.
            OnClickOnClearBets();
        }
        #endregion
    }
}
