// Stands in for UnityEngine.SceneManagement: LoadScene (done at the end of the frame by the host,
// which runs the scene's registered builder) and the active scene's build index and name.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.s_ActiveScene;

        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestLoad(sceneBuildIndex);
    }
}
