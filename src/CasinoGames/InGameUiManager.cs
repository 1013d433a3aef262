/*
 * Shows table warning popups. ShowWarningPopUP turns on every popup whose textType matches, turns
 * off the rest and restarts the hide timer. WaitAndHide turns them all off after the delay. The
 * two methods share _hideRoutine, the pending timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Shows the table's warning popups; one popup is shown at a time and hides itself after
    /// _warningDuration seconds.
    /// </summary>
    public class InGameUiManager : MonoBehaviour
    {
        public static InGameUiManager instance;

        [SerializeField] private List<WarningPopUpData> _warningPopUps = new List<WarningPopUpData>();
        [SerializeField] private float _warningDuration = 1.5f;

        private IEnumerator _hideRoutine;

        private void Awake()
        {
            instance = this;
        }

        public void ShowWarningPopUP(TableTextType m_textType)
        {
            for (int i = 0; i < _warningPopUps.Count; i++)
            {
                // Several entries with the same textType are all shown together; a type with no
                // entry hides every popup.
                CommonUtility.SetActiveStatus(_warningPopUps[i].popUp, _warningPopUps[i].textType == m_textType);
            }
            // Stopping the earlier timer gives the new popup the full duration; without this, an
            // older timer would hide it early.
            if (_hideRoutine != null)
            {
                StopCoroutine(_hideRoutine);
            }
            _hideRoutine = WaitAndHide();
            StartCoroutine(_hideRoutine);
        }

        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(_warningDuration);
            for (int i = 0; i < _warningPopUps.Count; i++)
            {
                CommonUtility.SetActiveStatus(_warningPopUps[i].popUp, false);
            }
            // Cleared so the next call doesn't try to stop a routine that has already finished.
            _hideRoutine = null;
        }

        [System.Serializable]
        public class WarningPopUpData
        {
            public TableTextType textType;
            public GameObject popUp;
        }
    }
}
