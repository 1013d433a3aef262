// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are names. Loading one
// records it, destroys the objects not kept with DontDestroyOnLoad and raises sceneLoaded.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
    }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene { name = "", buildIndex = 0 };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => 16;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            Load(new Scene { name = sceneName, buildIndex = -1 }, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex }, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Load(new Scene { name = sceneName, buildIndex = -1 }, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return new AsyncOperation();
        }

        private static void Load(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                Engine.UnloadScene();
                activeScene = scene;
            }
            Debug.Log("Scene loaded: " + scene.name);
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void Reset()
        {
            activeScene = new Scene { name = "", buildIndex = 0 };
        }
    }
}
