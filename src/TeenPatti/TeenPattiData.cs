namespace TeenPatti
{
    /// <summary>
    /// Player settings: [0] music, [1] vibration, [2] sound effects, [3] and [4] kept as given.
    /// </summary>
    [System.Serializable]
    public class SettingsData
    {
        public bool[] settings;
    }

    /// <summary>
    /// Limits of the Teen Patti table: minLimit is the boot, maxLimit the chaal limit.
    /// </summary>
    [System.Serializable]
    public class RoomDataTeenPatti
    {
        public float minLimit;
        public float maxLimit;
        public float potLimit;
    }

    /// <summary>
    /// Won and played matches, one entry per game mode, as GetUserLevel reads them.
    /// </summary>
    [System.Serializable]
    public class PlayerProgressData
    {
        public int[] winMatches;
        public int[] totalMatches;
    }
}
