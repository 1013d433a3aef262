using System.Collections.Generic;
using UnityEngine;

namespace CasinoGames
{
    /// <summary>
    /// Holds the table's balance labels and the betting spots; the balance count-up runs as a
    /// coroutine on this object.
    /// </summary>
    public class BetHandller : MonoBehaviour
    {
        public static BetHandller instance;

        [SerializeField] private BalaneUi _balanceUi;
        [SerializeField] private List<BetData> _betDataList = new List<BetData>();

        private void Awake()
        {
            instance = this;
        }

        public BalaneUi GetBalanceUI()
        {
            return _balanceUi;
        }

        /// <summary>
        /// Clears every spot: its stake goes to zero and its chip object is destroyed.
        /// </summary>
        public void DeleteChips()
        {
            for (int i = 0; i < _betDataList.Count; i++)
            {
                _betDataList[i].DeleteBet();
            }
        }

        /// <summary>
        /// Where a chip is spawned for a spot, and the chip prefab.
        /// </summary>
        [System.Serializable]
        public class BettingPlaceData
        {
            public Transform chipsSpawnParent;
            public GameObject chipsPrefab;
        }
    }
}
