/*
 * Runs the startup screen: it sends a login request and a version check in parallel, then loads
 * MainScene once both have added to _haveDoneStep. A newer version shows an install window
 * instead. On Android, installing downloads the APK to the Download folder and launches the system
 * installer through a FileProvider URI; OpenAppStore opens the iOS store page instead. When
 * storage permission has to be requested, OnApplicationFocus continues the install after focus
 * returns from the system dialog. Any failure shows _joinWeb, and JoinWeb resets its counter so it
 * can run again.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.Networking;
using System.IO;
using System.Globalization;
using UnityEngine.UI;

public class StartManager : MonoBehaviour
{
    public LoadingManager _loading;
    public GameObject _joinWeb;
    public GameObject _installWindow;

    /// <summary>
    /// Counts finished startup requests; MainScene loads when it reaches 2.
    /// </summary>
    private int _haveDoneStep = 0;

    /// <summary>
    /// Appended to the store URL by OpenAppStore.
    /// </summary>
    private string _iosAppId = "YOUR_IOS_APP_ID";

    /// <summary>
    /// Taken from the version response and used by both install paths.
    /// </summary>
    private string _updateApkUrl;
    /// <summary>
    /// Marks an install that is waiting for the permission dialog to be answered.
    /// </summary>
    private bool _needUpdate;

    private void Start()
    {
        Application.targetFrameRate = 60;
        Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;

        UniWebView.SetAllowAutoPlay(true);

        JoinWeb();
    }

    public void JoinWeb()
    {
        // Reset so a retry counts both requests again from zero.
        _haveDoneStep = 0;
        _loading.ShowLoading();
        _joinWeb.SetActive(false);

        SignWWWForm form = new SignWWWForm();
        form.AddField("mobile", UserCenter.UserMobile);
        form.AddField("password", UserCenter.UserPassword);
        StartCoroutine(WebRequest.ApiPost("User/Login.php", form,
            (data) =>
            {
                // Login counts as a finished step whether or not success is true; only a request
                // error stops startup.
                if (data["success"].b)
                {
                    UserCenter.OnUserLogined(data["data"]);
                }

                _haveDoneStep++;
                if (_haveDoneStep >= 2)
                {
                    _loading.HideLoading();
                    SceneManager.LoadSceneAsync("MainScene");
                }
            },
            (error) =>
            {
                _loading.HideLoading();
                Helper.ShowMessageBox("网络不给力，请点击重试。");
                _joinWeb.SetActive(true);
            }));

        // A fresh form for the version request, which runs alongside the login request.
        form = new SignWWWForm();
        StartCoroutine(WebRequest.ApiPost("Version/getVersion.php", form,
            (data) =>
            {
                Debug.Log(Helper.g_version);
                if (data["success"].b)
                {
                    int platform = int.Parse(data["data"]["platform"].str);
					// Platform 2 skips the version comparison and counts as a finished step
					// straight away.
					if (platform == 2)
					{
                        _haveDoneStep++;
                        if (_haveDoneStep >= 2)
                        {
                            _loading.HideLoading();
                            SceneManager.LoadSceneAsync("MainScene");
                        }
					}
					else
					{
                        // Versions are compared as floats. For example, server "1.3" against local
                        // "1.2" shows the window and does not count a step, so MainScene loads
                        // only through Install or Ignore.
                        if (float.Parse(data["data"]["version"].str, CultureInfo.InvariantCulture) > float.Parse(Helper.g_version, CultureInfo.InvariantCulture))
                        {
                            // 发现新版本
                            _loading.HideLoading();
                            _installWindow.SetActive(true);
                            _installWindow.transform.Find("Title").GetComponent<Text>().text = "发现新版本（Ver." + data["data"]["version"].str + ")\n(当前版本：Ver." + Helper.g_version + ")";
                            _installWindow.transform.Find("Info").GetComponent<Text>().text = data["data"]["scontent"].str;
                            _updateApkUrl = data["data"]["fileurl"].str;
                            // Type "1" disables Ignore. OnApplicationFocus later reads that
                            // disabled state to decide whether to show the window again.
                            if (data["data"]["type"].str == "1")
                            {
                                _installWindow.transform.Find("Info").GetComponent<Text>().text += "\n(此版本不可忽略)";
                                _installWindow.transform.Find("Ignore").GetComponent<Button>().interactable = false;
                            }
                        }
                        else
                        {
                            _haveDoneStep++;
                            if (_haveDoneStep >= 2)
                            {
                                _loading.HideLoading();
                                SceneManager.LoadSceneAsync("MainScene");
                            }
                        }

                    }
                }
                else
                {
                    _loading.HideLoading();
                    Helper.ShowMessageBox("网络不给力，请点击重试。");
                    _joinWeb.SetActive(true);
                }
            },
            (error) =>
            {
                _loading.HideLoading();
                Helper.ShowMessageBox("网络不给力，请点击重试。");
                _joinWeb.SetActive(true);
            }));
    }

    public void InstallClicked()
    {
        _installWindow.SetActive(false);
        // The permission request returns at once; the user's answer is handled in
        // OnApplicationFocus.
        if (!Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            // 申请权限
            _needUpdate = true;
            Permission.RequestUserPermission("android.permission.WRITE_EXTERNAL_STORAGE");
        }
        else
        {
            _loading.ShowLoading();
            StartCoroutine(DownloadApk(_updateApkUrl));
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // Does nothing on losing focus or when no install is waiting.
        if (!focus || !_needUpdate)
            return;
        
        if (!Permission.HasUserAuthorizedPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
        {
            Helper.ShowMessageBox("升级失败，请在设置中打开存储权限");
            // A forced update reopens the window; an optional one carries on to MainScene without
            // updating.
            if (!_installWindow.transform.Find("Ignore").GetComponent<Button>().interactable)
                _installWindow.SetActive(true);
            else
                SceneManager.LoadSceneAsync("MainScene");
        }
        else
        {
            _loading.ShowLoading();
            StartCoroutine(DownloadApk(_updateApkUrl));
        }
    }

    public void IgnoreClicked()
	{
        SceneManager.LoadSceneAsync("MainScene");
    }

    // IOS没有下载功能，这是针对安卓的
    private IEnumerator DownloadApk(string url)
    {
        // Cleared first so a later focus event does not start a second download.
        _needUpdate = false;

        string path = Application.persistentDataPath;
        // 最终还是读写SD卡上的Download下存储文件
        path = path.Substring(0, path.IndexOf("Android")) + "Download";
        Helper.DeleteFile(path, "TryTry.apk");
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        path += "/TryTry.apk";

        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            // The request is polled each frame instead of awaited, so the progress bar can update;
            // yield return 1 waits one frame.
            webRequest.SendWebRequest();
            while (!webRequest.isDone)
            {
                _loading.ShowLoadingWithProgress(webRequest.downloadProgress);
                yield return 1;
            }
            if (webRequest.isDone)
            {
                _loading.ShowLoadingWithProgress(1);
            }
            //已经结束了，但是服务器没有返回数据，或者返回了错误页
            if (webRequest.isNetworkError || webRequest.isHttpError)
            {
                _loading.HideLoading();
                _installWindow.SetActive(true);
                Helper.ShowMessageBox("下载更新文件错误\n请重试");
                Debug.Log(webRequest.error);
            }
            else
            {
                //接收数据
                byte[] bytes = webRequest.downloadHandler.data;

                // FileMode.Create replaces any file of the same name left behind.
                using (BinaryWriter writer = new BinaryWriter(new FileStream(path, FileMode.Create)))
                {
                    writer.Write(bytes);
                }

                Debug.Log("File successfully downloaded and saved to " + path);
                Helper.ShowMessageBox("下载成功，安装中...");

                // 调用方法 开始安装
                if (!InstallApkFile(path))
                {
                    _loading.HideLoading();
                    _installWindow.SetActive(true);
                    Helper.ShowMessageBox("安装失败，请重试");
                }
            }
        }
    }

    private bool InstallApkFile(string apkPath)
    {
        // Stays true unless a Java call throws; any exception shows its message and returns false.
        bool ret = true;
        try
        {
            AndroidJavaClass fileProviderClass = new AndroidJavaClass("android.support.v4.content.FileProvider");
            //安装apk包
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            string ACTION_VIEW = intentClass.GetStatic<string>("ACTION_VIEW");//获取Intent中的常量ACTION_VIEW 
            int FLAG_ACTIVITY_NEW_TASK = intentClass.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");//获取Intent中的常量FLAG_ACTIVITY_NEW_TASK，转换为int类型 
            int FLAG_GRANT_READ_URI_PERMISSION = intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");//获取Intent中的常量FLAG_GRANT_READ_URI_PERMISSION  转换为int类型 

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", ACTION_VIEW);//创建一个Intent的对象，构造方法带ACTION_VIEW的参数 

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//创建UnityPlayer对象 

            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");//获取Unity当前活动的activity 

            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", apkPath); //创建一个文件对象

            // 通过FileProvider创建一个content类型的Uri
            AndroidJavaObject uri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, "com.Caltero.TryTry.fileprovider", fileObject);

            // setFlags replaces all flags, so the read grant must be added after it with addFlags.
            intentObject.Call<AndroidJavaObject>("setFlags", FLAG_ACTIVITY_NEW_TASK);
            intentObject.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);

            intentObject.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
            currentActivity.Call("startActivity", intentObject);
            _loading.HideLoading();
            Helper.ShowMessageBox("升级成功");
        }
        catch (System.Exception e)
        {
            _loading.HideLoading();
            Helper.ShowMessageBox(e.Message);
            Debug.LogWarning(e.Message);
            ret = false;
        }

        return ret;
    }

    public void OpenAppStore()
    {
        // The itms-apps scheme opens the App Store app directly at the page for _iosAppId.
        Application.OpenURL("itms-apps://itunes.apple.com/cn/app/id" + _iosAppId);
    }
}
