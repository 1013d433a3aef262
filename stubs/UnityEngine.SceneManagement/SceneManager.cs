// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are names. Loading one
// records it, destroys the objects not kept with DontDestroyOnLoad and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene { name = "" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            Load(new Scene { name = sceneName });
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Load(new Scene { name = "Scene" + sceneBuildIndex });
        }

        private static void Load(Scene scene)
        {
            Engine.UnloadScene();
            activeScene = scene;
            Debug.Log("Scene loaded: " + scene.name);
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            activeScene = new Scene { name = "" };
        }
    }
}
