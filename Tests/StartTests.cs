/*
 * Covers the start screen: signing in with saved details, the retry offered after failed calls,
 * the update window for newer versions, and downloading an update package and handing it to the
 * installer. Server.SetVersion sets the version the local server reports. Its second argument
 * makes the update mandatory when it is 1, and in that case Ignore is disabled. Pointing
 * WebRequest.ApiUrl at a dead address makes calls fail.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.UI;
using Xunit;

public class StartTests : AppTest
{
    [Fact]
    public void SignsInAndOpensTheMainScreen()
    {
        StartSignedIn();

        Assert.True(UserCenter.IsLogined);
        Assert.Equal("1", UserCenter.UserId);
    }

    [Fact]
    public void FailedCallShowsRetryWhichStartsAgain()
    {
        Server.SetVersion("1.20", "0");
        WebRequest.ApiUrl = "http://127.0.0.1:1/";
        Open("StartScene");

        // Two calls fail, and each one shows the retry message.
        Assert.True(Until(() => Messages().Count == 2));
        Assert.All(Messages(), text => Assert.Equal("网络不给力，请点击重试。", text));
        Assert.NotNull(Find("Retry"));

        // With the address restored, Retry removes its button and starts over, reaching the main
        // screen without signing in.
        WebRequest.ApiUrl = Server.Url;
        Do("click Retry");
        Assert.Null(Find("Retry"));
        Assert.True(Until(() => ActiveScene == "MainScene"));
        Assert.False(UserCenter.IsLogined);
    }

    [Fact]
    public void VersionCallAnsweringFailureShowsRetry()
    {
        // A null version makes the version call answer without one, which is treated like a
        // network failure.
        Server.SetVersion(null, "0");
        Open("StartScene");
        Assert.True(Until(() => Shows("网络不给力，请点击重试。")));
        Assert.NotNull(Find("Retry"));
        Assert.Null(Find("loading"));
    }

    [Fact]
    public void NewerVersionOpensTheInstallWindowWhoseIgnoreOpensTheMainScreen()
    {
        SignIn();
        Open("StartScene");

        Assert.True(Until(() => Find("Install Window") != null));
        // The title shows the server's 1.40 next to the installed version.
        Assert.Equal("发现新版本（Ver.1.40)\n(当前版本：Ver." + Helper.g_version + ")", TextOf("Install Window/Title"));
        Assert.Equal("1. 新增八角画框\n2. 修复已知问题", TextOf("Install Window/Info"));
        Wait(1);
        // The start screen waits for a choice rather than moving on by itself.
        Assert.Equal("StartScene", ActiveScene);
        Do("click Ignore");
        Assert.True(Until(() => ActiveScene == "MainScene"));
    }

    [Fact]
    public void InstallDownloadsThePackageAndHandsItToTheInstaller()
    {
        Open("StartScene");
        Assert.True(Until(() => Find("Install Window") != null));
        Do("click Install");

        Assert.True(Until(() => Shows("升级成功")));
        string apk = Path.Combine(Player.DataPath, "Download", "TryTry.apk");
        // The downloaded file matches the server's package byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "ServerData", "files", "update", "app.apk")), File.ReadAllBytes(apk));
        // The package path is handed to Android as a java.io.File, and then an activity is
        // started.
        Assert.Contains(AndroidJavaObject.Calls, call => call.Contains("java.io.File(" + apk + ")"));
        Assert.Contains("Android: startActivity", Log.ToString());
        // The progress label ends at 100%.
        Assert.Equal("100%", Find("StartManager").GetComponent<StartManager>()._loading.transform.Find("Progress").GetComponent<Text>().text);
    }

    [Fact]
    public void RefusedStoragePermissionReopensAMandatoryUpdateElseGoesOn()
    {
        Server.SetVersion("1.50", "1");
        // Storage permission is denied while a mandatory 1.50 update is offered.
        Permission.Set("android.permission.WRITE_EXTERNAL_STORAGE", false);
        Open("StartScene");
        Assert.True(Until(() => Find("Install Window") != null));
        Assert.EndsWith("\n(此版本不可忽略)", TextOf("Install Window/Info"));
        // A mandatory update says so in its info text and disables Ignore.
        Assert.False(Find("Ignore").GetComponent<Button>().interactable);

        Do("click Install");
        Assert.True(Until(() => Shows("升级失败，请在设置中打开存储权限")));
        // A mandatory update keeps the window open after the failed install and stays on the start
        // screen.
        Assert.NotNull(Find("Install Window"));
        Wait(1);
        Assert.Equal("StartScene", ActiveScene);

        // When the same update may be skipped, the refused install moves on to the main screen and
        // nothing is downloaded.
        Server.SetVersion("1.50", "0");
        Open("StartScene");
        Assert.True(Until(() => Find("Install Window") != null));
        Do("click Install");
        Assert.True(Until(() => ActiveScene == "MainScene"));
        Assert.False(File.Exists(Path.Combine(Player.DataPath, "Download", "TryTry.apk")));
    }
}
