// Part of the Unity engine stand-in: scene loading through the host's registered scene builders.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The load happens at the end of the frame: every object but DontDestroyOnLoad ones goes.
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
