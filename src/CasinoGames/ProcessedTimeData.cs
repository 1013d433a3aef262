namespace CasinoGames
{
    /// <summary>
    /// One countdown tick: the seconds left in the round and the round's length in seconds.
    /// </summary>
    [System.Serializable]
    public class ProcessedTimeData
    {
        public int remainingTime;
        public int totalTime;
    }
}
