/*
 * Shows one product: Start makes this the active scene, turns the gyroscope on, renders the model
 * camera into a texture shown in the model view, and fetches product details using the ids stored
 * in Helper. The reply rewrites those ids, sets the favourite icon, shows a button for each
 * non-empty store link, and passes picture products to the picture view. _windowType records which
 * panel position is showing, main, config off to the left or photo off to the right, so that
 * Escape can undo the right one. The photo action captures the screen into the photo view and
 * reads gravity to record how the device was held, and the download action uses that to rotate the
 * image before saving it to the gallery.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GoodsManager : MonoBehaviour
{
    public LoadingManager _loading;

    public GameObject _mainPanel;
    public GameObject _pictureView;
    public GameObject _buttons;

    public Image _favorite;
    public Image _photoView;

    public WindowType _windowType = WindowType.Main;
    /// <summary>
    /// No code in this class sets it to true. While it is false, the favourite, photo and more
    /// buttons return at once.
    /// </summary>
    [HideInInspector]
    public bool _isReady = false;
    public GameObject _taobaoButton;
    public GameObject _jdButton;
    public GameObject _pddButton;

    public UniWebView _webView;

    private float screenWidth;
    private float screenHeight;

    /// <summary>
    /// Device pose at the last capture. Portrait saves the image as it is, TurnLeft and TurnRight
    /// choose the rotation direction on download, and None is the default before any capture.
    /// </summary>
    enum Orientation
    {
        Portrait,
        TurnLeft,
        TurnRight,
        None
    }

    Orientation _orientation;

    void Awake()
    {

    }

    void Start()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        _loading.gameObject.SetActive(false);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("GoodsScene"));
        Debug.Log("GoodsId:" + Helper.g_productId);
        if (!Input.gyro.enabled)
        {
            Input.gyro.enabled = true;
        }
        GameObject modelView = GameObject.Find("Canvas/MainPanel/ConfigView/Model View");
        Vector2 viewSize = modelView.GetComponent<RectTransform>().rect.size;
        
        // Sized to the model view's rect with a 16-bit depth buffer. The same texture becomes the
        // camera target and the RawImage's texture.
        RenderTexture rt = new RenderTexture((int)viewSize.x, (int)viewSize.y, 16);
        rt.Create();
        GameObject.Find("FreeLookCameraRig/Pivot/Model Camera").GetComponent<Camera>().targetTexture = rt;
        modelView.GetComponent<RawImage>().texture = rt;
        LoadData();
    }

    public void CloseClicked()
    {
        // If any of the three scenes that load this one additively is present, only this scene is
        // unloaded, and the first one found, in the order store, history, favourite, is made
        // active again. For the favourites scene, that fires its hook to show it again. If none is
        // present, a screenshot is saved and StoreScene replaces all scenes.
        if (SceneManager.GetSceneByName("StoreScene").IsValid() || SceneManager.GetSceneByName("HistoryScene").IsValid() || SceneManager.GetSceneByName("FavoriteScene").IsValid())
        {
            SceneManager.UnloadSceneAsync("GoodsScene");
            if (SceneManager.GetSceneByName("StoreScene").IsValid())
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName("StoreScene"));
            }
            else if (SceneManager.GetSceneByName("HistoryScene").IsValid())
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName("HistoryScene"));
            }
            else if (SceneManager.GetSceneByName("FavoriteScene").IsValid())
            {
                SceneManager.SetActiveScene(SceneManager.GetSceneByName("FavoriteScene"));
            }
            else
            {

            }
        } else
        {
            Helper.Instance.SaveScreenShot(ScreenShotType.Store);
            SceneManager.LoadScene("StoreScene");
        }
    }

    public void FavoriteClicked()
    {
        if (!_isReady)
        {
            return;
        }
        
        if (!UserCenter.IsLogined) {
            // A user who is not logged in gets the login scene additively, and no request is sent.
            SceneManager.LoadSceneAsync("LoginRegScene", LoadSceneMode.Additive);
            return;
        }
        int isCollect;
        // The current icon decides the request: the sprite named favorite sends 1 to add, anything
        // else sends 2 to remove. On success the icon flips to the other sprite.
        if (_favorite.sprite.name == "favorite")
        {
            isCollect = 1;
        } else
        {
            isCollect = 2;
        }
        _loading.ShowLoading();
        SignWWWForm form = new SignWWWForm();
        form.AddField("userId", UserCenter.UserId);
        form.AddField("is_collect", isCollect.ToString());
        form.AddField("type", "1");
        form.AddField("pid", Helper.g_productId.ToString());
        StartCoroutine(WebRequest.ApiPost("User/setUserCollect.php", form, data =>
        {
            _loading.HideLoading();
            if (data["success"].b)
            {
                if (isCollect == 1)
                {
                    Helper.ShowMessageBox("收藏成功");
                    _favorite.sprite = Resources.Load<Sprite>("Textures/favorited");
                }
                else
                {
                    Helper.ShowMessageBox("取消收藏成功");
                    _favorite.sprite = Resources.Load<Sprite>("Textures/favorite");
                }
            } else
            {
                Helper.ShowMessageBox(data["msg"].str);
            }
        }, error =>
        {
            _loading.HideLoading();
            Helper.ShowMessageBox("网络不给力，请稍后再试。");
        }));
    }

    public void TakephotoClicked()
    {
        if (!_isReady)
        {
            return;
        }
        _windowType = WindowType.Photo;
        // Touch handling is paused while a side panel shows, and ReturnClicked or BackClicked
        // resumes it.
        gameObject.GetComponent<ViewControler>().PauseTouch();
        StartCoroutine(SaveImage());
        Vector3 position = new Vector3(screenWidth * 1.5f, screenHeight / 2, 0);
        // Slides the main panel one width right, off screen. Escape then maps the Photo state to
        // BackClicked.
        iTween.MoveTo(_mainPanel, position, 1.0f);
    }

    public void MoreClicked()
    {
        if (!_isReady)
        {
            return;
        }
        _windowType = WindowType.Config;
        gameObject.GetComponent<ViewControler>().PauseTouch();
        // Makes this scene active again, then slides the main panel half a width off to the left.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("GoodsScene"));
        Vector3 position = new Vector3(-screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainPanel, position, 1.0f);
    }

    public void DownloadClicked()
    {
        // Portrait or None saves the captured texture as it is. Otherwise a rotated copy is made,
        // passed to the gallery save and destroyed straight after the call.
        if (_orientation == Orientation.Portrait || _orientation == Orientation.None)
        {
            NativeGallery.SaveImageToGallery(_photoView.overrideSprite.texture, "试试", "TryTry {0}.jpg", MediaSaveCallback);
        }
        else
        {
            Texture2D newTexture = Helper.rotateTexture(_photoView.overrideSprite.texture, _orientation == Orientation.TurnRight);
            NativeGallery.SaveImageToGallery(newTexture, "试试", "TryTry {0}.jpg", MediaSaveCallback);
            Destroy(newTexture);
        }
    }

    void MediaSaveCallback(string error)
    {
        if (error == null)
        {
            Helper.ShowMessageBox("图片保存成功！");
        }
        else
        {
            Helper.ShowMessageBox("图片保存失败！");
        }
    }

    public void ReturnClicked()
    {
        _windowType = WindowType.Main;
        gameObject.GetComponent<ViewControler>().ResumeTouch();
        Vector3 position = new Vector3(screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainPanel, position, 1.0f);
        
    }

    public void BackClicked()
    {
        _windowType = WindowType.Main;
        gameObject.GetComponent<ViewControler>().ResumeTouch();
        Vector3 position = new Vector3(screenWidth / 2, screenHeight / 2, 0);
        iTween.MoveTo(_mainPanel, position, 1.0f);
    }

    /// <summary>
    /// Hides the buttons, then waits for the end of the frame so ReadPixels copies the finished
    /// frame without them. The texture is created at screen size before the wait.
    /// </summary>
    IEnumerator SaveImage()
    {
        _buttons.SetActive(false);
        int w = Screen.width;
        int h = Screen.height;
        Texture2D image = new Texture2D(w, h);
        yield return new WaitForEndOfFrame();
        image.ReadPixels(new Rect(0, 0, w, h), 0, 0);
        image.Apply();
        Sprite sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
        // The previous capture is no longer shown, so its sprite and texture are freed. Without
        // an override the image answers its own sprite, which stays.
        if (_photoView.overrideSprite != _photoView.sprite)
        {
            Destroy(_photoView.overrideSprite.texture);
            Destroy(_photoView.overrideSprite);
        }
        _photoView.overrideSprite = sprite;
        double tx = Input.gyro.gravity.x;
        double ty = Input.gyro.gravity.y;
        double tz = Input.gyro.gravity.z;
        // A gravity y near zero means the device is on its side. For example, (0.9, 0.1, -0.3)
        // gives TurnRight, (-0.9, 0.1, -0.3) gives TurnLeft, and y = -0.98 when held upright gives
        // Portrait. Lying flat, with x and y near zero, lands in TurnLeft unless x is positive.
        if (!(-0.4f < ty && ty < 0.4f))
        {
            _orientation = Orientation.Portrait;
        } else
        {
            if (tx > 0)
            {
                _orientation = Orientation.TurnRight;
            } else
            {
                _orientation = Orientation.TurnLeft;
            }
        }
        _buttons.SetActive(true);
        yield return null;
    }

    public void LoadData()
    {
        _loading.ShowLoading();
        SignWWWForm form = new SignWWWForm();
        form.AddField("type", Helper.g_productType);
        form.AddField("goodsId", Helper.g_productId);
        form.AddField("userId", UserCenter.UserId);
        StartCoroutine(WebRequest.ApiPost("Product/getProductInfo.php", form, data =>
        {
            _loading.HideLoading();
            if (data["success"].b)
            {
                // The reply overwrites the Helper ids, so later favourite and store actions use
                // the server's values, and the product type is set to 1.
                Helper.g_productId = int.Parse(data["data"]["id"].str);
                Helper.g_productType = 1;
                Helper.g_storeId = int.Parse(data["data"]["store_id"].str);
                _favorite.sprite = data["data"]["favorited"].b ? Resources.Load<Sprite>("Textures/favorited") : Resources.Load<Sprite>("Textures/favorite");
                // Each store button appears only when its link field exists and is non-empty. Its
                // listener reads the link from the reply and opens it with a key naming the store.
                if (data["data"].HasField("taobao_link") && data["data"]["taobao_link"].str.Length != 0)
                {
                    _taobaoButton.SetActive(true);
                    _taobaoButton.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OpenEShop(data["data"]["taobao_link"].str, "taobao");
                    });
                }

                if (data["data"].HasField("jd_link") && data["data"]["jd_link"].str.Length != 0)
                {
                    _jdButton.SetActive(true);
                    _jdButton.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OpenEShop(data["data"]["jd_link"].str, "jd");
                    });
                }

                if (data["data"].HasField("pdd_link") && data["data"]["pdd_link"].str.Length != 0)
                {
                    _pddButton.SetActive(true);
                    _pddButton.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OpenEShop(data["data"]["pdd_link"].str, "pdd");
                    });
                }
                
                // Only the "picture" type is handled here, by showing the picture view and passing
                // it the product data.
                if (data["data"]["type"].str == "picture")
                {
                    _pictureView.SetActive(true);
                    _pictureView.GetComponent<PictureManager>().PrepareData(data["data"]);
                }
                
                
            } else
            {
                Helper.ShowMessageBox("未能获取数据，请返回重试");
            }
        },
        error =>
        {
            _loading.HideLoading();
            Helper.ShowMessageBox("网络不给力，请稍后再试。");
        }));
    }

    /// <summary>
    /// Destroys the previous UniWebView component, then makes a new one from the prefab in
    /// Resources. The overlay stays up until the page finishes, fails or asks to close.
    /// </summary>
    public void OpenEShop(string address, string type) {
        if (_webView != null) {
            Destroy(_webView);
        }
        _loading.ShowLoading();
        GameObject go = (GameObject)Resources.Load("Prefabs/UniWebView");
        _webView = Instantiate(go).GetComponent<UniWebView>();
        // On a load error the view is destroyed and a message asks the user to check that the app
        // is installed and try again.
        _webView.OnPageErrorReceived += (UniWebView webView, int errorCode, string errorMessage) =>
            {
                Destroy(_webView);
                _loading.HideLoading();
                Helper.ShowMessageBox("加载错误，请确认已安装程序并重试");
            };
        _webView.OnShouldClose += (UniWebView webView) =>
        {
            _loading.HideLoading();
            // Returning true lets the view close. The overlay is hidden first.
            return true;
        };
        _webView.OnPageFinished += (UniWebView view, int statusCode, string url) =>
        {
            _loading.HideLoading();
            // After the page loads, the URL scheme matching the store key is added to the view. An
            // unknown key adds none.
            switch (type)
            {
                case "taobao":
                    view.AddUrlScheme("taobao");
                    break;
                case "jd":
                    view.AddUrlScheme("openApp.jdMobile");
                    break;
                case "pdd":
                    view.AddUrlScheme("pinduoduo");
                    break;
                default:
                    break;
            }
        };
        _webView.Load(address);
    }
    

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "GoodsScene" && Time.realtimeSinceStartup - Helper.LastPressKeyboardTime > 1)
        {
            Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;
            // Escape steps back from whichever panel is showing. Main closes the scene, while
            // Config and Photo slide the main panel back and resume touch.
            switch (_windowType) {
                case WindowType.Main:
                    CloseClicked();
                    break;
                case WindowType.Config:
                    ReturnClicked();
                    break;
                case WindowType.Photo:
                    BackClicked();
                    break;
                default:
                    break;
            }
        }
    }

    void OnEnable()
    {
        // The screen stays awake while this component is enabled. OnDisable restores the system
        // setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OnDisable()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
