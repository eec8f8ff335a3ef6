// AboutScene: the version box, opened over the main screen.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    static class AboutScene
    {
        public static void Build()
        {
            // The manager sits on its own root object, outside the canvas.
            AboutManager manager = Obj("AboutManager", null).AddComponent<AboutManager>();
            Transform canvas = Canvas().transform;
            // The window starts off-screen to the right, so nothing shows until the manager moves
            // it.
            GameObject window = Window("About Window", canvas);
            manager._mainWindow = window;
            manager._versionText = Label("Version", window.transform);
            // CloseClicked is bound by name, so the method name must match exactly.
            Button("Close", window.transform, manager, "CloseClicked");
        }
    }
}
