namespace CasinoGames
{
    /// <summary>
    /// One past round from the server: the winning number and its bonus multiplier.
    /// </summary>
    [System.Serializable]
    public class TableHistoryData
    {
        public string number;
        public string bonusX;
    }
}
