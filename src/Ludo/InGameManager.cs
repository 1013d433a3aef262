using System.Collections;
using Ludo.SnakeLadder;
using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// The game scene's seats, their turns and the dice number the server gave.
    /// </summary>
    public class InGameManager : MonoBehaviour
    {
        public static InGameManager instance;
        /// <summary>
        /// 1-based; the server's latest roll, which the player's next online roll shows (0 until
        /// the server sends one).
        /// </summary>
        public int SERVER_GIVEN_DICE_NUMBER;
        /// <summary>
        /// The board's four seats, in BoardColors order.
        /// </summary>
        [SerializeField] private PlayerScript[] _players;
        private int _currentTurn;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Seats the stored match: the player in the chosen colour, the AI in the others (in a
        /// two-player match only the opposite seat), and empties the unused seats. The player
        /// has the first turn.
        /// </summary>
        void Start()
        {
            MatchDetails matchDetails = GlobalGameManager.instance.GetMatchDetails();
            int playerSeat = (int)matchDetails.userChoosenColor;
            for (int i = 0; i < _players.Length; i++)
            {
                if (matchDetails.numberOfPlayers == 2 && (i - playerSeat) % 2 != 0)
                {
                    _players[i].gameObject.SetActive(false);
                    _players[i] = null;
                }
                else
                {
                    string userId = i == playerSeat ? PlayerDataManager.GetPlayerGameDetails().userId : "AI" + i;
                    _players[i].Init(new PlayerData { userId = userId, userName = ((BoardColors)i).ToString() }, (BoardColors)i);
                }
            }
            StartCoroutine(WaitAndStartTurn(playerSeat));
        }

        /// <summary>
        /// One slot per seat; an empty seat is null.
        /// </summary>
        public PlayerScript[] GetAllPlayers()
        {
            return _players;
        }

        /// <summary>
        /// Hands the turn to the next seated player, in seat order.
        /// </summary>
        public void SwitchTurn()
        {
            int nextTurn = (_currentTurn + 1) % _players.Length;
            while (_players[nextTurn] == null)
            {
                nextTurn = (nextTurn + 1) % _players.Length;
            }
            StartCoroutine(WaitAndStartTurn(nextTurn));
        }

        IEnumerator WaitAndStartTurn(int turn)
        {
            yield return new WaitForSeconds(GlobalGameManager.instance.GetMatchDetails().gameMode == GameMode.OFFLINE ? GameConstant.TURN_SWITCH_DELAY_OFFLINE : GameConstant.TURN_SWITCH_DELAY_ONLINE);
            _currentTurn = turn;
            _players[turn].OnTurnStarted();
        }
    }
}
