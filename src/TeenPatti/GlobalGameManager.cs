using UnityEngine;

namespace TeenPatti
{
    /// <summary>
    /// Teen Patti's app-wide state: the player's id, the table's limits, whether Teen Patti is
    /// being played and the player's settings.
    /// </summary>
    public class GlobalGameManager : MonoBehaviour
    {
        public static GlobalGameManager instance;
        public static int USER_ID;

        public bool isPlayingTeenPatti;

        [SerializeField]
        private RoomDataTeenPatti teenPattiRoomData = new RoomDataTeenPatti();
        [SerializeField]
        private SettingsData settingsData = new SettingsData() { settings = new bool[] { true, true, true, true, true } };

        private void Awake()
        {
            instance = this;
        }

        public RoomDataTeenPatti GetTeenPattiRoomDetails()
        {
            return teenPattiRoomData;
        }

        public SettingsData GetSettingsData()
        {
            return settingsData;
        }

        public void SetSettingsData(SettingsData data)
        {
            settingsData = data;
        }
    }
}
