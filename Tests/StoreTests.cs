/*
 * Covers the store screen: categories in a side menu, which show either sub-category tiles or
 * paged product lists, the breadcrumb above them, the favourite star, and closing. Tiles counts
 * the content's children minus one, leaving out one child that isn't a tile. Star reads the
 * favourite button's sprite name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StoreTests : AppTest
{
    const string Content = "Content View/Viewport/Content";

    static int Tiles()
    {
        return Find(Content).transform.childCount - 1;
    }

    static string Star()
    {
        return Find("Store Window/Favorite").GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void SavedShopShowsItsCategoriesAndClosesBackToFavourites()
    {
        StartSignedIn();
        OpenFromMenu("Favorite");
        Assert.True(Until(() => Find("Shop List/Viewport/Content/1") != null));
        Do("click Shop List/Viewport/Content/1");
        Player.Frame();
        Assert.Equal("StoreScene", ActiveScene);
        // The favourites window is not found while the store is open, and it is back after Escape.
        Assert.Null(Find("Favorite Window"));

        Assert.True(Until(() => Find(Content + "/1") != null));
        Assert.Equal("木语画框旗舰店", TextOf("Store Name"));
        Assert.Equal("favorited", Star());
        Assert.Equal("新品上架", TextOf("Menu View/Viewport/Content/2/Text"));
        Assert.Equal("实木画框", TextOf("Navi Text"));
        Assert.Equal("复古胡桃", TextOf(Content + "/1/Title"));
        Do("key Escape");
        Wait(1.2f);
        Assert.False(SceneManager.GetSceneByName("StoreScene").IsValid());
        Assert.NotNull(Find("Favorite Window"));
    }

    [Fact]
    public void CategoriesShowTilesOrPagedProductsWithABreadcrumb()
    {
        Helper.g_storeId = 1;
        Open("StoreScene");
        // Store 1's first menu entry shows two category tiles.
        Assert.True(Until(() => Tiles() == 2));

        Do("click " + Content + "/0");
        // Clicking a tile adds it to the breadcrumb, and its first six products load.
        Assert.Equal("实木画框 » 北欧原木", TextOf("Navi Text"));
        Assert.True(Until(() => Tiles() == 6));
        Do("drag Content View 0 300");
        // Pulling the list up loads the next page, which brings the count to eight.
        Assert.True(Until(() => Tiles() == 8));
        Do("click Menu View/Viewport/Content/0");
        Assert.Equal("实木画框", TextOf("Navi Text"));
        // Going back to the top category restores its breadcrumb and its two tiles.
        Assert.True(Until(() => Tiles() == 2));
        // The tiles have no product list: pulling either way loads nothing over them.
        Do("drag Content View 0 -300");
        Do("drag Content View 0 300");
        // Until returns false when its condition stays untrue for the whole limit of 1.
        Assert.False(Until(() => Tiles() != 2, 1));

        Do("click Menu View/Viewport/Content/2");
        // The third menu entry is empty and shows the empty tip, and the next list removes it
        // again.
        Assert.True(Until(() => Find("Store Window/Empty Tip") != null));
        Do("click Menu View/Viewport/Content/1");
        Assert.True(Until(() => Tiles() == 3));
        Assert.Null(Find("Store Window/Empty Tip"));
        Do("click " + Content + "/1");
        // Clicking a product records its id and opens the goods scene.
        Assert.Equal(1012, Helper.g_productId);
        Assert.True(Until(() => SceneManager.GetSceneByName("GoodsScene").IsValid()));
    }

    [Fact]
    public void FavouriteToggleNeedsSignInThenRemovesAndAddsAndCloseGoesToMain()
    {
        Helper.g_storeId = 1;
        Open("StoreScene");
        Assert.True(Until(() => Tiles() == 2));

        Do("click Store Window/Favorite");
        Player.Frame();
        // While signed out, the star opens the sign-in scene.
        Assert.True(SceneManager.GetSceneByName("LoginRegScene").IsValid());
        UserCenter.IsLogined = true;
        Do("click Store Window/Favorite");
        // Store 1 starts as a favourite, so the first toggle removes it and the second adds it
        // back.
        Assert.True(Until(() => Shows("取消收藏成功")));
        Assert.Equal("favorite", Star());
        Do("click Store Window/Favorite");
        Assert.True(Until(() => Shows("收藏成功")));
        Assert.Equal("favorited", Star());

        Do("click Store Window/Close");
        // Close leads to the main screen when the store was opened directly.
        Assert.True(Until(() => ActiveScene == "MainScene"));
    }
}
