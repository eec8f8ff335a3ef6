/*
 * Switches between an AR view and a hand-controlled model view, and runs the guide, hint and reset
 * flow around them. Start either shows the tip mask or counts one Begin call, and Begin starts the
 * session only on its second call. While touch is unlocked, Update places the model on the first
 * touched AR plane and then drags it along "Wall" layer hits; in normal mode it turns the
 * free-look rig by gravity. Touch stays locked during guides and for one second after placement or
 * a reset. Each hint countdown carries a counter value, so starting a newer countdown cancels the
 * older one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine.XR.ARFoundation;
using UnityEngine.XR.ARSubsystems;
using UnityStandardAssets.Cameras;

public class ViewControler : MonoBehaviour
{
    /// <summary>
    /// Set once the model sits on a plane. It blocks further placement and turns later touches into
    /// drags.
    /// </summary>
    [HideInInspector] public bool _arHavePlacedModel = false;

    /// <summary>
    /// Holds the last orientation UpdateDirection applied. Because it starts at None, the first
    /// call always applies an orientation.
    /// </summary>
    private Orientation _orientation = Orientation.None;

    public enum Orientation
    {
        Portrait,
        TurnLeft,
        TurnRight,

        None
    }

    public ARSession m_Session;
    public GameObject _sessionOrigin;
    public GameObject _normalRoot;
    public GameObject _arRoot;
    public ARRaycastManager m_RaycastManager;
    public GameObject _arPlacePoint;
    public GameObject _normalPlacePoint;
    public ARPlaneManager m_ARPlaneManager;
    public Camera _arCamera;
    public GameObject _arNormalButton;
    public GameObject _arResetButton;
    public GameObject _pictureGuideAR;
    public GameObject _pictureGuideNormal;
    public GameObject _tipMask;

    /// <summary>
    /// Starts locked, so Update does nothing until ResumeTouch runs.
    /// </summary>
    private bool _touchLocking = true;
    private bool _begin = false;
    /// <summary>
    /// Counts calls to Begin; the session starts only on the second call.
    /// </summary>
    private int _beginCount = 0;
    private bool _fromButton = false;

    private bool _haveFindPlane = false;

    /// <summary>
    /// A shared hit list that is reused for every AR raycast instead of allocating a new one each
    /// frame.
    /// </summary>
    private static List<ARRaycastHit> s_Hits = new List<ARRaycastHit>();

    public GameObject _moveDeviceAnimation;
    public GameObject _tapToPlaceAnimation;

    /// <summary>
    /// Raised each time a countdown starts. A running StartCount5Sec stops once it sees a higher
    /// value than its own.
    /// </summary>
    private int _cuttingDownCount = 0;

    private GoodsManager _goodsManager;

    private Light _light;

    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        _goodsManager = this.gameObject.GetComponent<GoodsManager>();
        _light = GameObject.Find("Directional Light").GetComponent<Light>();
        
        _pictureGuideAR?.SetActive(false);
        _pictureGuideNormal?.SetActive(false);
        _tipMask?.SetActive(false);
        ShowTipMask();
    }

    /// <summary>
    /// Acts only while no model is placed. It vibrates, shows a prompt, marks a plane as found so
    /// the hint countdown ends, and swaps the move-device animation for the tap-to-place one.
    /// </summary>
    public void OnPlanesChanged(ARPlanesChangedEventArgs e)
    {
        if (e.added.Count > 0 && !_arHavePlacedModel)
        {
            Handheld.Vibrate();
            Helper.ShowMessageBox("已检测到平面\n\n请点击平面放置艺术品");
            _haveFindPlane = true;

            if (_moveDeviceAnimation.activeInHierarchy)
                _moveDeviceAnimation.GetComponent<AnimationFade>().DisableAnimation();
            if (!_tapToPlaceAnimation.activeInHierarchy)
                _tapToPlaceAnimation.SetActive(true);
        }
    }

    /// <summary>
    /// These store the model position and the wall hit point at the start of a one-finger drag.
    /// Later moves offset the model by how far the hit point has travelled since then.
    /// </summary>
    private Vector3 _modelBeginPosition;
    private Vector3 _fingerBeginPosition;
    // Update is called once per frame
    void Update()
    {
        if (!_begin)
            return;

        if (_touchLocking)
            return;

        if (_normalRoot.activeInHierarchy)
        {
            double tx, ty, tz;
            tx = Input.gyro.gravity.x;
            ty = Input.gyro.gravity.y;
            tz = Input.gyro.gravity.z;

            // A gravity z reading below -0.5 leaves the orientation unchanged.
            if (tz < -0.5)
                return;

            UpdateDirection(tx, ty, tz);
        }
        else
        {
            // AR touches are handled only while the goods manager reports the main window.
            if (_goodsManager._windowType != WindowType.Main)
                return;


            if (!TryGetTouchPosition(out Vector2 touchPosition))
                return;

            // The first touch that hits a plane places the model at the first hit's pose.
            if (!_arHavePlacedModel && m_RaycastManager.Raycast(touchPosition, s_Hits, TrackableType.PlaneWithinPolygon))
            {
                // 获取射线信息
                var hitPose = s_Hits[0].pose;

                //物品放置位置
                _arPlacePoint.transform.parent.position = hitPose.position;

                //物品放置角度
                _arPlacePoint.transform.parent.rotation = new Quaternion(0, 0, 0, 0);
                // Yaw comes from the hit pose. For example, with euler y of 180 and z of 90 the
                // yaw is 180 - 270 = -90; with any other z it is 180 - 90 = 90. The next line then
                // forces x to -90 and keeps y and z.
                _arPlacePoint.transform.parent.Rotate(0, (hitPose.rotation.eulerAngles.z == 90 ?  hitPose.rotation.eulerAngles.y - 270 : hitPose.rotation.eulerAngles.y - 90), 0);
                _arPlacePoint.transform.parent.localEulerAngles = new Vector3(-90, _arPlacePoint.transform.parent.localEulerAngles.y, _arPlacePoint.transform.parent.localEulerAngles.z);
                _arPlacePoint.transform.localPosition = Vector3.zero;

                // The light copies the placement rotation and then turns by (50, -30, 0), so the
                // lighting follows how the model was placed.
                _light.transform.rotation = _arPlacePoint.transform.parent.rotation;
                _light.transform.Rotate(50, -30, 0);

                //显示对象
                if (_arPlacePoint.transform.childCount > 0)
                {
                    foreach (Transform child in _arPlacePoint.transform)
                    {
                        child.gameObject.SetActive(true);
                    }
                }

                // Clearing both prefabs and hiding the existing trackables stops plane and point
                // visuals after placement. Redo restores them.
                m_ARPlaneManager.planePrefab = null;
                m_ARPlaneManager.gameObject.GetComponent<ARPointCloudManager>().pointCloudPrefab = null;
                SetAllPlanesActive(false);

                if (_tapToPlaceAnimation.activeInHierarchy)
                    _tapToPlaceAnimation.GetComponent<AnimationFade>().DisableAnimation();
                if (_moveDeviceAnimation.activeInHierarchy)
                    _moveDeviceAnimation.GetComponent<AnimationFade>().DisableAnimation();

                _arHavePlacedModel = true;

                // Touch pauses for one second, so the touch that placed the model is not read as a
                // drag in the frames that follow.
                PauseTouch();
                Invoke("DelayRun", 1.0f);
            }
            else
            {
                if (_arHavePlacedModel)
                {
                    Ray ray = _arCamera.ScreenPointToRay(touchPosition);
                    RaycastHit hitPlane;
                    if (Physics.Raycast(ray, out hitPlane, Mathf.Infinity, LayerMask.GetMask("Wall")))
                    {
                        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            _modelBeginPosition = _arPlacePoint.transform.position;
                            _fingerBeginPosition = hitPlane.point;
                        }
                        else if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
                        {
                            // Example: if the model began at (0,0,1), the finger's hit began at
                            // (0.2,0,1) and is now at (0.5,0,1), the model moves to (0.3,0,1).
                            _arPlacePoint.transform.position = _modelBeginPosition + hitPlane.point - _fingerBeginPosition;
                        }
                    }
                }
            }
        }
    }

    void DelayRun()
    {
        ResumeTouch();
    }

    /// <summary>
    /// The button's sprite name decides the current mode. "AR" means switching to hand control, and
    /// any other name means switching back. The child named Model moves between the two place
    /// points and keeps its local transform, because SetParent is called with false.
    /// </summary>
    public void ChangeArNormal(GameObject sender)
    {
        if (sender.GetComponent<Image>().sprite.name == "AR")
        {
            Helper.ShowMessageBox("切换至手控模式");
            sender.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/model");

            _arPlacePoint.transform.Find("Model").SetParent(_normalPlacePoint.transform, false);

            _arRoot.SetActive(false);
            _normalRoot.SetActive(true);
            _arResetButton.SetActive(false);

            _normalPlacePoint.transform.Find("Model").gameObject.SetActive(true);

            Camera cameraModel = GameObject.Find("Normal/FreeLookRoot/FreeLookCameraRig/Pivot/Normal Model Camera").GetComponent<Camera>();
            // A distance of -3 lies inside ZoomGesture's range of -8 to -1, so pinch zoom
            // continues from there.
            cameraModel.transform.localPosition = new Vector3(0 ,0, -3);
        }
        else
        {
            Helper.ShowMessageBox("切换至 AR 模式");
            sender.GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ar");

            _normalPlacePoint.transform.Find("Model").SetParent(_arPlacePoint.transform, false);

            _arRoot.SetActive(true);
            _normalRoot.SetActive(false);
            _arResetButton.SetActive(true);

            foreach (Transform child in _arPlacePoint.transform)
            {
                // On return to AR, the model shows only if it was already placed; otherwise it
                // stays hidden until a plane is tapped.
                child.gameObject.SetActive(_arHavePlacedModel);
            }
        }
    }

    /// <summary>
    /// Ignored until the goods manager is ready. It resets the AR session, hides the model,
    /// restores the plane and point visuals and starts a fresh hint countdown. Touch resumes after
    /// one second.
    /// </summary>
    public void Redo()
    {

        if (!_goodsManager._isReady)
            return;

        PauseTouch();
        m_Session.Reset();

        _arHavePlacedModel = false;
        
        Helper.ShowMessageBox("已重置AR识别");
        _haveFindPlane = false;
        // The pre-increment makes any earlier countdown stop at its next check.
        StartCoroutine(StartCount5Sec(++_cuttingDownCount));

        foreach (Transform child in _arPlacePoint.transform)
        {
            child.gameObject.SetActive(false);
        }

        m_ARPlaneManager.planePrefab = (GameObject)Resources.Load("Prefabs/AR Feathered Plane");
        m_ARPlaneManager.gameObject.GetComponent<ARPointCloudManager>().pointCloudPrefab = (GameObject)Resources.Load("Prefabs/AR Point Cloud Debug Visualizer");
        SetAllPlanesActive(true);

        if (!_moveDeviceAnimation.activeInHierarchy)
            _moveDeviceAnimation.SetActive(true);
        if (_tapToPlaceAnimation.activeInHierarchy)
            _tapToPlaceAnimation.GetComponent<AnimationFade>().DisableAnimation();

        Invoke("DelayRun", 1f);
    }

    /// <summary>
    /// Uses only the first touch and reports false when no finger is down.
    /// </summary>
    bool TryGetTouchPosition(out Vector2 touchPosition)
    {
        if (Input.touchCount > 0)
        {
            touchPosition = Input.GetTouch(0).position;
            return true;
        }

        touchPosition = default;
        return false;
    }


    /// <summary>
    /// Covers both the plane trackables and the point-cloud trackables from the manager on the same
    /// object.
    /// </summary>
    private void SetAllPlanesActive(bool value)
    {
        foreach (var plane in m_ARPlaneManager.trackables)
            plane.gameObject.SetActive(value);

        foreach (var point in m_ARPlaneManager.gameObject.GetComponent<ARPointCloudManager>().trackables)
            point.gameObject.SetActive(value);
    }


    /// <summary>
    /// A gravity y outside (-0.4, 0.4) selects portrait: tilt limits go to zero, the Y axis unlocks
    /// and the rig rotates back to zero. Otherwise the sign of x picks right (z -90) or left (z
    /// +90), with the Y axis locked. Each branch returns early when it is already in that
    /// orientation, so a tween starts only on a change. Example: gravity (0.9, 0.1, -0.2) has y
    /// inside the band and x &gt; 0, which gives TurnRight.
    /// </summary>
    private void UpdateDirection(double tx, double ty, double tz)
    {
        Transform freeLookRoot = _normalRoot.transform.Find("FreeLookRoot");

        if (!(ty > -0.4f && ty < 0.4f))
        {
            if (_orientation == Orientation.Portrait)
                return;

            freeLookRoot.GetComponentInChildren<FreeLookCam>().m_TiltMax = 0;
            freeLookRoot.GetComponentInChildren<FreeLookCam>().m_TiltMin = 0;
            freeLookRoot.GetComponentInChildren<FreeLookCam>().m_LockYAxis = false;

            _orientation = Orientation.Portrait;
            iTween.RotateTo(freeLookRoot.gameObject, Vector3.zero, 1f);
        }
        else
        {
            if (tx > 0)
            {
                if (_orientation == Orientation.TurnRight)
                    return;

                freeLookRoot.GetComponentInChildren<FreeLookCam>().m_TiltMax = 360 * 1000;
                freeLookRoot.GetComponentInChildren<FreeLookCam>().m_TiltMin = 360 * 1000;
                freeLookRoot.GetComponentInChildren<FreeLookCam>().m_LockYAxis = true;

                _orientation = Orientation.TurnRight;
                iTween.RotateTo(freeLookRoot.gameObject, new Vector3(0, 0, -90), 1f);
            }
            else
            {
                if (_orientation == Orientation.TurnLeft)
                    return;

                freeLookRoot.GetComponentInChildren<FreeLookCam>().m_TiltMax = 360 * 1000;
                freeLookRoot.GetComponentInChildren<FreeLookCam>().m_TiltMin = 360 * 1000;
                freeLookRoot.GetComponentInChildren<FreeLookCam>().m_LockYAxis = true;

                _orientation = Orientation.TurnLeft;
                iTween.RotateTo(freeLookRoot.gameObject, new Vector3(0, 0, 90), 1f);
            }
        }
    }

    /// <summary>
    /// Unlike Update, this path skips the z filter and the begin and touch checks.
    /// </summary>
    public void RefreshDirection()
    {
        double tx, ty, tz;
        tx = Input.gyro.gravity.x;
        ty = Input.gyro.gravity.y;
        tz = Input.gyro.gravity.z;

        UpdateDirection(tx, ty, tz);
    }

    /// <summary>
    /// Parsing with the invariant culture reads the version the same way in every locale.
    /// PlayerPrefs.GetFloat returns 0 for a missing key, so the mask shows when no value is stored
    /// under the guide's id. Otherwise the mask hides and one Begin call is counted.
    /// </summary>
    public void ShowTipMask()
    {
        if (float.Parse(Helper.g_version, CultureInfo.InvariantCulture) > PlayerPrefs.GetFloat(_tipMask.GetComponent<Guide>()._idName))
        {
            _tipMask.SetActive(true);
        }
        else
        {
            _tipMask.SetActive(false);
            Begin();
        }
    }

    /// <summary>
    /// Locks touch, plays the guide movie full screen and then opens the matching picture guide at
    /// page 0. A width-to-height ratio above the constant uses AspectFit; otherwise the movie uses
    /// AspectFill. The fromButton value is stored so HideGuide knows whether to call Begin.
    /// </summary>
    public void ShowGuide(bool fromButton = false)
    {
        if (!_goodsManager._isReady & fromButton)
            return;

        _fromButton = fromButton;

        PauseTouch();
        if (_arRoot.activeInHierarchy)
        {
            if ((float)Screen.width / Screen.height > 0.5740741f)
                 Handheld.PlayFullScreenMovie("Guide.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            else
                Handheld.PlayFullScreenMovie("Guide.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
            _pictureGuideAR?.SetActive(true);
            _pictureGuideAR.GetComponent<ScrollPageTool>().SetPageIndex(0);
        }
        else
        {
            if ((float)Screen.width / Screen.height > 0.5740741f)
                 Handheld.PlayFullScreenMovie("Guide.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            else
                Handheld.PlayFullScreenMovie("Guide.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
            _pictureGuideNormal?.SetActive(true);
            _pictureGuideNormal.GetComponent<ScrollPageTool>().SetPageIndex(0);
        }
    }

    /// <summary>
    /// Unlocks touch in every case. Begin is counted only for a guide that was not opened from the
    /// button.
    /// </summary>
    public void HideGuide()
    {
        _pictureGuideAR?.SetActive(false);
        _pictureGuideNormal?.SetActive(false);

        ResumeTouch();

        if (_fromButton)
            return;

        Begin();
    }

    /// <summary>
    /// Does nothing once started, and the first call only counts. For example, ShowTipMask's else
    /// branch counts one, and a later HideGuide after a guide not opened from the button starts the
    /// session. AR mode then resets the session, subscribes to plane changes and starts the hint
    /// countdown.
    /// </summary>
    public void Begin()
    {
        if (_begin)
            return;

        _beginCount++;
        if (_beginCount < 2)
            return;

        _arHavePlacedModel = false;

        _begin = true;

        ResumeTouch();

        if (_arRoot.activeInHierarchy)
        {
            if (!_moveDeviceAnimation.activeInHierarchy)
                _moveDeviceAnimation.SetActive(true);
            if (_tapToPlaceAnimation.activeInHierarchy)
                _tapToPlaceAnimation.GetComponent<AnimationFade>().DisableAnimation();

            m_Session.enabled = true;
            m_Session.Reset();
            _sessionOrigin.SetActive(true);
            _haveFindPlane = false;
            // This subscription happens at most once, because later calls return early on _begin.
            m_ARPlaneManager.planesChanged += OnPlanesChanged;

            Helper.ShowMessageBox("AR 准备就绪");
            StartCoroutine(StartCount5Sec(++_cuttingDownCount));
        }
        else
        {
            Helper.ShowMessageBox("进入手控模式");
        }
    }

    /// <summary>
    /// Shows up to three hints at 5, 10 and 15 seconds. Each hint shows only if no plane has been
    /// found yet and no newer countdown has started, and the routine ends as soon as a plane is
    /// found.
    /// </summary>
    IEnumerator StartCount5Sec(int cutdown)
    {
        if (cutdown < _cuttingDownCount)
            yield break;

        yield return new WaitForSeconds(5f);

        if (cutdown < _cuttingDownCount)
            yield break;
        if (!_haveFindPlane)
            Helper.ShowMessageBox("请靠近平面");
        else
            yield break;

        yield return new WaitForSeconds(5f);

        if (cutdown < _cuttingDownCount)
            yield break;
        if (!_haveFindPlane)
            Helper.ShowMessageBox("请再靠近些");
        else
            yield break;

        yield return new WaitForSeconds(5f);

        if (cutdown < _cuttingDownCount)
            yield break;
        if (!_haveFindPlane)
            Helper.ShowMessageBox("无法找到平面\n\n请再靠近些并避免检测无特征点的白墙");
        else
            yield break;
    }

    /// <summary>
    /// Update returns early while this flag is set.
    /// </summary>
    public void PauseTouch()
    {
        _touchLocking = true;
    }

    public void ResumeTouch()
    {
        _touchLocking = false;
    }
}
