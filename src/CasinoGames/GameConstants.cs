using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// App-wide constants: the platform the app runs on and the keys of its saved preferences.
    /// </summary>
    public static class GameConstants
    {
        public static RuntimePlatform currentPlatform = Application.platform;

        public enum PrefsKey
        {
            PlayerPersonalDetails
        }
    }
}
