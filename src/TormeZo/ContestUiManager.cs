using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TormeZo
{
    /// <summary>
    /// The 100 contests in 10 columns of 10: column buttons under columnParent, the shown column's
    /// contest buttons under contestParent (each with a child "Text"). Contest number = column * 10
    /// + position; the selected contests are every selected position in every selected column.
    /// </summary>
    public class ContestUiManager : MonoBehaviour
    {
        [SerializeField] private Transform _columnParent;
        [SerializeField] private Transform _contestParent;
        [SerializeField] private Button _allContestButton;
        private Action<int, List<int>, bool, bool> _onContestSelected;
        private Action<int, List<int>> _onContestColumnSelected;
        private Action<int, List<int>> _onAllContestSelected;
        private List<int> _selectedColumns = new List<int>();
        private List<int> _selectedPositions = new List<int>();
        private int _currentPosition;
        const int NUMBER_OF_CONTEST_IN_ONE_COLUMN = 10;

        public void SetContestChangeCallBack(Action<int, List<int>, bool, bool> m_onContestSelected, Action<int, List<int>> m_onContestColumnSelected, Action<int, List<int>> m_onAllContestSelected)
        {
            _onContestSelected = m_onContestSelected;
            _onContestColumnSelected = m_onContestColumnSelected;
            _onAllContestSelected = m_onAllContestSelected;
        }

        /// <summary>
        /// Wires the buttons, then selects column 0 and its first contest as a click would.
        /// </summary>
        public void InitialiseContestUI()
        {
            for (int i = 0; i < _columnParent.childCount; i++)
            {
                int column = i;
                _columnParent.GetChild(i).GetComponent<Button>().onClick.AddListener(() => ApplySelectedContest(new List<int> { column }));
            }
            for (int i = 0; i < _contestParent.childCount; i++)
            {
                int position = i;
                _contestParent.GetChild(i).GetComponent<Button>().onClick.AddListener(() => ToggleContest(position));
            }
            _allContestButton.onClick.AddListener(SelectAllContests);
            _selectedColumns.Add(0);
            _onContestColumnSelected?.Invoke(0, GetListOfSelectedContestColumns());
            ToggleContest(0);
        }

        /// <summary>
        /// PageDown shows the next contest of the column and PageUp the previous one, wrapping
        /// round; it becomes the only selected contest and keeps its own bets.
        /// </summary>
        public void NavigateToContest(KeyCode m_keyCode)
        {
            int step = m_keyCode == KeyCode.PageDown ? 1 : -1;
            _currentPosition = (_currentPosition + step + NUMBER_OF_CONTEST_IN_ONE_COLUMN) % NUMBER_OF_CONTEST_IN_ONE_COLUMN;
            _selectedPositions.Clear();
            _selectedPositions.Add(_currentPosition);
            UpdateUi();
            _onContestSelected?.Invoke(GetCurrentContestNumber(), GetListOfSelectedContests(), true, false);
        }

        public List<int> GetListOfSelectedContestColumns()
        {
            return new List<int>(_selectedColumns);
        }

        /// <summary>
        /// Bets on the given columns; the first one is shown.
        /// </summary>
        public void ApplySelectedContest(List<int> m_selectedColumns)
        {
            _selectedColumns = new List<int>(m_selectedColumns);
            _onContestColumnSelected?.Invoke(_selectedColumns[0], GetListOfSelectedContestColumns());
            UpdateUi();
            _onContestSelected?.Invoke(GetCurrentContestNumber(), GetListOfSelectedContests(), false, true);
        }

        /// <summary>
        /// Adds a contest to the selection and shows it, or takes a selected one out (the last one
        /// stays).
        /// </summary>
        private void ToggleContest(int m_position)
        {
            if (_selectedPositions.Contains(m_position) && _selectedPositions.Count > 1)
            {
                _selectedPositions.Remove(m_position);
                _currentPosition = _selectedPositions[0];
            }
            else
            {
                if (!_selectedPositions.Contains(m_position))
                {
                    _selectedPositions.Add(m_position);
                }
                _currentPosition = m_position;
            }
            UpdateUi();
            _onContestSelected?.Invoke(GetCurrentContestNumber(), GetListOfSelectedContests(), false, false);
        }

        private void SelectAllContests()
        {
            _selectedPositions.Clear();
            for (int i = 0; i < NUMBER_OF_CONTEST_IN_ONE_COLUMN; i++)
            {
                _selectedPositions.Add(i);
            }
            UpdateUi();
            _onAllContestSelected?.Invoke(GetCurrentContestNumber(), GetListOfSelectedContests());
        }

        private int GetCurrentContestNumber()
        {
            return _selectedColumns[0] * NUMBER_OF_CONTEST_IN_ONE_COLUMN + _currentPosition;
        }

        private List<int> GetListOfSelectedContests()
        {
            List<int> selectedContests = new List<int>();
            for (int i = 0; i < _selectedColumns.Count; i++)
            {
                for (int j = 0; j < _selectedPositions.Count; j++)
                {
                    selectedContests.Add(_selectedColumns[i] * NUMBER_OF_CONTEST_IN_ONE_COLUMN + _selectedPositions[j]);
                }
            }
            return selectedContests;
        }

        /// <summary>
        /// Colours the selected columns and contests, and numbers the contest buttons of the shown
        /// column.
        /// </summary>
        private void UpdateUi()
        {
            for (int i = 0; i < _columnParent.childCount; i++)
            {
                _columnParent.GetChild(i).GetComponent<Button>().image.color = _selectedColumns.Contains(i) ? ColorData.Instance.contestActiveColor : ColorData.Instance.contestDefaultColor;
            }
            for (int i = 0; i < _contestParent.childCount; i++)
            {
                Transform contest = _contestParent.GetChild(i);
                contest.GetComponent<Button>().image.color = _selectedPositions.Contains(i) ? ColorData.Instance.contestActiveColor : ColorData.Instance.contestDefaultColor;
                contest.Find("Text").GetComponent<TMP_Text>().text = (_selectedColumns[0] * NUMBER_OF_CONTEST_IN_ONE_COLUMN + i).ToString("00");
            }
        }
    }
}
