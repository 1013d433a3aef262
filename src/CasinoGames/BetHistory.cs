namespace CasinoGames
{
    /// <summary>
    /// One bet position with the amount staked on it.
    /// </summary>
    [System.Serializable]
    public class BetHistory
    {
        public string betPosition;
        public double betAmount;

        public BetHistory(string m_betPosition, double m_betAmount)
        {
            betPosition = m_betPosition;
            betAmount = m_betAmount;
        }

        public BetHistory(BetData m_betData)
        {
            betPosition = m_betData.betNumber;
            betAmount = m_betData.totalBetAmt;
        }
    }
}
