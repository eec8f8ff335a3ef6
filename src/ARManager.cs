/*
 * Places a prefab in AR once a plane has been seen and the device has then been held still in an
 * upright pose. Start subscribes to the plane and point-cloud managers on the same object.
 * OnPlanesChanged moves step from 0 to 1 on the first added plane. Update then times the pose and
 * spawns the object at the camera, and OnPointCloudsChanged keeps re-parenting that object to a
 * point cloud.
 */
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.UI;

public class ARManager : MonoBehaviour
{
    private bool startCountTime = false;
    /// <summary>
    /// Step 2 is reached after placement; from then on Update does nothing, so the prefab is
    /// spawned at most once.
    /// </summary>
    private int step = 0;  //0:押下按键    1：识别地面
    public Text logInfo;
    public Text posInfo;
    public Camera theCamera;
    private float time;

    //预制模型
    public GameObject m_PlacedPrefab;

    private GameObject spawnedObject;
    private ARPlaneManager planeManager;
    private ARPointCloudManager pointManager;
    /// <summary>
    /// Hold the camera position captured at the moment of placement; the locals of the same names
    /// in Update shadow them.
    /// </summary>
    private float x;
    private float y;
    private float z;

    // Start is called before the first frame update
    void Start()
    {
        planeManager = gameObject.GetComponent<ARPlaneManager>();
        pointManager = gameObject.GetComponent<ARPointCloudManager>();
        planeManager.planesChanged += OnPlanesChanged;
        pointManager.pointCloudsChanged += OnPointCloudsChanged;
    }

    // Update is called once per frame
    void Update()
    {
        double x = Input.gyro.gravity.x;
        double y = Input.gyro.gravity.y;
        double z = Input.gyro.gravity.z;
        if (step == 1)
        {
            // Passes only when gravity lies almost wholly along the device's negative y axis, e.g.
            // (0.01, -0.99, 0.02). Leaving that window on any frame resets the two-second timer,
            // so the pose must be held unbroken for more than 2 s.
            if (x > -0.03 && x < 0.03 && y < -0.98 && z > -0.06 && z < 0.06)
            {
                if (startCountTime == false)
                {
                    time = Time.time;
                    startCountTime = true;
                }
                else
                {
                    if (Time.time - time > 2.0f)
                    {
                        Handheld.Vibrate();
                        posInfo.text = "OK";
                        step = 2;
                        spawnedObject = Instantiate(m_PlacedPrefab, theCamera.transform.position, theCamera.transform.rotation);
                        spawnedObject.transform.Rotate(new Vector3(0, 0, 180));
                        // Only the first trackable is used; with no point clouds yet the object
                        // stays at the scene root until OnPointCloudsChanged finds one.
                        foreach (var trackable in pointManager.trackables)
                        { 
                             spawnedObject.transform.parent = trackable.transform;
                             break;
                        }
                        this.x = theCamera.transform.position.x;
                        this.y = theCamera.transform.position.y;
                        this.z = theCamera.transform.position.z;
                    }

                }
            }
            else
            {
                startCountTime = false;
            }
        }
    }

    public void OnPlanesChanged(ARPlanesChangedEventArgs e)
    {
        logInfo.text = string.Format("Count: {0}", planeManager.trackables.count);
        if (e.added.Count > 0 && step == 0)
        {
            posInfo.text = "step1 OK";
            step = 1;
            Handheld.Vibrate();
        }
    }

    public void OnPointCloudsChanged(ARPointCloudChangedEventArgs e)
    {
        if (spawnedObject == null)
            return;
        foreach (var trackable in pointManager.trackables)
        {
            spawnedObject.transform.parent = trackable.transform;
            break;
        }
    }
}
