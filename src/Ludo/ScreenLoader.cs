using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    /// <summary>
    /// Base of a scene's screen controller: spawns its screen prefabs by index under the canvas
    /// and routes the back key.
    /// </summary>
    public class ScreenLoader : MonoBehaviour, BackClickHandller
    {
        private List<GameObject> _screenPrefabs = new List<GameObject>();
        private Dictionary<int, GameObject> _spawnedScreens = new Dictionary<int, GameObject>();

        /// <summary>
        /// The prefabs are indexed by the scene's screen enum.
        /// </summary>
        public void Init(List<GameObject> screenPrefabs)
        {
            _screenPrefabs = screenPrefabs;
        }

        public Canvas GetCanvas()
        {
            return GetComponentInChildren<Canvas>();
        }

        /// <summary>
        /// Spawns the screen on its first show; a screen already up is brought to the front.
        /// </summary>
        public void SpawnScreen(int screenIndex, ScreenParameters parameters)
        {
            GameObject screen;
            if (!_spawnedScreens.TryGetValue(screenIndex, out screen) || screen == null)
            {
                Canvas canvas = GetCanvas();
                screen = Instantiate(_screenPrefabs[screenIndex], canvas != null ? canvas.transform : transform);
                _spawnedScreens[screenIndex] = screen;
            }
            screen.SetActive(true);
            screen.transform.SetAsLastSibling();
        }

        public void DestroyScreen(int screenIndex)
        {
            GameObject screen;
            if (_spawnedScreens.TryGetValue(screenIndex, out screen))
            {
                _spawnedScreens.Remove(screenIndex);
                Destroy(screen);
            }
        }

        public void OnClickOnBack()
        {
            OnClickedOnBackButton();
        }

        public virtual void OnClickedOnBackButton()
        {
        }
    }

    /// <summary>
    /// Data handed to a screen when it is shown.
    /// </summary>
    public class ScreenParameters
    {
    }
}
