using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the first camera device's feed on this RawImage, rotated and mirrored to stand upright,
/// and keeps the WebCamTexture it shows for the component's lifetime.
/// </summary>
public class WebCamControler : MonoBehaviour
{
    private RawImage _rawImage;
    private WebCamTexture camTexture = null;

    void Awake()
    {
        _rawImage = GetComponent<RawImage>();
    }

    void OnEnable()
    {
        // The texture is created once, unless a deactivation stopped CallCamera before the image
        // showed it. On the first enable, CallCamera starts playback, because camTexture is still
        // null at the next check.
        if (camTexture == null || _rawImage.texture != camTexture)
            PrepareCam();
        
        if (camTexture != null && !camTexture.isPlaying)
            camTexture.Play();
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    void PrepareCam()
    {
        // The Android permission is checked before Unity's own authorization. If it is refused,
        // the user is sent to MainScene and the coroutine never starts.
        var cameraPermission = AndroidRuntimePermissions.RequestPermission("android.permission.CAMERA");
        if (cameraPermission == AndroidRuntimePermissions.Permission.Granted)
        {
            Debug.Log("We have permission to access external storage!");
        }
        else
        {
            Helper.ShowMessageBox("您未授权使用摄像头\n\n请您进入设置打开摄像头权限");
            GameObject.Find("loading").GetComponent<LoadingManager>().LoadSceneSingleWithoutLoading("MainScene");
            return;
        }

        StartCoroutine(CallCamera());
    }

    IEnumerator CallCamera()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            // A scale of -1 mirrors the image on both axes, which combines with the 90° turn
            // below.
            _rawImage.transform.localScale = new Vector3(-1, -1, -1);
            _rawImage.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            _rawImage.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            _rawImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
            // 把摄像头画面纠正到普通视角(Unity对摄像头的画面解析总是有90°的旋转，因此我们要把它转回来)
            _rawImage.transform.localEulerAngles = new Vector3(0, 0, 90);

            if (camTexture != null)
            {
                camTexture.Stop();
                Destroy(camTexture);
            }
            WebCamDevice[] devices = WebCamTexture.devices;
            if (devices.Length > 0)
            {
                // 创建WebCamTexture对象，传入摄像头设备名称（devices[0].name），并指定摄像头画面宽度和高度
                camTexture = new WebCamTexture(devices[0].name, Screen.width, Screen.height, 45);

                // 把摄像头和RawImage组件连接起来，并在RawImage中显示
                camTexture.Play();
                // 必须等待0.5秒才能获取摄像头内容
                yield return new WaitForSeconds(0.5f);

                // Destroys the texture the RawImage held before the camera feed replaces it; a
                // project asset is refused, so it stays for its other users.
                DestroyImmediate(_rawImage.texture);
                _rawImage.texture = camTexture;

                // 把RawImage高度设为Canvas（画布）一样高，将rawimage高度自适应，宽度会与高度成比例缩放
                _rawImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.height);
                // Because the image is turned 90°, its local width spans the screen height. The
                // height keeps the camera's aspect ratio, e.g. 1920 / 1280 * 720 = 1080.
                _rawImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (float)Screen.height / camTexture.width * camTexture.height);
            }
            else
            {
                Helper.ShowMessageBox("未找到设备摄像头");
            }
        }
        else
        {
            Helper.ShowMessageBox("摄像头权限已关闭");
            yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        }
    }

    /// <summary>
    /// Pausing keeps the texture so OnEnable can resume it. Only OnDestroy stops and frees it.
    /// </summary>
    void OnDisable()
    {
        if (camTexture != null && camTexture.isPlaying)
            camTexture.Pause();
    }

    void OnDestroy()
    {
        if (camTexture != null)
        {
            camTexture.Stop();
            Destroy(camTexture);
        }

        camTexture = null;
    }
}
