namespace CasinoGames
{
    /// <summary>
    /// Flags of the running round.
    /// </summary>
    [System.Serializable]
    public class Flags
    {
        public bool IsRewardAvailableToClaim { get; set; }
        public bool IsJustEnterOrResume { get; set; }
        public bool IsBetSubmited { get; set; }
    }
}
