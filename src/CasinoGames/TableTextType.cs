namespace CasinoGames
{
    /// <summary>
    /// Warnings shown over the table near the end of betting.
    /// </summary>
    public enum TableTextType
    {
        LastChance,
        NoMoreBets
    }
}
