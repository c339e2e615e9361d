// Stand-in for Unity's UnityEngine.SceneManagement: the active scene and scene loads (the host builds each scene's roots).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = World.sceneName };
        }

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            World.RequestScene(sceneName, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            World.RequestScene(sceneName, operation);
            return operation;
        }
    }
}
