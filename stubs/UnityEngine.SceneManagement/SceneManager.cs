// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are names. Loading one
// records it and destroys the objects not kept with DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene { name = "" };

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
        }

        internal static void Reset()
        {
            activeScene = new Scene { name = "" };
        }
    }
}
