/*
 * Drives the product view through AppTest's Do, Wait and Find helpers and checks the messages it
 * shows. The tests go from the once-per-version tip and guide, through AR hints, placement on a
 * plane, dragging and reset, to the hand-held view with gravity turning and pinch zoom. The
 * position of the Placed path and its Model child show where the artwork sits and whether it is
 * placed.
 */
using UnityEngine;
using Xunit;

public class ViewTests : AppTest
{
    /// <summary>
    /// Shown once a plane is detected, asking for a tap on it to place the artwork.
    /// </summary>
    const string Found = "已检测到平面\n\n请点击平面放置艺术品";

    const string Placed = "AR/AR Place Root/AR Place Point";

    static Vector3 Placement => Find(Placed).transform.position;

    static bool ModelShown => Find(Placed + "/Model") != null;

    // The tip was seen for this version, so the product's view starts as soon as its layout is built.
    void StartProduct()
    {
        PlayerPrefs.SetFloat("goods_tip", float.Parse(Helper.g_version));
        OpenProduct(1001);
        Assert.True(Shows("AR 准备就绪"));
    }

    [Fact]
    public void TipMaskOncePerVersionThenTheGuideThenStart()
    {
        OpenProduct(1001);
        // No AR session exists until the tip is closed.
        Assert.Null(Find("AR Session Origin"));
        Do("click Tip Mask/Close Button");
        Assert.NotNull(Find("Picture Guide AR"));
        Assert.Contains("Handheld.PlayFullScreenMovie: Guide.mp4", Log.ToString());
        Do("click Picture Guide AR/Close Button");
        Assert.True(Shows("AR 准备就绪"));
        Assert.NotNull(Find("AR Session Origin"));
        Assert.NotNull(Find("Move Device"));

        // The second open finds the version that the close stored, so it goes straight to ready.
        OpenProduct(1001);
        Assert.Null(Find("Tip Mask"));
        Assert.True(Shows("AR 准备就绪"));
    }

    [Fact]
    public void HintsUntilAPlaneIsFoundThenTapPlacesDragSlidesAndResetStartsOver()
    {
        StartProduct();
        // Each 5 seconds without a plane brings a firmer hint: get closer, closer still, and then
        // no plane found, with advice to avoid featureless white walls.
        Wait(5);
        Assert.True(Shows("请靠近平面"));
        Wait(5);
        Assert.True(Shows("请再靠近些"));
        Wait(5);
        Assert.True(Shows("无法找到平面\n\n请再靠近些并避免检测无特征点的白墙"));

        // The tapped placement takes this plane's height, -1, as its y.
        Do("plane 0 -1 2");
        Assert.True(Shows(Found));
        Assert.NotNull(Find("Tap To Place"));
        Do("touch 540 300");
        Assert.True(ModelShown);
        Vector3 at = Placement;
        Assert.Equal(-1f, at.y, 3);
        // This drag starts at 540, 600 right after placing and leaves the model where it was.
        Do("touch 540 600");
        Do("touch 740 600 Moved");
        Assert.Equal(at, Placement);

        Wait(1);
        // After a second, a drag from the tap point slides the model sideways only.
        Do("touch 540 300");
        Do("touch 740 300 Moved");
        Assert.True(Placement.x > at.x + 0.1f);
        Assert.Equal(at.y, Placement.y, 3);
        Assert.Equal(at.z, Placement.z, 3);
        Wait(3);
        // A plane found after placement does not bring the placement message back.
        Do("plane 0 -2 2");
        Assert.False(Shows(Found));

        Do("click Reset Button");
        Assert.True(Shows("已重置AR识别"));
        Assert.False(ModelShown);
        Wait(5.1f);
        Assert.True(Shows("请靠近平面"));
    }

    [Fact]
    public void HandHeldViewTurnsWithGravityAndZoomsByPinchWithinItsLimits()
    {
        StartProduct();
        Do("click AR Button");
        Assert.True(Shows("切换至手控模式"));
        Assert.Null(Find("AR Place Root"));
        Assert.NotNull(Find("Normal Place Point/Model"));

        // Gravity along +x turns the root to 270 degrees, along -z keeps the last turn, and along
        // -y returns it to 0; the 1.1 second waits let each turn finish.
        Transform root = Find("Normal/FreeLookRoot").transform;
        Do("gravity 1 0 0");
        Wait(1.1f);
        Assert.Equal(270f, root.eulerAngles.z, 1);
        Do("gravity 0 0 -1");
        Wait(1.1f);
        Assert.Equal(270f, root.eulerAngles.z, 1);
        Do("gravity 0 -1 0");
        Wait(1.1f);
        Assert.Equal(0f, root.eulerAngles.z, 1);

        // Camera z stays between -8 and -1, and the two wide pinches end on those limits.
        Assert.Equal(-2.7f, Pinch(1000, 1300), 3);
        Assert.Equal(-2.7f, Pinch(1000, 1010), 3);
        Assert.Equal(-1f, Pinch(1000, 9000), 3);
        Assert.Equal(-8f, Pinch(9000, 100), 3);

        Do("click AR Button");
        Assert.True(Shows("切换至 AR 模式"));
        Assert.False(ModelShown);
        // The model is back under the placed point, though ModelShown finds none by path.
        Assert.NotNull(Find(Placed).transform.Find("Model"));
    }

    // Two fingers from, then to pixels apart: where the camera ends up.
    static float Pinch(float from, float to)
    {
        Touch first = new Touch { fingerId = 0, position = new Vector2(0, 900), phase = TouchPhase.Stationary };
        Input.SetTouches(first, new Touch { fingerId = 1, position = new Vector2(from, 900), phase = TouchPhase.Began });
        Player.Frame();
        Input.SetTouches(first, new Touch { fingerId = 1, position = new Vector2(to, 900), phase = TouchPhase.Moved });
        Player.Frame();
        Input.SetTouches();
        return Find("Normal Model Camera").transform.localPosition.z;
    }
}
