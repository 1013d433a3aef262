using System;
using System.Collections.Generic;

namespace CasinoGames
{
    /// <summary>
    /// The "data" of a table message: the server's time, the round's state ("betting",
    /// "stopbetting" or "result"), the seconds left, the room with its current draw slot, and the
    /// numbers of the room's last draw, one for each of the 100 contests.
    /// </summary>
    [Serializable]
    public class TableMessageData
    {
        public string currentDateTime;
        public GameState gameState;
        public ProcessedTimeData time;
        public object roomDetails;
        public List<string> resultHistory;

        [Serializable]
        public class GameState
        {
            public string state;
        }
    }
}
