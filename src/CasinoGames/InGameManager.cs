using System.Collections.Generic;
using TormeZo;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Round state of the table game in the loaded scene: its scene, the last result and the
    /// round flags.
    /// </summary>
    public class InGameManager : MonoBehaviour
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
        /// The multi bets this device placed in the room; the draw game keeps them on its own
        /// manager.
        /// </summary>
        public List<MultiBetData> GetMultiBets()
        {
            if (WinGameManager.instance != null)
            {
                return WinGameManager.instance.GetMultiBets();
            }
            return new List<MultiBetData>();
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
