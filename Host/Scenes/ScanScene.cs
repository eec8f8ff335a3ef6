// ScanScene: camera preview, photo or gallery scan, and a typed code.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    static class ScanScene
    {
        public static void Build()
        {
            GameObject managerObject = Obj("ScanManager", null, typeof(AudioSource));
            ScanManager manager = managerObject.AddComponent<ScanManager>();
            Transform canvas = Canvas().transform;
            manager._loading = Loading(canvas);
            Ui("Camera View", canvas, typeof(RawImage), typeof(WebCamControler));
            GameObject picture = Ui("Taked Picture", canvas, typeof(RawImage));
            picture.SetActive(false);
            manager._takedPicture = picture;
            Button("Take Photo", canvas, manager, "TakephotoClicked");
            Button("Album", canvas, manager, "LoadFromLocal");
            Button("Input Code", canvas, manager, "InputCodeClicked");

            Transform window = Ui("Input Window", canvas, typeof(Image)).transform;
            window.position = new Vector3(Screen.width * 1.5f, Screen.height / 2f, 0);
            InputField input = Ui("Code", window, typeof(Image)).AddComponent<InputField>();
            input.textComponent = Label("Text", input.transform);
            Button("Confirm", window, manager, "InputCodeConfirm", input);
            Button("Return", window, manager, "ReturnClicked");

            GameObject tip = Ui("Tip Mask", canvas, typeof(Image));
            Guide guide = tip.AddComponent<Guide>();
            guide._idName = "scan_tip";
            Button("Close", tip.transform, guide, "CloseClicked");
            tip.SetActive(false);
            manager._tipMask = tip;
        }
    }
}
