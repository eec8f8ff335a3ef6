/*
 * Obtains a seven-character code from a screen crop, a gallery image or typed text, looks it up on
 * the server, and opens a goods or store scene for it. Image bytes go to a worker thread that
 * calls the Baidu OCR client. That thread reports back only through _code, _errorMessage and the
 * two volatile flags. Update on the main thread polls those flags and either calls ConfirmCode or
 * shows the error, so UI work stays on the main thread. Typed input sets the same result flag
 * directly, and ConfirmCode routes the server's answer to LoadGoods or LoadStore.
 */
using Baidu.Aip.Ocr;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScanManager : MonoBehaviour
{
    /// <summary>
    /// Spinner shown while a request or recognition runs; every error path hides it again.
    /// </summary>
    public LoadingManager _loading;
    /// <summary>
    /// Guide overlay, activated in Start only when the app version is newer than the one stored
    /// under the guide's key.
    /// </summary>
    public GameObject _tipMask;
    /// <summary>
    /// Shows the captured crop while recognition runs; hidden again on every result or error.
    /// </summary>
    public GameObject _takedPicture;

    /// <summary>
    /// Assigned in Start by hierarchy path; it is slid on and off screen with iTween instead of
    /// being toggled active.
    /// </summary>
    private GameObject _inputWindow;

    /// <summary>
    /// Lets Escape close the input window first instead of leaving the scene.
    /// </summary>
    private bool _inputWindowAppear = false;

    /// <summary>
    /// Holds only the latest worker, so OnDestroy can abort it; starting a new recognition
    /// overwrites the reference.
    /// </summary>
    private Thread _thread;
    /// <summary>
    /// Set by the worker or by InputCodeConfirm after _code is written, and cleared by Update
    /// before it calls ConfirmCode.
    /// </summary>
    private volatile bool _haveReceiveResult;
    private string _code;
    /// <summary>
    /// Paired with _errorMessage, which is always written before this flag is set.
    /// </summary>
    private volatile bool _haveError;
    private string _errorMessage;

    #region BaiDu

    private const string APP_ID = "YOUR_APP_ID";
    private const string API_KEY = "YOUR_API_KEY";
    private const string SECRET_KEY = "YOUR_SECRET_KEY";
    /// <summary>
    /// Recognition calls on this client block the worker thread for up to the 60-second timeout set
    /// in Awake.
    /// </summary>
    private Ocr client;
    private void Awake()
    {
        //初始化
        client = new Ocr(API_KEY, SECRET_KEY);
        //调整超时时间
        client.Timeout = 60000;  // 修改超时时间
    }

    #endregion

    private void Start()
    {
        // If the object is renamed or moved, Find returns null and the iTween moves have no
        // target.
        _inputWindow = GameObject.Find("/Canvas/Input Window");

        _loading.ShowLoading();
        // Invoke looks the method up by name at runtime, so renaming DelayRun() would leave the
        // spinner showing.
        Invoke("DelayRun", 1f);

        // PlayerPrefs.GetFloat returns 0 for a missing key, so the guide shows on first run; with
        // g_version "1.3" and 1.2 stored, it shows again.
        if (float.Parse(Helper.g_version, CultureInfo.InvariantCulture) > PlayerPrefs.GetFloat(_tipMask.GetComponent<Guide>()._idName))
        {
            _tipMask.SetActive(true);
        }
    }

    void DelayRun()
    {
        _loading.HideLoading();
    }

    /// <summary>
    /// Every caller passes exactly seven characters, so this guard only stops shorter codes,
    /// without any message.
    /// </summary>
    private void ConfirmCode(string code)
    {
        // 试试码从6位调整为7位，不要改下面这行判断
        if (code.Length < 7)
            return;
        _loading.ShowLoading();

        SignWWWForm form = new SignWWWForm();
        form.AddField("code", code);
        StartCoroutine(WebRequest.ApiPost("Product/selectCode.php", form,
            (data) =>
            {
                _loading.HideLoading();
                _takedPicture.SetActive(false);
                // On success, type 1 opens goods and type 2 opens a store; any other type just
                // hides the picture without a message.
                if (data["success"].b)
                {
                    if (int.Parse(data["data"]["type"].str) == 1)
                    {
                        LoadGoods(data["data"]["id"].str);
                    }
                    else if (int.Parse(data["data"]["type"].str) == 2)
                    {
                        LoadStore(data["data"]["id"].str);
                    }
                }
                else
                {
                    Helper.ShowMessageBox(data["msg"].str);
                }
            },
            (error) =>
            {
                _takedPicture.SetActive(false);
                _loading.HideLoading();
                Helper.ShowMessageBox("网络不给力，请稍后再试。");
            }));
    }

    /// <summary>
    /// Runs on the worker thread, so it reports only through fields and flags, never through UI
    /// calls.
    /// </summary>
    private void SendPhotoToBaidu(Byte[] image)
    {
        try
        {
            // 如果有可选参数
            var options = new Dictionary<string, object>
            {
                {"language_type", "ENG"},
                {"detect_direction", "false"},
                {"detect_language", "false"},
                {"probability", "false"}
            };

            // 带参数调用通用文字识别
            var result = client.GeneralBasic(image, options);

            Debug.Log(result);
            
            // A response with zero recognised lines is reported the same way as lines that contain
            // no code.
            if ( result.Value<int>("words_result_num") > 0 )
            {
                // 遍历百度返回的json获取试试码
                bool getValidCode = false;
                foreach (var line in result["words_result"])
                {
                    // Characters that OCR confuses with digits are mapped first. For example, "AR
                    // 12S 4Z9O" becomes "AR1254290", and the seven characters after "AR" give
                    // "1254290".
                    string word = line["words"].ToString().ToUpper().Replace(" ", "").Replace("O", "0").Replace("Q", "0").Replace("I", "1").Replace("U", "V").Replace("|", "1").Replace("!", "1").Replace("i", "1").Replace("S", "5").Replace("Z", "2");
                    
                    int index = word.IndexOf("AR");
                    if (index != -1)
                    {
                        // Only the text after the first "AR" is kept; a line with fewer than seven
                        // characters left is skipped, and the loop tries the next one.
                        word = word.Substring(index + 2, word.Length - index - 2);
                        // 试试码从6位调整为7位，不要改下面这行判断
                        if (word.Length >= 7)
                        {
                            getValidCode = true;
                            word = word.Substring(0, 7);
                            Debug.Log("试试码：" + word);
                            _code = word;
                            _haveReceiveResult = true;
                            break;
                        }
                    }
                }
                if (!getValidCode)
                {
                    _errorMessage = "未获取到试试码\n\n请手动输入";
                    _haveError = true;
                }
            }
            else
            {
                _errorMessage = "未获取到试试码\n\n请手动输入";
                _haveError = true;
            }
        }
        catch (Exception)
        {
            _errorMessage = "获取试试码出错\n\n请重试或手动输入";
            _haveError = true;
        }
    }

    public void LoadFromLocal()
    {
        if (NativeGallery.IsMediaPickerBusy())
        {
            Helper.ShowMessageBox("其它App正在使用相册\n\n请稍后再试");
        }
        else
        {
            var permission = NativeGallery.GetImageFromGallery((path) =>
            {
                Debug.Log("Image path: " + path);
                // A null path means no image was chosen, and nothing else happens.
                if (path != null)
                {
                    var imageData = File.ReadAllBytes(path);
                    if (imageData == null)
                    {
                        Helper.ShowMessageBox("加载图像失败");
                        Debug.Log("Couldn't load texture from " + path);
                        return;
                    }
                    _loading.ShowLoading();
                    // The file is read on the main thread; only the byte array goes to the worker.
                    _thread = new Thread(() =>
                    {
                        SendPhotoToBaidu(imageData);
                    });
                    _thread.Start();
                }
            }, "选择一张图片", "image/*");

            // The picker returns its permission result at once; the path callback may run later.
            if (permission != NativeGallery.Permission.Granted)
                Helper.ShowMessageBox("请授权访问相册");

            Debug.Log("Permission result: " + permission);
        }
    }

    public void TakephotoClicked()
    {
        StartCoroutine(TakePhoto(TakePhotoComplete));
    }

    private IEnumerator TakePhoto(Helper.LoadCompleted<Texture2D> complete)
    {
        // Waiting for the end of the frame means ReadPixels reads the fully rendered screen.
        yield return new WaitForEndOfFrame();

        // The crop is 15% of the screen height and 2.56 times as wide, centred horizontally from
        // 65% up the screen. For a 1920-pixel-high screen, h = 288 and the texture is 737×288.
        float h = Screen.height * 0.15f;
        float w = h * 2.56f;
        var image = new Texture2D((int)w, (int)h);
        image.ReadPixels(new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.65f, w, h), 0, 0, true);
        image.Apply();

        complete?.Invoke(image);
    }

    private void TakePhotoComplete(Texture2D image)
    {
        _loading.ShowLoading();
        _takedPicture.SetActive(true);
        _takedPicture.GetComponent<RawImage>().texture = image;

        // Encoding happens here so that only JPEG bytes, not the Texture2D, cross to the worker
        // thread.
        var imageData = image.EncodeToJPG(100);
        _thread = new Thread(()=>
        {
            SendPhotoToBaidu(imageData);
        });
        _thread.Start();
    }

    public void InputCodeClicked()
    {
        _inputWindowAppear = true;
        // Slides to the screen centre over 0.6 s; ReturnClicked moves it to 1.5 screen widths, off
        // the right edge.
        Vector3 pos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        iTween.MoveTo(_inputWindow, pos, 0.6f);
    }

    public void InputCodeConfirm(InputField input)
    {
        string word = input.text;
        // Typed text must hold "AR" plus seven characters, so fewer than nine is rejected. For
        // example, "ar1234567" becomes "AR1234567" and gives the code "1234567".
        word = word.ToUpper().Replace(" ", "").Replace("O", "0").Replace("Q", "0").Replace("I", "1").Replace("U", "V").Replace("|", "1").Replace("!", "1").Replace("S", "5").Replace("Z", "2");
        if (word.Length < 9)
        {
            Helper.ShowMessageBox("请输入9位以上试试码");
            return;
        }
        int index = word.IndexOf("AR");
        if (index != -1)
        {
            word = word.Substring(index + 2, word.Length - index - 2);
            // 试试码从6位调整为7位
            if (word.Length >= 7)
            {
                word = word.Substring(0, 7);
                Debug.Log("试试码：" + word);
                _code = word;
                _haveReceiveResult = true;
            }
            else
            {
                Helper.ShowMessageBox("输入错误\n请输入AR开头的试试码");
            }
        }
        else
        {
            Helper.ShowMessageBox("输入错误\n请输入AR开头的试试码");
        }
    }

    public void ReturnClicked()
    {
        _inputWindowAppear = false;
        Vector3 pos = new Vector3(Screen.width * 1.5f, Screen.height / 2, 0);
        iTween.MoveTo(_inputWindow, pos, 0.6f);
    }

    public void LoadStore(string id)
    {

        // Needs an AudioSource on this GameObject; the scene loads half a second after the sound
        // starts.
        Handheld.Vibrate();
        // 播放提示音
        gameObject.GetComponent<AudioSource>().Play();
        Helper.g_storeId = int.Parse(id);
        Helper.g_storeFromType = ScreenShotType.Main;
        // The store id and origin type are set before the screenshot is saved and the scene
        // changes.
        MonoSingletion<Helper>.Instance.SaveScreenShot(ScreenShotType.Store);
        StartCoroutine(DelayRun("StoreScene"));
        return;
    }

    public void LoadGoods(string id)
    {

        Handheld.Vibrate();
        // 播放提示音
        gameObject.GetComponent<AudioSource>().Play();
        // Sets the shared product globals that the goods scene reads after the delayed load.
        Helper.g_productType = 2;
        Helper.g_productId = int.Parse(id);
        StartCoroutine(DelayRun("GoodsScene"));
        return;
    }

    /// <summary>
    /// Overload used by LoadStore and LoadGoods; the scene name must exist in the build settings.
    /// </summary>
    private IEnumerator DelayRun(string sceneName)
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(sceneName);
        yield break;
    }

    private void Update()
    {
        // Escape is handled only in this scene and at most once per second, using a timestamp
        // shared through Helper.
        if (Input.GetKeyDown(KeyCode.Escape) && SceneManager.GetActiveScene().name == "ScanScene" &&
            Time.realtimeSinceStartup - Helper.LastPressKeyboardTime > 1f)
        {
            Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;

            if (_inputWindowAppear)
                ReturnClicked();
            else
                _loading.LoadSceneSingleWithoutLoading("MainScene");
        }

        if (_haveReceiveResult)
        {
            // Cleared before ConfirmCode so the same code is not submitted again next frame.
            _haveReceiveResult = false;
            ConfirmCode(_code);
        }

        // Checked independently of the result flag, so a result and an error can both be handled
        // in one frame.
        if (_haveError)
        {
            _loading.HideLoading();
            _takedPicture.SetActive(false);
            Helper.ShowMessageBox(_errorMessage);
            _haveError = false;
        }
    }

    #region 多线程释放

    void OnDestroy()
    {
		// Aborts only the most recent worker, so no recognition keeps writing to this destroyed
		// component.
		if (_thread != null)
		{
            _thread.Abort();
		}
    }

    #endregion
}
