using System.Collections.Generic;
using UnityEngine;

namespace TeenPatti
{
    /// <summary>
    /// The Teen Patti table's screens: knows on which layer each in-game screen lives.
    /// </summary>
    public class InGameManagerUITeenPatti : MonoBehaviour
    {
        public static InGameManagerUITeenPatti instance;

        [SerializeField]
        private List<ScreenLayerData> screenLayers = new List<ScreenLayerData>();

        [System.Serializable]
        public class ScreenLayerData
        {
            public InGameScreensTeenPatti screenName;
            public UIScreenLayers screenLayer;
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            instance = null;
        }

        /// <summary>
        /// Returns the layer set for the screen; an unlisted screen is on LAYER_0.
        /// </summary>
        public UIScreenLayers GetScreenLayer(InGameScreensTeenPatti screenName)
        {
            for (int i = 0; i < screenLayers.Count; i++)
            {
                if (screenLayers[i].screenName == screenName)
                {
                    return screenLayers[i].screenLayer;
                }
            }
            return UIScreenLayers.LAYER_0;
        }
    }
}
