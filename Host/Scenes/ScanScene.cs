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
            // The AudioSource is added to the same object as ScanManager, before the manager
            // itself.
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

            Transform window = Window("Input Window", canvas).transform;
            // The Code field built here is passed as Confirm's argument, so InputCodeConfirm gets
            // the field that holds the typed code.
            Button("Confirm", window, manager, "InputCodeConfirm", Field("Code", window));
            Button("Return", window, manager, "ReturnClicked");

            // Built last on the canvas, after the input window, with the key scan_tip; MainScene
            // uses main_tip.
            manager._tipMask = TipMask(canvas, "scan_tip");
        }
    }
}
