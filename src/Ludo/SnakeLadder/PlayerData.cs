/*
 * Plain data holder for a player's user name and user id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo.SnakeLadder
{
    public class PlayerData
    {
        public string userName;
        public string userId;
    }
}
