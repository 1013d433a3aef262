using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// The screen prefabs of Ludo's scenes, an asset loaded once from Resources.
    /// </summary>
    public class PrefabContainer : ScriptableObject
    {
        private static PrefabContainer _prefabs;
        public ScreenPrefabs mainMenu;
        public ScreenPrefabs inGame;

        public static PrefabContainer Prefabs
        {
            get
            {
                if (_prefabs == null)
                {
                    _prefabs = Resources.Load<PrefabContainer>("PrefabContainer");
                }
                return _prefabs;
            }
        }

        [Serializable]
        public class ScreenPrefabs
        {
            /// <summary>
            /// In the order of the scene's screen enum.
            /// </summary>
            public GameObject[] screens;

            public List<GameObject> GetPrefabsAsScreen()
            {
                return new List<GameObject>(screens);
            }
        }
    }
}
