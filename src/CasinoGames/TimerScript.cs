using System;
using System.Collections;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Counts the table's round down. Each table message sets the seconds left, and the timer
    /// reports them to its callback at once and then every real second (whatever the time scale)
    /// until they run out.
    /// </summary>
    public class TimerScript : MonoBehaviour
    {
        private Action<ProcessedTimeData> _onCountDown;
        private ProcessedTimeData _timeData = new ProcessedTimeData();
        private IEnumerator _countDownRoutine;

        public void SetCallBackMethod(Action<ProcessedTimeData> m_callBack)
        {
            _onCountDown = m_callBack;
        }

        /// <summary>
        /// Takes the remaining and total seconds of the message's time; a paused timer reports them
        /// once and does not count on.
        /// </summary>
        public void UpdateCountDown(TableMessageData m_data, bool m_isPaused)
        {
            if (_countDownRoutine != null)
            {
                StopCoroutine(_countDownRoutine);
            }
            _timeData.remainingTime = m_data.time.remainingTime;
            _timeData.totalTime = m_data.time.totalTime;
            _onCountDown?.Invoke(_timeData);
            if (!m_isPaused)
            {
                _countDownRoutine = CountDown();
                StartCoroutine(_countDownRoutine);
            }
        }

        private IEnumerator CountDown()
        {
            while (_timeData.remainingTime > 0)
            {
                yield return new WaitForSecondsRealtime(1f);
                _timeData.remainingTime--;
                _onCountDown?.Invoke(_timeData);
            }
        }
    }
}
