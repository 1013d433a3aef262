using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// The game scene's seats and the dice number the server gave.
    /// </summary>
    public class InGameManager : MonoBehaviour
    {
        public static InGameManager instance;
        /// <summary>
        /// 1-based; the server's latest roll, which the player's next online roll shows (0 until
        /// the server sends one).
        /// </summary>
        public int SERVER_GIVEN_DICE_NUMBER;
        [SerializeField] private PlayerScript[] _players;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// One slot per seat; an empty seat is null.
        /// </summary>
        public PlayerScript[] GetAllPlayers()
        {
            return _players;
        }
    }
}
