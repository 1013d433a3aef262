using System;

namespace CasinoGames
{
    /// <summary>
    /// One room of the server's room list (GetRoomDetails).
    /// </summary>
    [Serializable]
    public class RoomData
    {
        public int roulleteRoomId;
        public GameTypes subType;
        public string gameType;
        public string description;
        public int isActive;
        public int bettingSeconds;
        public bool isManualMode;
        public bool isGreenTable;

        /// <summary>
        /// A room is shown only while the admin keeps it active (isActive 1).
        /// </summary>
        public bool IsRoomActive()
        {
            return isActive == 1;
        }

        public string GetDescription()
        {
            return description;
        }
    }
}
