/*
 * Covers the product screen: opening a product, the shop buttons, the favourite star, backing out
 * with Escape, and taking photos. PanelX reads the main panel's x position, and the tests use it
 * after each one-second slide to tell which panel page is showing. Star reads the favourite
 * button's sprite name. The photo test saves one picture under sideways gravity and one under
 * downward gravity, then compares the sizes of the stored images.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GoodsTests : AppTest
{
    static float PanelX => Find("MainPanel").transform.position.x;

    static string Star => Find("Favorite Button").GetComponent<UnityEngine.UI.Image>().sprite.name;

    [Fact]
    public void ProductInfoSetsTheScreenAndEscapeGoesBackOneLevel()
    {
        // It is reset to 0 so the check below proves that opening product 1001 set it to 1.
        Helper.g_storeId = 0;
        OpenProduct(1001);
        Assert.Equal(1, Helper.g_storeId);
        Assert.Equal("favorited", Star);
        Assert.NotNull(Find("Taobao Button"));
        Assert.NotNull(Find("JD Button"));
        Assert.Null(Find("PDD Button"));
        // The screen is kept awake while a product is open, and leaving restores the system
        // setting, which is checked at the end.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Do("click JD Button");
        // The shop button's page request goes to the local server and is confirmed only through
        // the log.
        Assert.True(Until(() => Log.ToString().Contains("shop/jd.html answered 200")));

        Do("click Config Button");
        Wait(1.1f);
        // The config page moves the main panel to -540. The first Escape slides it back to 540
        // while staying in the scene, and the second Escape leaves for the store scene.
        Assert.Equal(-540f, PanelX, 1);
        Do("key Escape");
        Wait(1.1f);
        Assert.Equal(540f, PanelX, 1);
        Do("key Escape");
        // The scene change takes effect after one more frame.
        Player.Frame();
        Assert.Equal("StoreScene", ActiveScene);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
    }

    [Fact]
    public void ShopPageThatFailsToLoadShowsItsMessageAndTakesTheLoadingAway()
    {
        OpenProduct(1001);
        // With the local server gone, the shop page load fails.
        Server.Dispose();
        Do("click Taobao Button");
        Assert.True(Until(() => Shows("加载错误，请确认已安装程序并重试")));
        // The loading indicator is removed on failure as well.
        Assert.Null(Find("loading"));
    }

    [Fact]
    public void UnknownProductShowsItsMessageAndKeepsTheButtonsIdle()
    {
        // The test server has no product 9999, so the data request fails.
        Helper.g_productId = 9999;
        Open("GoodsScene");
        Assert.True(Until(() => Shows("未能获取数据，请返回重试")));
        Do("click Config Button");
        Do("click Favorite Button");
        Wait(1.1f);
        // Without data, the config and favourite buttons do nothing: the panel stays at 540 and
        // the sign-in scene doesn't open.
        Assert.Equal(540f, PanelX, 1);
        Assert.False(SceneManager.GetSceneByName("LoginRegScene").IsValid());
    }

    [Fact]
    public void FavouriteToggleNeedsSignIn()
    {
        OpenProduct(1001);
        Do("click Favorite Button");
        Player.Frame();
        // While signed out, the star opens the sign-in scene instead of toggling.
        Assert.True(SceneManager.GetSceneByName("LoginRegScene").IsValid());

        // Product 1001 starts as a favourite, so the first toggle removes it and the second adds
        // it back.
        UserCenter.IsLogined = true;
        Do("click Favorite Button");
        Assert.True(Until(() => Shows("取消收藏成功")));
        Assert.Equal("favorite", Star);
        Do("click Favorite Button");
        Assert.True(Until(() => Shows("收藏成功")));
        Assert.Equal("favorited", Star);
    }

    [Fact]
    public void PhotoHidesTheButtonsAndIsSavedUprightByGravity()
    {
        OpenProduct(1001);
        string gallery = Path.Combine(Player.DataPath, "Gallery", "试试");
        Texture2D first = null;
        // A sideways gravity reading comes first and a downward one second, which gives one turned
        // photo and one upright photo.
        foreach (string gravity in new[] { "1 0 0", "0 -1 0" })
        {
            Do("gravity " + gravity);
            // The click's frame captures at its end and shows the buttons again, so look right after the press.
            bool hidden = false;
            Player.Frame(() =>
            {
                Find("Photo Button").GetComponent<UnityEngine.UI.Button>().Press();
                hidden = Find("Tool Bar") == null;
            });
            Assert.True(hidden);
            // A new photo frees the one before.
            Assert.True(first == null);
            // This photo's texture is kept so that the next pass can check it has been destroyed.
            first = Find("Photo").GetComponent<UnityEngine.UI.Image>().overrideSprite.texture;
            Wait(1.1f);
            Assert.NotNull(Find("Tool Bar"));
            // After a photo the panel sits at 1620, which is 1080 to the right of its usual 540.
            Assert.Equal(1620f, PanelX, 1);
            Do("click Download Button");
            Assert.True(Shows("图片保存成功！"));
            Do("click Back Button");
            Wait(1.1f);
        }
        Texture2D turned = new Texture2D(1, 1);
        turned.LoadImage(File.ReadAllBytes(Path.Combine(gallery, "TryTry 1.jpg")));
        Texture2D upright = new Texture2D(1, 1);
        upright.LoadImage(File.ReadAllBytes(Path.Combine(gallery, "TryTry 2.jpg")));
        // The sideways photo is stored 1920 wide by 1080 high and the upright one 1080 by 1920, so
        // each saved image follows gravity.
        Assert.Equal((1920, 1080, 1080, 1920), (turned.width, turned.height, upright.width, upright.height));
    }
}
