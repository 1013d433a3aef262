/*
 * Spins the wheel and updates the bonus label. RotateWheelAt sets the bonus label and turns the
 * server number into a slot angle. The RotateWheel coroutine interpolates the wheel's z rotation
 * from its current angle to that angle plus _extraTurns full turns, over _rotationTime seconds,
 * and then snaps it to the slot angle. IsWheelAnimationRunning reports that coroutine's run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CasinoGames
{
    /// <summary>
    /// The Fun Target Timer wheel: spins to the winning number's slot and shows the last win and
    /// its bonus.
    /// </summary>
    public class FunTargetTimerWheelController : MonoBehaviour
    {
        public static FunTargetTimerWheelController instance;

        [SerializeField] private Transform _wheel;
        [SerializeField] private Text _lastWinText;
        [SerializeField] private Text _bonusText;
        [SerializeField] private int _numberOfSlots = 10;
        [SerializeField] private int _extraTurns = 3;
        [SerializeField] private float _rotationTime = 3f;

        private bool _isWheelAnimationRunning;

        private void Awake()
        {
            instance = this;
        }

        public void ShowLastWin(string m_number)
        {
            _lastWinText.text = m_number;
        }

        public bool IsWheelAnimationRunning()
        {
            return _isWheelAnimationRunning;
        }

        /// <summary>
        /// Slot n sits at n * 360 / _numberOfSlots degrees, so server number 10 stops on slot 0.
        /// </summary>
        public void RotateWheelAt(string m_serverNumber, string m_bonus)
        {
            _bonusText.text = m_bonus + "x";
            // With 10 slots, number 7 gives 7 % 10 = 7, which is 252 degrees, and 10 gives 0
            // degrees; int.Parse throws on non-numeric text.
            float tempTargetAngle = (int.Parse(m_serverNumber) % _numberOfSlots) * 360f / _numberOfSlots;
            StartCoroutine(RotateWheel(tempTargetAngle));
        }

        private IEnumerator RotateWheel(float m_targetAngle)
        {
            _isWheelAnimationRunning = true;
            float tempStartAngle = _wheel.localEulerAngles.z;
            // With target 252 and 3 extra turns, the end angle is 1332, which is 252 plus three
            // whole turns, so the final snap causes no visible jump.
            float tempEndAngle = m_targetAngle + 360f * _extraTurns;
            float tempTime = 0;
            while (tempTime < _rotationTime)
            {
                tempTime += Time.deltaTime;
                // The last frame can push tempTime past _rotationTime, and clamping keeps the
                // interpolation from overshooting the end angle.
                float tempProgress = Mathf.Clamp01(tempTime / _rotationTime);
                _wheel.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(tempStartAngle, tempEndAngle, tempProgress));
                yield return null;
            }
            // The snap drops the whole turns, so the next spin starts from an angle below 360.
            _wheel.localEulerAngles = new Vector3(0, 0, m_targetAngle);
            _isWheelAnimationRunning = false;
        }
    }
}
