using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// A token: its progress is 0 in base, 1..51 round the 52-cell loop from its seat's start
    /// cell, 52..56 up the home lane and 57 at home.
    /// </summary>
    public class TokenScript : MonoBehaviour
    {
        /// <summary>
        /// The loop cell where this seat's tokens enter: 0, 13, 26 or 39.
        /// </summary>
        [SerializeField] private int _startGlobalPos;
        [SerializeField] private int _currentPos;

        public int GetCurrentPos()
        {
            return _currentPos;
        }

        public void SetCurrentPos(int currentPos)
        {
            _currentPos = currentPos;
        }

        public bool IsInHomeLane()
        {
            return _currentPos > 51;
        }

        public bool IsOnStopPoint()
        {
            return IsOnStopPoint(_currentPos);
        }

        /// <summary>
        /// Safe cells: each seat's start cell and the star eight cells after it, and the whole
        /// home lane.
        /// </summary>
        public bool IsOnStopPoint(int pos)
        {
            if (pos <= 0)
            {
                return false;
            }
            if (pos > 51)
            {
                return true;
            }
            int cell = (_startGlobalPos + pos - 1) % GameConstant.TOTAL_GLOBAL_POS % 13;
            return cell == 0 || cell == 8;
        }

        /// <summary>
        /// The cell on the shared loop, or -1 in base and in the home lane.
        /// </summary>
        public int GetGlobalPos()
        {
            if (_currentPos <= 0 || _currentPos > 51)
            {
                return -1;
            }
            return (_startGlobalPos + _currentPos - 1) % GameConstant.TOTAL_GLOBAL_POS;
        }

        /// <summary>
        /// The player picked this token: its seat moves it by the rolled number. Other seats'
        /// tokens take no taps.
        /// </summary>
        public void OnClickOnToken()
        {
            PlayerScript player = GetComponentInParent<PlayerScript>();
            if (player.IsMe())
            {
                player.MoveToken(this);
            }
        }
    }
}
