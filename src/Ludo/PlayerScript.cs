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
        private DiceScript _diceScript;
        private MovableTokensData _movableTokens;

        /// <summary>
        /// Seats a player (the user or the AI) and starts the seat's child dice in its colour.
        /// </summary>
        public void Init(PlayerData playerData, BoardColors color)
        {
            _playerData = playerData;
            _diceScript = GetComponentInChildren<DiceScript>();
            _diceScript.Init(this, OnDiceRolled, color.ToString());
        }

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
        /// The turn starts with the dice lit; the AI rolls it at once, the player by a tap.
        /// </summary>
        public void OnTurnStarted()
        {
            _diceScript.ToggleDice(true, true);
            if (!IsMe())
            {
                _diceScript.OnClickOnDice(true);
            }
        }

        /// <summary>
        /// The dice's callback: with no token to move the turn passes; otherwise the player picks
        /// a token and the AI moves the one it judges best.
        /// </summary>
        public void OnDiceRolled(DiceNumber diceNumber)
        {
            _rolledNumber = diceNumber;
            _movableTokens = AIManager.instance.GetTokenStats(this, diceNumber);
            if (_movableTokens.movableTokens[(int)ActionStates.NormalMove].Count == 0)
            {
                InGameManager.instance.SwitchTurn();
            }
            else if (IsMe())
            {
                InGameUiManager.instance.ToggleTokenClick(true);
            }
            else
            {
                MoveToken(AIManager.instance.GetBestTokenToMove(_movableTokens, this, diceNumber));
            }
        }

        /// <summary>
        /// Moves the token by the rolled number when it may move: out of base only on a six (to
        /// the start cell), and never past home (57). The player's move teaches the AI; a token
        /// landing on an opponent's off a stop cell sends that one back to base. A moved token
        /// ends the pick and the turn.
        /// </summary>
        public void MoveToken(TokenScript token)
        {
            int target = token.GetCurrentPos() == 0 ? (_rolledNumber == DiceNumber.SIX ? 1 : 0) : token.GetCurrentPos() + (int)_rolledNumber + 1;
            if (target > token.GetCurrentPos() && target <= 57)
            {
                if (IsMe())
                {
                    AIManager.instance.LearnPlayerAction(_movableTokens, token);
                    AIManager.instance.WriteActionParametrs();
                }
                token.SetCurrentPos(target);
                foreach (PlayerScript player in InGameManager.instance.GetAllPlayers())
                {
                    if (player != null && player != this && !token.IsOnStopPoint())
                    {
                        foreach (TokenScript opponentToken in player.GetAllTokens())
                        {
                            if (opponentToken.GetGlobalPos() == token.GetGlobalPos())
                            {
                                opponentToken.SetCurrentPos(0);
                            }
                        }
                    }
                }
                InGameUiManager.instance.ToggleTokenClick(false);
                InGameManager.instance.SwitchTurn();
            }
        }
    }
}
