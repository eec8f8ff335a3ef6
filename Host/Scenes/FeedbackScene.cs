// FeedbackScene: the feedback form, opened over the main screen.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class FeedbackScene
    {
        public static void Build()
        {
            FeedbackManager manager = Obj("FeedbackManager", null).AddComponent<FeedbackManager>();
            Transform canvas = Canvas().transform;
            GameObject window = Ui("Feedback Window", canvas, typeof(Image));
            window.transform.position = new Vector3(Screen.width * 1.5f, Screen.height / 2f, 0);
            manager._mainWindow = window;
            manager._content = Field("Content", window.transform);
            manager._contact = Field("Contact", window.transform);
            Button("Submit", window.transform, manager, "SubmitClicked");
            Button("Close", window.transform, manager, "CloseClicked");
            manager._loading = Loading(canvas);
        }

        // An InputField with its Text; the form reads the Text.
        static Text Field(string name, Transform parent)
        {
            InputField field = Ui(name, parent, typeof(Image)).AddComponent<InputField>();
            field.textComponent = Label("Text", field.transform);
            return field.textComponent;
        }
    }
}
