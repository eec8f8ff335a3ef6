/*
 * Checks FavoriteScene's goods and shop lists against the stub back end. It covers their rows, tab
 * sliding, paging, empty tips, and the sign-out when another sign-in takes the token.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FavoriteTests : AppTest
{
    static int Rows(string list)
    {
        return Find(list + "/Viewport/Content").transform.childCount - 1;
    }

    [Fact]
    public void MenuOpensSavedGoodsAndShopsWithTabsAndCloses()
    {
        StartSignedIn();
        OpenFromMenu("Favorite");
        Assert.Equal("FavoriteScene", ActiveScene);

        Assert.True(Until(() => Rows("Goods List") == 10 && Rows("Shop List") == 1));
        Assert.Equal("北欧原木框 01", TextOf("Goods List/Viewport/Content/1001/Title"));
        Assert.Equal("木语画框旗舰店", TextOf("Shop List/Viewport/Content/1/Title"));
        // Shop Title slides Main Area's centre to x = -width/2, and Goods Title slides it back to
        // +width/2. Each Wait(0.7f) is 42 frames.
        Do("click Shop Title");
        Wait(0.7f);
        Assert.Equal(-Screen.width / 2f, Find("Main Area").transform.position.x, 1);
        Do("click Goods Title");
        Wait(0.7f);
        Assert.Equal(Screen.width / 2f, Find("Main Area").transform.position.x, 1);
        Do("click Favorite Window/Close");
        Assert.True(Until(() => ActiveScene == "MainScene"));
    }

    [Fact]
    public void PagesToTheEndRefreshesFromTheTopAndARowOpensItsProduct()
    {
        Open("FavoriteScene");
        Assert.True(Until(() => Rows("Goods List") == 10));

        // Each upward drag of 300 asks for the next page. The first adds one row, making 11; later
        // drags end with no loading and no empty tip. A downward drag reloads from the top, back
        // to 10 rows.
        Do("drag Goods List 0 300");
        Assert.True(Until(() => Rows("Goods List") == 11 && Find("loading") == null));
        Do("drag Goods List 0 300");
        Assert.True(Until(() => Find("loading") == null));
        Do("drag Goods List 0 300");
        Assert.Null(Find("loading"));
        Assert.Null(Find("Goods List/Empty Tip"));
        Do("drag Goods List 0 -300");
        Assert.True(Until(() => Rows("Goods List") == 10));

        // Rows are named by product id, so clicking 1003 sets g_productId and loads GoodsScene.
        Do("click Goods List/Viewport/Content/1003");
        Player.Frame();
        Assert.Equal(1003, Helper.g_productId);
        Assert.True(SceneManager.GetSceneByName("GoodsScene").IsValid());
    }

    [Fact]
    public void EmptyListsShowTheirTips()
    {
        // Under user id 2, both lists come back empty, and each shows its own tip.
        PlayerPrefs.SetString("user_id", "2");
        Open("FavoriteScene");

        Assert.True(Until(() => Find("Goods List/Empty Tip") != null && Find("Shop List/Empty Tip") != null));
    }

    [Fact]
    public void TokenTakenByAnotherPhoneSignsOut()
    {
        StartSignedIn();
        SignInElsewhere();
        OpenFromMenu("Favorite");

        Assert.True(Until(() => Shows("此账号已在其它设备登录\n请重新登录")));
        Assert.False(UserCenter.IsLogined);
        Assert.Equal("", PlayerPrefs.GetString("password"));
        Assert.Equal("", PlayerPrefs.GetString("token"));
    }
}
