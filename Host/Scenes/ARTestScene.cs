// The AR level-placement test scene: ARManager with the plane and point-cloud managers, its camera, texts and prefab.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.ARFoundation;
using static Host.SceneKit;

namespace Host
{
    static class ARTestScene
    {
        public static void Build()
        {
            Obj("AR Session", null, typeof(ARSession));
            GameObject origin = Obj("AR Session Origin", null, typeof(ARPlaneManager), typeof(ARPointCloudManager));
            Camera camera = Obj("AR Camera", origin.transform, typeof(Camera)).GetComponent<Camera>();

            Transform canvas = Canvas().transform;
            Text log = Ui("Log Info", canvas, new Vector2(0, 0.9f), Vector2.one, typeof(Text)).GetComponent<Text>();
            Text pos = Ui("Pos Info", canvas, new Vector2(0, 0.8f), new Vector2(1, 0.9f), typeof(Text)).GetComponent<Text>();

            // The placed prefab is a template kept under an inactive holder, so its copies come out active.
            GameObject prefabs = Obj("Prefabs", null);
            prefabs.SetActive(false);
            GameObject frame = Obj("Placed Frame", prefabs.transform);
            Obj("Picture", frame.transform).transform.localScale = new Vector3(0.4f, 0.6f, 0.01f);

            ARManager manager = origin.AddComponent<ARManager>();
            manager.logInfo = log;
            manager.posInfo = pos;
            manager.theCamera = camera;
            manager.m_PlacedPrefab = frame;
        }
    }
}
