using System.Collections.Generic;
using UnityEngine;

namespace TeenPatti
{
    /// <summary>
    /// The Teen Patti table: its seats and its socket.
    /// </summary>
    public class InGameManagerTeenPatti : MonoBehaviour
    {
        public static InGameManagerTeenPatti instance;

        [SerializeField]
        private List<PlayerScriptTeenPatti> players = new List<PlayerScriptTeenPatti>();

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Returns the seat of the player with this id, or null when the player is not seated.
        /// </summary>
        public PlayerScriptTeenPatti GetPlayerObject(string userId)
        {
            for (int i = 0; i < players.Count; i++)
            {
                if (players[i].userId == userId)
                {
                    return players[i];
                }
            }
            return null;
        }

        public string GetPlayerName(string userId)
        {
            PlayerScriptTeenPatti player = GetPlayerObject(userId);
            return player != null ? player.userName : null;
        }
    }
}
