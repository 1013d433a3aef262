using System;

namespace CasinoGames
{
    /// <summary>
    /// The "data" of a table message: the server's time, the round's state ("betting",
    /// "stopbetting" or "result"), the seconds left and the room with its current draw slot.
    /// </summary>
    [Serializable]
    public class TableMessageData
    {
        public string currentDateTime;
        public GameState gameState;
        public ProcessedTimeData time;
        public object roomDetails;

        [Serializable]
        public class GameState
        {
            public string state;
        }
    }
}
