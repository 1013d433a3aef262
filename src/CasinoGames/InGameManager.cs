using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Round state of the table game in the loaded scene: its scene, the last result and the
    /// round flags.
    /// </summary>
    public partial class InGameManager : MonoBehaviour
    {
        public static InGameManager instance;

        public Scenes _currentScene;

        private ResultData _resultData = new ResultData();
        private Flags _flags = new Flags();

        private void Awake()
        {
            instance = this;
            _currentScene = GameManager.instance.GetCurrentScene();
        }

        public ResultData GetResultData()
        {
            return _resultData;
        }

        public Flags GetFlags()
        {
            return _flags;
        }

        /// <summary>
        /// The player's win in the last round and the balance after it.
        /// </summary>
        [System.Serializable]
        public class ResultData
        {
            public double winningAmount;
            public double userBalance;
        }
    }
}
