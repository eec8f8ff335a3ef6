// The start's scene table: each scene name and the builder that makes its objects.
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Maps each scene name to its Build method; Program calls RegisterAll before loading
    /// "StartScene", so every name must be registered ahead of any LoadScene.
    /// </summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            // A name missing from this list cannot be loaded by the scene command.
            SceneManager.RegisterScene("StartScene", StartScene.Build);
            SceneManager.RegisterScene("MainScene", MainScene.Build);
            SceneManager.RegisterScene("AboutScene", AboutScene.Build);
            SceneManager.RegisterScene("FeedbackScene", FeedbackScene.Build);
            SceneManager.RegisterScene("FavoriteScene", FavoriteScene.Build);
            SceneManager.RegisterScene("StoreScene", StoreScene.Build);
            SceneManager.RegisterScene("GoodsScene", GoodsScene.Build);
            SceneManager.RegisterScene("ScanScene", ScanScene.Build);
            SceneManager.RegisterScene("ARTestScene", ARTestScene.Build);
        }
    }
}
