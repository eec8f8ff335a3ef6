/*
 * Opens products in GoodsScene and checks the list counts and the frame layout under Model
 * Root/Frames/Table. It also checks how tab choices, the spacing slider and missing bundles change
 * that layout. Choose clicks a tab, then a list item by its index name, then waits in Settle until
 * the layout holds steady.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfiguratorTests : AppTest
{
    const string Layout = "Model Root/Frames/Table";

    static Transform Lists => Find("Picture View").transform;

    /// <summary>
    /// Leaves one child of each Content out of the count, so 3 items means 4 children.
    /// </summary>
    static int Items(string list) => Lists.Find(list + "/Viewport/Content").childCount - 1;

    /// <summary>
    /// While the layout is missing, ?. and ?? give an empty array, so a condition such as
    /// Frames().Length == 1 just fails instead of throwing.
    /// </summary>
    static BaseFrameManager[] Frames() => Find(Layout)?.GetComponentsInChildren<BaseFrameManager>() ?? new BaseFrameManager[0];

    static int MeshSize(Transform frame, string part) => frame.Find(part).GetComponent<MeshFilter>().mesh.vertices.Length;

    static Texture Picture(BaseFrameManager frame) => frame.transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.mainTexture;

    void Choose(string tab, string list, int item, System.Func<bool> done)
    {
        Do("click Buttons/" + tab);
        Do("click " + list + "/Viewport/Content/" + item);
        Settle(done);
    }

    // A new choice builds the layout twice (first with the frame's last picture material, then with
    // the newly loaded one), so the result must hold for a second of frames.
    static void Settle(System.Func<bool> done)
    {
        int steady = 0;
        // steady counts unbroken frames in which loading is gone, the layout exists and done
        // holds; any failing frame resets it to 0. Passing needs 61 such frames, about a second at
        // the 60 per second that Wait assumes, within Until's default 20 s.
        Assert.True(Until(() => (steady = Find("loading") == null && Find(Layout) != null && done() ? steady + 1 : 0) > 60));
    }

    [Fact]
    public void ProductFillsTheListsAndBuildsItsLayoutFromEachFramesMeshes()
    {
        OpenProduct(1001);
        // The group, frame, size and mat counts, compared as one tuple.
        Assert.Equal((3, 3, 3, 2), (Items("Group ScrollView"), Items("Frame ScrollView"), Items("Size ScrollView"), Items("Mat ScrollView")));
        Assert.Equal("无卡纸黑框", Lists.Find("Frame ScrollView/Viewport/Content/2/Title").GetComponent<UnityEngine.UI.Text>().text);

        BaseFrameManager frame = Frames().Single();
        Transform t = frame.transform;
        Assert.IsType<ShapeFrameManager>(frame);
        Assert.True(t.Find("Card Board").gameObject.activeSelf);
        Assert.All(new[] { "Frames", "Card Board", "Picture", "Back", "Shadow" }, part => Assert.True(MeshSize(t, part) > 0, part));
        Assert.Equal((8, 12), (Picture(frame).width, Picture(frame).height));
        Assert.Equal("White Mat", t.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal(0.4f, t.Find("Frame Shadow/Up").localScale.x, 4);
        Assert.Equal(-0.7794f, Find("FreeLookCameraRig/Pivot/Model Camera").transform.localPosition.z, 3);
        Assert.NotNull(Find("AR/AR Place Root/AR Place Point").transform.Find("Model/Table"));
    }

    [Fact]
    public void EachNewChoiceRebuildsTheLayout()
    {
        OpenProduct(1001);
        // Size item 2 gives a frame 0.3 wide, with a picture texture 12 wide against 8 for the
        // first layout.
        Choose("Size Button", "Size ScrollView", 2, () => Frames().Length == 1 && Frames()[0].Width == 0.3f && Picture(Frames()[0]).width == 12);
        Choose("Border Button", "Frame ScrollView", 1, () => Frames().Length == 1 && Frames()[0] is RegularPolygonFrameManager);
        Choose("Mat Button", "Mat ScrollView", 1, () => Frames().Length == 1 && Frames()[0].transform.Find("Picture").GetComponent<MeshRenderer>().sharedMaterial.name == "Linen-S");

        Choose("Border Button", "Frame ScrollView", 2, () => Frames().Length == 1 && Frames()[0] is ShapeFrameManager);
        // Group item 2 lays out five frames with pictures. Each of them hides Card Board and shows
        // Front Back.
        Choose("Group Button", "Group ScrollView", 2, () => Frames().Count(f => Picture(f) != null) == 5);
        Assert.All(Frames(), f => Assert.False(f.transform.Find("Card Board").gameObject.activeSelf));
        Assert.All(Frames(), f => Assert.True(f.transform.Find("Front Back").gameObject.activeSelf));
    }

    [Fact]
    public void SpacingSliderMovesTheColumnsOfGroupsWithSpacing()
    {
        OpenProduct(2001);
        Assert.Equal(0.225f, Find(Layout + "/Row").transform.GetChild(2).localPosition.x, 4);
        Do("click Buttons/Spacing Button");
        Assert.Equal(5f, Find("Spacing View/Slider").GetComponent<UnityEngine.UI.Slider>().value);

        Do("slide Spacing View/Slider 10");
        Assert.Equal("10cm", TextOf("Spacing View/Spacing Text"));
        Settle(() => Find(Layout + "/Row").transform.GetChild(2).localPosition.x > 0.2499f);

        Choose("Group Button", "Group ScrollView", 0, () => Frames().Length == 1);
        // Back on a one-frame group, the spacing tab is gone.
        Assert.Null(Find("Buttons/Spacing Button"));
    }

    [Fact]
    public void AQuickSecondChoiceShowsOnlyOnceAllItsPicturesHaveLoaded()
    {
        OpenProduct(1001);
        Do("click Buttons/Group Button");
        Do("click Group ScrollView/Viewport/Content/2");
        Do("click Group ScrollView/Viewport/Content/0");
        // The first choice's picture must not complete the second one's layout.
        Assert.False(Until(() => Find("loading") == null && Find(Layout) != null && Find(Layout).GetComponentsInChildren<BaseFrameManager>(true).Any(f => !f.gameObject.activeSelf), 2));
    }

    [Fact]
    public void MissingAssetBundlesEndInThePartialLoadMessage()
    {
        Helper.AssetBundleUrl = Server.Url + "missing/";
        Helper.g_productId = 1001;
        Open("GoodsScene");
        Assert.True(Until(() => Shows("加载资源失败\n\n请重试或更新App版本")));
        // The partial-load message may take up to 65 s, past Until's default 20 s, and no layout
        // is built.
        Assert.True(Until(() => Shows("部分数据加载失败\n\n请返回重试"), 65));
        Assert.Null(Find("Model Root/Frames"));
    }
}
