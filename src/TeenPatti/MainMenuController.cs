using System.Collections.Generic;
using UnityEngine;

namespace TeenPatti
{
    /// <summary>
    /// Teen Patti's main menu: knows on which layer each of its screens lives.
    /// </summary>
    public class MainMenuController : MonoBehaviour
    {
        public static MainMenuController instance;

        [SerializeField]
        private List<ScreenLayerData> screenLayers = new List<ScreenLayerData>();

        [System.Serializable]
        public class ScreenLayerData
        {
            public ScreenType screenName;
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
        public UIScreenLayers GetScreenLayer(ScreenType screenName)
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
