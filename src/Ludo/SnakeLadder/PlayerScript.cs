/*
 * Binds a player's data to its profile UI and forwards turn changes to it. Init must run first;
 * ResetTurn ends the turn display, and OnTurnStarted enables the dice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo.SnakeLadder
{
    public class PlayerScript : MonoBehaviour
    {
        [SerializeField] private ProfileUI _profileUI;
        [SerializeField] private PlayerData _playerData;

        public void Init(ProfileUI m_ProfileUI,PlayerData m_playerData)
        {
            _profileUI = m_ProfileUI;
            _playerData = m_playerData;
        }

        public void ResetTurn()
        {
            _profileUI.ResetTurn();
        }

        public void OnTurnStarted()
        {
            _profileUI.OnTurnStarted();
        }
    }
}
