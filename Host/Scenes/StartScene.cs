// StartScene: signs in, checks the version, offers the update.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class StartScene
    {
        public static void Build()
        {
            StartManager manager = Obj("StartManager", null).AddComponent<StartManager>();
            Transform canvas = Canvas().transform;
            manager._loading = Loading(canvas);

            // Retry is wired to JoinWeb. The manager gets the button's GameObject rather than its
            // Button component.
            Button retry = Button("Retry", canvas, manager, "JoinWeb");
            Label("Text", retry.transform, "点击重试");
            manager._joinWeb = retry.gameObject;

            // Title and Info get no text here. Ignore and Install are the window's two choices,
            // and the whole window is hidden before it is handed to the manager.
            GameObject window = Ui("Install Window", canvas, typeof(Image));
            Label("Title", window.transform);
            Label("Info", window.transform);
            Label("Text", Button("Ignore", window.transform, manager, "IgnoreClicked").transform, "忽略");
            Label("Text", Button("Install", window.transform, manager, "InstallClicked").transform, "安装");
            window.SetActive(false);
            manager._installWindow = window;
        }
    }
}
