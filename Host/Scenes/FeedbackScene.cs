// FeedbackScene: the feedback form, opened over the main screen.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    static class FeedbackScene
    {
        public static void Build()
        {
            // The manager has its own root; the window starts off-screen to the right.
            FeedbackManager manager = Obj("FeedbackManager", null).AddComponent<FeedbackManager>();
            Transform canvas = Canvas().transform;
            GameObject window = Window("Feedback Window", canvas);
            manager._mainWindow = window;
            // The form reads the fields' Text.
            manager._content = Field("Content", window.transform).textComponent;
            // The contact field is wired the same way, through its Text.
            manager._contact = Field("Contact", window.transform).textComponent;
            // Submit and Close are bound by method name on the manager.
            Button("Submit", window.transform, manager, "SubmitClicked");
            Button("Close", window.transform, manager, "CloseClicked");
            // A loading overlay is placed directly under the canvas.
            manager._loading = Loading(canvas);
        }
    }
}
