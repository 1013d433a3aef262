using UnityEngine;
using Ludo.SnakeLadder;

namespace Ludo
{
    /// <summary>
    /// One Ludo seat: its player, its four tokens and its dice roll.
    /// </summary>
    public class PlayerScript : MonoBehaviour
    {
        [SerializeField] private PlayerData _playerData;
        [SerializeField] private TokenScript[] _tokens;
        private DiceNumber _rolledNumber;

        public TokenScript[] GetAllTokens()
        {
            return _tokens;
        }

        public PlayerData GetPlayerData()
        {
            return _playerData;
        }

        public bool IsMe()
        {
            return _playerData.userId == PlayerDataManager.GetPlayerGameDetails().userId;
        }

        /// <summary>
        /// The seat's own roll, for the game without a server.
        /// </summary>
        public DiceNumber GetDiceNumber()
        {
            return (DiceNumber)Random.Range(0, 6);
        }

        /// <summary>
        /// The dice's callback: keeps the number and lets the player pick a token to move.
        /// </summary>
        public void OnDiceRolled(DiceNumber diceNumber)
        {
            _rolledNumber = diceNumber;
            if (IsMe())
            {
                InGameUiManager.instance.ToggleTokenClick(true);
            }
        }

        /// <summary>
        /// Moves the token by the rolled number when it may move: out of base only on a six (to
        /// the start cell), and never past home (57). A moved token ends the pick.
        /// </summary>
        public void MoveToken(TokenScript token)
        {
            int target = token.GetCurrentPos() == 0 ? (_rolledNumber == DiceNumber.SIX ? 1 : 0) : token.GetCurrentPos() + (int)_rolledNumber + 1;
            if (target > token.GetCurrentPos() && target <= 57)
            {
                token.SetCurrentPos(target);
                InGameUiManager.instance.ToggleTokenClick(false);
            }
        }
    }
}
