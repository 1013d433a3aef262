namespace CasinoGames
{
    /// <summary>
    /// Events of the fixed bet-action buttons.
    /// </summary>
    public enum ButtonEvent
    {
        SubmitBet,
        PrevBet,
        TakeBet,
        Clear,
        ClearLastBet,
        DoubleUp
    }
}
