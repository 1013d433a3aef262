using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// GameManager's part for the Win100 table: the countdown timer of its round.
    /// </summary>
    public partial class GameManager
    {
        public TimerScript SpawnTimer()
        {
            return new GameObject("Timer").AddComponent<TimerScript>();
        }
    }
}
