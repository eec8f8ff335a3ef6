/*
 * Covers the main screen's side menu: what it shows when signed in, the tip shown only once, the
 * narrower panel on a landscape screen, the cache size and clearing it, and signing out. The cache
 * test writes files into both cache folders before opening the scene, so the size shown when the
 * screen opens already includes them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MainMenuTests : AppTest
{
    [Fact]
    public void SignedInMenuWithTheTipShownOncePerVersion()
    {
        StartSignedIn();

        // The second line of the greeting carries the signed-in phone number.
        Assert.Equal("欢迎回来\n13912345678", TextOf("Logined Area/Login Info"));
        Assert.Null(Find("Avatar"));
        Assert.Null(Find("Menu Panel/Login"));
        Assert.NotNull(Find("Tip Mask"));
        Do("click Tip Mask/Close");
        Assert.Null(Find("Tip Mask"));

        // Reopening the main screen doesn't show the closed tip again.
        Open("MainScene");
        Player.Frame();
        Assert.Null(Find("Tip Mask"));
    }

    [Fact]
    public void WideScreenNarrowsThePanelAndTheMenuSlidesInAndOut()
    {
        Screen.width = 1920;
        Screen.height = 1080;
        Open("MainScene");
        Player.Frame();

        // On a 1920 by 1080 screen the menu panel takes 0.4 of the width and the blank area takes
        // the rest.
        Assert.Equal(0.4f, ((RectTransform)Find("Menu Panel").transform).anchorMax.x);
        Assert.Equal(0.4f, ((RectTransform)Find("Blank Area").transform).anchorMin.x);
        Do("click Menu");
        Wait(1.1f);
        // The menu slides between x = 960 when shown and -960 when hidden, one 1920 screen width
        // apart.
        Assert.Equal(960f, Find("Left Menu").transform.position.x, 1);
        Do("click Blank Area");
        Wait(1.1f);
        Assert.Equal(-960f, Find("Left Menu").transform.position.x, 1);
    }

    [Fact]
    public void CacheSizeInMegabytesAndClearingResetsIt()
    {
        // 1 MB of pictures and half a megabyte of asset bundles.
        Directory.CreateDirectory(Path.Combine(Player.DataPath, "SDImageCache"));
        File.WriteAllBytes(Path.Combine(Player.DataPath, "SDImageCache", "picture"), new byte[1 << 20]);
        Directory.CreateDirectory(Path.Combine(Player.DataPath, "UnityCache"));
        File.WriteAllBytes(Path.Combine(Player.DataPath, "UnityCache", "bundle"), new byte[1 << 19]);
        Open("MainScene");
        Player.Frame();

        // 1 MiB plus 0.5 MiB is shown as 1.50M.
        Assert.Equal("1.50M", TextOf("Cache Info"));
        Do("click Clear Cache");
        Assert.True(Shows("缓存已清除"));
        Assert.Equal("0.00M", TextOf("Cache Info"));
    }

    [Fact]
    public void SignOutThenFavouritesAskForSignIn()
    {
        StartSignedIn();

        Do("click Logout");
        Assert.True(Shows("您已成功退出"));
        Assert.False(UserCenter.IsLogined);
        // Signing out empties the stored password.
        Assert.Equal("", PlayerPrefs.GetString("password"));
        Assert.NotNull(Find("Avatar"));
        Do("click Favorite");
        Player.Frame();
        // Favourites then open the sign-in scene rather than the favourites scene.
        Assert.True(SceneManager.GetSceneByName("LoginRegScene").IsValid());
        Assert.False(SceneManager.GetSceneByName("FavoriteScene").IsValid());
    }
}
