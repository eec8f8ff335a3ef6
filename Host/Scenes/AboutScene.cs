// AboutScene: the version box, opened over the main screen.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class AboutScene
    {
        public static void Build()
        {
            AboutManager manager = Obj("AboutManager", null).AddComponent<AboutManager>();
            Transform canvas = Canvas().transform;
            GameObject window = Ui("About Window", canvas, typeof(Image));
            window.transform.position = new Vector3(Screen.width * 1.5f, Screen.height / 2f, 0);
            manager._mainWindow = window;
            manager._versionText = Label("Version", window.transform);
            Button("Close", window.transform, manager, "CloseClicked");
        }
    }
}
