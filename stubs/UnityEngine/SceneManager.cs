// Stand-in for Unity's engine: the scene loading that the scripts in src/ call.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    public int buildIndex;
}

public static class SceneManager
{
    /// <summary>
    /// Takes effect at the end of the frame.
    /// </summary>
    public static void LoadScene(int sceneBuildIndex) => Player.pendingLoad = sceneBuildIndex;

    public static Scene GetActiveScene() => new Scene { buildIndex = Player.buildIndex };
}
