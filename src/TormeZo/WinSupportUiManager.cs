using UnityEngine;

namespace TormeZo
{
    /// <summary>
    /// The support screen of the draw game.
    /// </summary>
    public class WinSupportUiManager : MonoBehaviour
    {
        public static WinSupportUiManager instance;
        public GameObject parentScreen;

        private void Awake()
        {
            instance = this;
        }

        public void ToggleScreen(bool isShow)
        {
            parentScreen.SetActive(isShow);
        }
    }
}
