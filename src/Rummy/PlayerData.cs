using System;

namespace Rummy
{
    /// <summary>
    /// A player at the table.
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        public string userId;
    }

    /// <summary>
    /// A seat's game details, keyed by its player.
    /// </summary>
    [Serializable]
    public class PlayersGameDetails
    {
        public PlayerData playerData;
    }

    /// <summary>
    /// One player's draw in the toss for the first turn.
    /// </summary>
    [Serializable]
    public class TossData
    {
        public string userId;
    }
}
