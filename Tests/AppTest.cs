using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using Host;
using StubServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine, data folder and back end, with the scenes the host builds, and
/// drives the app through the host's typed commands.
/// </summary>
public abstract class AppTest : IDisposable
{
    static bool s_registered;

    protected readonly BackEnd Server;
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter _console = Console.Out;

    protected AppTest()
    {
        Player.Reset();
        Player.DataPath = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
        Server = new BackEnd();
        Server.Start();
        WebRequest.ApiUrl = Server.Url;
        Helper.AssetBundleUrl = Server.Url + "AssetBundles/Android/";
        if (!s_registered)
        {
            Scenes.RegisterAll();
            s_registered = true;
        }
        // The app's static state outlives a scene, as it would between two starts of the app.
        UserCenter.IsLogined = false;
        Helper.LastPressKeyboardTime = -1;
        Helper.g_framePictureLock = false;
        typeof(Helper).GetField("m_LoadAssetBundleLock", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Console.SetOut(Log);
    }

    public void Dispose()
    {
        Player.Reset();
        Console.SetOut(_console);
        Server.Dispose();
        try
        {
            Directory.Delete(Player.DataPath, true);
        }
        catch (IOException)
        {
        }
    }

    protected void SignIn()
    {
        PlayerPrefs.SetString("mobile", "13912345678");
        PlayerPrefs.SetString("password", "123456");
    }

    /// <summary>
    /// Starts the app signed in, with no update offered, and waits for the main screen.
    /// </summary>
    protected void StartSignedIn()
    {
        Server.SetVersion("1.20", "0");
        SignIn();
        Open("StartScene");
        Assert.True(Until(() => ActiveScene == "MainScene"));
        Player.Frame();
    }

    /// <summary>
    /// The same user signs in on another phone: this phone's token now answers code -204.
    /// </summary>
    protected void SignInElsewhere()
    {
        using (HttpClient client = new HttpClient())
        {
            Dictionary<string, string> form = new Dictionary<string, string> { ["mobile"] = "13912345678", ["password"] = "123456" };
            client.PostAsync(Server.Url + "User/Login.php", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
        }
    }

    protected void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        Player.Frame();
    }

    /// <summary>
    /// Opens a product as the shop does and waits until its layout is built.
    /// </summary>
    protected void OpenProduct(int id)
    {
        Helper.g_productId = id;
        Helper.g_productType = 1;
        Open("GoodsScene");
        Assert.True(Until(() => Find("Model Root/Frames") != null, 60));
        Player.Frame();
    }

    /// <summary>
    /// Opens the left menu and presses one of its items.
    /// </summary>
    protected void OpenFromMenu(string item)
    {
        Do("click Menu");
        Do("click " + item);
        Player.Frame();
    }

    /// <summary>
    /// A copy of a frame prefab from the "frames" bundle, built from the frame's data (JSON with ' for ").
    /// </summary>
    protected static T BuildFrame<T>(string prefab, string data) where T : BaseFrameManager
    {
        UnityEngine.Object asset = null;
        Helper.Instance.LoadAssetBundle<UnityEngine.Object>("frames", prefab, 1, loaded => asset = loaded);
        Assert.True(Until(() => asset != null));
        T frame = ((GameObject)UnityEngine.Object.Instantiate(asset)).GetComponent<T>();
        bool built = false;
        frame.OnLoadCompleted = f => built = true;
        frame.InitJsonData(new JSONObject(data.Replace('\'', '"')));
        Assert.True(Until(() => built));
        return frame;
    }

    /// <summary>
    /// Runs a typed command; one that reports an error (no object at the path …) fails the test.
    /// </summary>
    protected void Do(string command)
    {
        StringWriter output = new StringWriter();
        Assert.True(Commands.Run(command, output), command);
        Log.Write(output.ToString());
        Assert.False(output.ToString().StartsWith("error: "), command + ": " + output);
    }

    /// <summary>
    /// Runs frames until the condition holds. Times out once that much game time and a quarter of it
    /// in real time have passed, so that work on other threads (network) gets a fair chance when
    /// frames run fast.
    /// </summary>
    protected static bool Until(Func<bool> condition, float seconds = 20)
    {
        float end = Time.time + seconds;
        Stopwatch watch = Stopwatch.StartNew();
        while (true)
        {
            if (condition())
            {
                return true;
            }
            if (Time.time >= end && watch.Elapsed.TotalSeconds >= seconds / 4f)
            {
                return false;
            }
            Player.Frame();
            Thread.Sleep(1);
        }
    }

    protected static void Wait(float seconds)
    {
        int frames = (int)Math.Ceiling(seconds * 60f - 1e-3f);
        for (int i = 0; i < frames; i++)
        {
            Player.Frame();
        }
    }

    protected static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    protected static string TextOf(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The texts of the message boxes showing now.
    /// </summary>
    protected static List<string> Messages()
    {
        List<string> texts = new List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
            {
                texts.AddRange(root.GetComponentsInChildren<MessageBox>().Select(box => box.GetComponentInChildren<Text>().text));
            }
        }
        return texts;
    }

    protected static bool Shows(string message)
    {
        return Messages().Contains(message);
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;
}
