/*
 * Gathers app-wide static helpers and shared state, plus coroutine tasks that need a running
 * MonoBehaviour and are reached through the MonoSingletion instance. Static fields hold product
 * and store selections, cached screenshot sprites, and two version numbers kept in PlayerPrefs.
 * The coroutines count down a shared counter while raising OnCutDown, capture the screen into one
 * of five sprite slots, and download an asset bundle by name and version, load one asset from it
 * and pass that asset to a callback. The static methods validate phone numbers, show a message box
 * prefab, set a layer through a hierarchy, convert and rotate textures, delete files and intersect
 * 3D lines.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Helper : MonoSingletion<Helper>
{
    /// <summary>
    /// Callback that receives the asset loaded from a bundle; the loaders declare it over
    /// UnityEngine.Object, so a handler gets the asset typed that way.
    /// </summary>
    public delegate void LoadCompleted<T>(T asset) where T : UnityEngine.Object;
    /// <summary>
    /// Same as LoadCompleted, but also receives the GameObject that was given to the loader, passed
    /// back untouched.
    /// </summary>
    public delegate void LoadCompletedWithParent<T>(T asset, GameObject parent) where T : UnityEngine.Object;
    public delegate void CutDownDelegate();

    /// <summary>
    /// Raised on each countdown tick, when g_cutDownCount already holds the seconds that remain.
    /// </summary>
    public static event CutDownDelegate OnCutDown;

    /// <summary>
    /// Seconds left in the countdown; set it before calling CutDown, because the coroutine reads
    /// and decrements this shared value directly.
    /// </summary>
    public static int g_cutDownCount = 0;

    public static int g_productId;
    public static int g_productType;
    public static int g_storeId;

    public static Sprite g_mainScreen;
    public static Sprite g_historyScreen;
    public static Sprite g_favoriteScreen;
    public static Sprite g_storeScreen;
    public static Sprite g_goodsScreen;
    public static ScreenShotType g_storeFromType = ScreenShotType.Main;

    public static bool g_framePictureLock = false;

    public static string g_version = "1.32";

    /// <summary>
    /// Where the asset bundles are downloaded from; ends with '/'.
    /// </summary>
    public static string AssetBundleUrl = "https://assets.arshop.example/AssetBundles/Android/";

    /// <summary>
    /// Accepts exactly 11 digits: a leading 1, a second digit from 3 to 9, then nine more digits,
    /// e.g. 13912345678 matches while 12912345678 does not.
    /// </summary>
    private static readonly string PhoneNumber = "^1([3-9])\\d{9}$";
    private static readonly Regex PhoneNumberRegex = new Regex(PhoneNumber);

    private static float m_lastPressKeyboardTime;
    public static float LastPressKeyboardTime
    {
        get { return m_lastPressKeyboardTime; }
        set { m_lastPressKeyboardTime = value; }
    }

    /// <summary>
    /// Kept in PlayerPrefs under app_version, so it survives restarts; reading it before any write
    /// returns 0.
    /// </summary>
    public static float g_appVer
    {
        get { return PlayerPrefs.GetFloat("app_version"); }
        set { PlayerPrefs.SetFloat("app_version", value); }
    }

    /// <summary>
    /// Kept in PlayerPrefs under base_bundle_version; reading it before any write returns 0.
    /// </summary>
    public static int g_baseBundleVer
    {
        get { return PlayerPrefs.GetInt("base_bundle_version"); }
        set { PlayerPrefs.SetInt("base_bundle_version", value); }
    }

    /// <summary>
    /// Each call starts its own coroutine, and every running coroutine decrements the same static
    /// counter.
    /// </summary>
    public void CutDown()
    {
        StartCoroutine(CutDownCount());
    }

    IEnumerator CutDownCount()
    {
        // Example: with g_cutDownCount at 3, OnCutDown fires at 3, 2 and 1, one second apart, then
        // once more at 0 after the loop, so four calls over about three seconds.
        while (g_cutDownCount > 0)
        {
            OnCutDown?.Invoke();
            yield return new WaitForSeconds(1);
            g_cutDownCount--;
        }
        OnCutDown?.Invoke();
    }

    public static void ShowMessageBox(string msg)
    {
        // Loads the prefab from a Resources folder and instantiates a new box on every call.
        GameObject prefab = (GameObject)Resources.Load("Prefabs/Message Box");
        GameObject messageBox = Instantiate(prefab);

        // Parents the box under the first root object in scene order named root (under its child
        // Canvas) or named Canvas; if neither exists, the box stays at scene root.
        foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (go.name == "root") // 个人主页、订单等界面
            {
                messageBox.transform.SetParent(go.transform.Find("Canvas"));
                break;
            }
            else if (go.name == "Canvas") // AR界面
            {
                messageBox.transform.SetParent(go.transform);
                break;
            }
        }

        messageBox.SetActive(true);
        // Zero offsets put the rect's edges exactly on its anchors.
        messageBox.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        messageBox.GetComponent<RectTransform>().offsetMax = Vector2.zero;

        messageBox.GetComponent<MessageBox>().ShowMessageBox(msg);
    }

    public static Color32 OrangeColor
    {
        get { return new Color32(246, 83, 18, 255); }
    }

    public static Color32 BlueColor
    {
        get { return new Color32(60, 181, 217, 255); }
    }

    /// <summary>
    /// Returns true only when the whole untrimmed string matches PhoneNumber, so a value with
    /// surrounding spaces such as " 13912345678" fails.
    /// </summary>
    public static bool UserPhoneNumberIsLegal(string userTelNum)
    {
        bool result = false;
        if (userTelNum.Trim() != null)
        {
            if (PhoneNumberRegex.IsMatch(userTelNum))
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }

    public void SaveScreenShot(ScreenShotType type)
    {
        StartCoroutine(SaveScreen(type));
    }

    IEnumerator SaveScreen(ScreenShotType type) //存储截图  
    {
        int w = Screen.width;
        int h = Screen.height;
        Texture2D image = new Texture2D(w, h);
        yield return new WaitForEndOfFrame(); // 这一帧结束再截图。
        // ReadPixels copies from the current render target, which at end of frame holds the
        // finished frame including UI; the last argument recalculates mipmaps, and Apply uploads
        // the pixels.
        image.ReadPixels(new Rect(0, 0, w, h), 0, 0, true);
        image.Apply();

        // The capture replaces the stored sprite for the given type; the sprite covers the whole
        // texture and has a centered pivot.
        switch (type)
        {
            case ScreenShotType.Main:
                Helper.g_mainScreen = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
                break;
            case ScreenShotType.History:
                Helper.g_historyScreen = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
                break;
            case ScreenShotType.Favorite:
                Helper.g_favoriteScreen = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
                break;
            case ScreenShotType.Store:
                Helper.g_storeScreen = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
                break;
            case ScreenShotType.Goods:
                Helper.g_goodsScreen = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
                break;
        }
        yield return null;
    }

    public static Vector2 GetMainGameViewSize()
    {
        // Reflects into the editor's GameView type, which resolves only inside the Unity Editor,
        // where the UnityEditor assembly is loaded.
        Type gameViewType = Type.GetType("UnityEditor.GameView,UnityEditor");
        MethodInfo getSizeOfMainGameView = gameViewType.GetMethod("GetSizeOfMainGameView", BindingFlags.NonPublic | BindingFlags.Static);
        return (Vector2)getSizeOfMainGameView.Invoke(null, null);
    }

    /// <summary>
    /// Shared by both loading coroutines; the first coroutine's comment explains how it is held and
    /// cleared.
    /// </summary>
    private static bool m_LoadAssetBundleLock = false;
    public void LoadAssetBundle<T>(string bundleName, string assetName, uint version, LoadCompleted<UnityEngine.Object> loadCompleted)
    {
        // Only empty names are rejected; the return is silent and the callback is not invoked.
        if (bundleName == "" || assetName == "")
            return;

        StartCoroutine(LoadAssetBundleAsync(bundleName, assetName, version, loadCompleted));
    }

    /// <summary>
    /// Works like the other overload, but carries parent through to the callback.
    /// </summary>
    public void LoadAssetBundle<T>(string bundleName, string assetName, uint version, GameObject parent, LoadCompletedWithParent<UnityEngine.Object> loadCompleted)
    {
        if (bundleName == "" || assetName == "")
            return;

        StartCoroutine(LoadAssetBundleAsync(bundleName, assetName,
            version, parent, loadCompleted));
    }

    IEnumerator LoadAssetBundleAsync(string bundleName, string assetName, uint version, LoadCompleted<UnityEngine.Object> loadCompleted)
    {
        // Both overloads share this static lock, so only one download and load runs at a time.
        // The finally clears it on every exit path, a throwing callback included, or later loads
        // would wait forever.
        yield return new WaitUntil(() => !m_LoadAssetBundleLock);
        m_LoadAssetBundleLock = true;
        try
        {
            while (!Caching.ready) yield return null;

            Debug.Log("Start: " + bundleName + " | " + assetName);

            string url = AssetBundleUrl + bundleName;

            // With a version number and a CRC of 0, Unity's cache serves a bundle already stored
            // for this URL and version and downloads it otherwise; 0 skips the CRC check.
            using (UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0))
            {
                yield return uwr.SendWebRequest();

                // On either kind of error the callback is not called, so the user sees only the
                // message box.
                if (uwr.isNetworkError || uwr.isHttpError) // 资源下载失败
                {
                    Helper.ShowMessageBox("加载资源失败\n\n请重试或更新App版本");

                    Debug.Log(uwr.error);
                    m_LoadAssetBundleLock = false;
                }
                else // 资源下载成功
                {
                    while (!Caching.ready) yield return null;
                    AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(uwr);

                    while (!Caching.ready) yield return null;
                    AssetBundleRequest request = bundle.LoadAssetAsync(assetName);
                    yield return request;

                    while (!request.isDone || !Caching.ready) yield return null;
                    var loadedAsset = request.asset;
                    // The callback runs before the bundle is unloaded, so the asset is usable
                    // inside it; Unload(false) then frees the bundle but keeps loaded assets, this
                    // one included, alive.
                    loadCompleted?.Invoke(loadedAsset);

                    yield return new WaitForFixedUpdate();
                    bundle.Unload(false);

                    while (!Caching.ready) yield return null;
                    m_LoadAssetBundleLock = false;

                    Debug.Log("End: " + bundleName + " | " + assetName);
                }
            }
        }
        finally
        {
            m_LoadAssetBundleLock = false;
        }
    }

    IEnumerator LoadAssetBundleAsync(string bundleName, string assetName,
        uint version, GameObject parent, LoadCompletedWithParent<UnityEngine.Object> loadCompleted)
    {
        yield return new WaitUntil(() => !m_LoadAssetBundleLock);
        m_LoadAssetBundleLock = true;
        try
        {
            while (!Caching.ready) yield return null;

            Debug.Log("Start: " + bundleName + " | " + assetName);

            string url = AssetBundleUrl + bundleName;

            using (UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0))
            {
                yield return uwr.SendWebRequest();

                if (uwr.isNetworkError || uwr.isHttpError) // 资源下载失败
                {
                    Helper.ShowMessageBox("加载资源失败\n\n请重试或更新App版本");

                    Debug.Log(uwr.error);
                    m_LoadAssetBundleLock = false;
                }
                else // 资源下载成功
                {
                    while (!Caching.ready) yield return null;
                    AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(uwr);

                    while (!Caching.ready) yield return null;
                    AssetBundleRequest request = bundle.LoadAssetAsync(assetName);
                    yield return request;
                    while (!request.isDone || !Caching.ready) yield return null;
                    var loadedAsset = request.asset;
                    // parent is handed back unchanged, so the caller can place the asset under the
                    // object it chose when it started the load.
                    loadCompleted?.Invoke(loadedAsset, parent);

                    yield return new WaitForFixedUpdate();
                    bundle.Unload(false);

                    while (!Caching.ready) yield return null;
                    m_LoadAssetBundleLock = false;

                    Debug.Log("End: " + bundleName + " | " + assetName);
                }
            }
        }
        finally
        {
            m_LoadAssetBundleLock = false;
        }
    }

    public static void ChangeLayer(Transform trans, string targetLayer)
    {
        // NameToLayer returns -1 for a name that is not defined among the project's layers; in
        // that case nothing is changed.
        if (LayerMask.NameToLayer(targetLayer) == -1)
        {
            Debug.Log("Layer中不存在,请手动添加LayerName");
            return;
        }
        trans.gameObject.layer = LayerMask.NameToLayer(targetLayer);
        // Recurses depth-first, so every descendant, active or not, gets the layer; the name is
        // checked again at each level.
        foreach (Transform child in trans)
        {
            ChangeLayer(child, targetLayer);
        }
    }

    public static Texture2D TextureToTexture2D(Texture texture)
    {
        // Accepts any Texture, such as a RenderTexture, by blitting it into a temporary render
        // target and reading that target back into CPU memory.
        Texture2D texture2D = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false);
        RenderTexture previousRenderTexture = RenderTexture.active;
        RenderTexture renderTexture = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, renderTexture);

        // ReadPixels reads from the active render texture, so the temporary one is made active
        // first, and the previous one is restored before the temporary target is released.
        RenderTexture.active = renderTexture;
        texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        texture2D.Apply();
        RenderTexture.active = previousRenderTexture;
        RenderTexture.ReleaseTemporary(renderTexture);
        return texture2D;
    }

    public static Texture2D rotateTexture(Texture2D originalTexture, bool clockwise)
    {
        // GetPixels32 lists pixels row by row starting at the bottom row, index j * w + i for
        // column i and row j.
        Color32[] original = originalTexture.GetPixels32();
        Color32[] rotated = new Color32[original.Length];
        int w = originalTexture.width;
        int h = originalTexture.height;
        int iRotated, iOriginal;
        for (int j = 0; j < h; ++j)
        {
            for (int i = 0; i < w; ++i)
            {
                // The result is h wide and w high, and source (i, j) lands at column h - 1 - j,
                // row i. Example with w 2 and h 3: source (0, 0) goes to index 2, which is column
                // 2 of row 0.
                iRotated = (i + 1) * h - j - 1;
                // With clockwise set, the source is read back to front, a 180 degree turn, before
                // the same mapping runs, so the two modes turn in opposite directions.
                iOriginal = clockwise ? original.Length - 1 - (j * w + i) : j * w + i;
                rotated[iRotated] = original[iOriginal];
            }
        }
        Texture2D rotatedTexture = new Texture2D(h, w);
        rotatedTexture.SetPixels32(rotated);
        rotatedTexture.Apply();
        return rotatedTexture;
    }

    /// <summary>
    /// Returns true only when the file existed and was deleted; a missing folder or file, or any
    /// exception, gives false.
    /// </summary>
    public static bool DeleteFile(string path, string filesName)
    {
        bool result = false;
        try
        {
            if (Directory.Exists(path))
            {
                if (File.Exists(path + "/" + filesName))
                {
                    File.Delete(path + "/" + filesName);
                    result = true;
                }
            }
        }
        catch 
        { }
        return result;
    }

    public static Vector2 GetV2fromV3(Vector3 v3)
    {
        return new Vector2(v3.x, v3.y);
    }

    /// <summary>
    /// Treats p1 + s * v1 and p2 + t * v2 as infinite lines, not segments, so the meeting point may
    /// lie behind p1 or beyond the end of v1.
    /// </summary>
    public static bool LineLineIntersection(out Vector3 intersection, Vector3 p1, Vector3 v1, Vector3 p2, Vector3 v2)
    {
        intersection = Vector3.zero;

        // Parallel directions, the same way or opposite and of any length, never meet.
        if (Vector3.Cross(v1, v2).sqrMagnitude == 0f)
        {
            return false;
        }

        var v21 = p2 - p1;

        var v1xv2 = Vector3.Cross(v1, v2);
        var v21Xv2 = Vector3.Cross(v21, v2);

        // Non-parallel lines meet only if they lie in one plane, that is, only if p2 - p1 is
        // perpendicular to v1 x v2; this is checked within 0.00001.
        var dot = Vector3.Dot(v21, v1xv2);
        if (dot < 0.00001f && dot > -0.00001f)
        {
            // Solves for s along the first line. Example: p1 (0,0,0), v1 (1,0,0), p2 (1,1,0) and
            // v2 (0,1,0) give v1 x v2 = (0,0,1), v21 x v2 = (0,0,1), s = 1 and an intersection at
            // (1,0,0).
            var s = Vector3.Dot(v21Xv2, v1xv2) / v1xv2.sqrMagnitude;
            intersection = p1 + (v1 * s);

            return true;
        }
        return false;
    }
}
