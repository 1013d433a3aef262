using LitJson;
using TormeZo;

namespace CasinoGames
{
    /// <summary>
    /// GameManager's part for the Win100 advance draw: its slot settings from the GetSettings
    /// reply (slotStartTime, TIME_DIFFERENCE in minutes).
    /// </summary>
    public partial class GameManager
    {
        private AdvanceDrawConfigTime _advanceDrawConfig = new AdvanceDrawConfigTime();

        public AdvanceDrawConfigTime GetAdvanceDrawConfig()
        {
            return _advanceDrawConfig;
        }

        partial void OnSettingsDownloaded(JsonData settings)
        {
            if (settings != null && settings.Keys.Contains("TIME_DIFFERENCE"))
            {
                _advanceDrawConfig = JsonUtility.ParseIntoObject<AdvanceDrawConfigTime>(settings.ToJson());
            }
        }
    }
}
