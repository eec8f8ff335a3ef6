/*
 * Checks sizes and positions that layout components work out from the screen size. These are the
 * title font with its cap, the icon size, the top bar's drop on tall screens and in the sign-in
 * scene, percent-sized rectangles and the slider handle width. Scene tests set Screen.width or
 * Screen.height before opening the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.SceneKit;

public class LayoutHelperTests : AppTest
{
    [Fact]
    public void MainScreenSizesComeFromTheScreen()
    {
        Open("MainScene");

        Assert.Equal(43, Find("Top Bar/Title").GetComponent<Text>().fontSize);
        Assert.Equal(new Vector2(324, 324), Find("Scan/Icon").GetComponent<RectTransform>().sizeDelta);
        // The top bar sits 65 below the top of a 1920-high screen.
        Assert.Equal(1920 - 65, Find("Top Bar").transform.position.y, 3);
    }

    [Fact]
    public void FontSizeStopsAtItsCap()
    {
        Screen.width = 1440;
        Open("MainScene");

        // The wider screen would scale the title up, but it stops at 50.
        Assert.Equal(50, Find("Top Bar/Title").GetComponent<Text>().fontSize);
    }

    [Fact]
    public void PercentOfRectUsesWidthElseHeight()
    {
        RectTransform rt = (RectTransform)Ui("Box", Canvas().transform).transform;
        PercentOfRect percent = rt.gameObject.AddComponent<PercentOfRect>();
        rt.sizeDelta = new Vector2(7, 9);

        percent.HeightPercent = 10;
        // Setting a percent resizes the rectangle at once. 10 percent of the 1920 height is 192,
        // and with the square flag on both sides take that value.
        Assert.Equal(new Vector2(192, 192), rt.sizeDelta);
        percent.WidthPercent = 10;
        // Once the width percent is set it wins, and 10 percent of the 1080 width is 108 for both
        // sides.
        Assert.Equal(new Vector2(108, 108), rt.sizeDelta);

        percent.正方形 = false;
        rt.sizeDelta = new Vector2(7, 9);
        percent.WidthPercent = 20;
        // With the square flag off, each side follows its own percent: 20 percent of 1080 is 216,
        // while the height keeps its 9.
        Assert.Equal(new Vector2(216, 9), rt.sizeDelta);
        percent.WidthPercent = 0;
        // A width percent of 0 switches to the height percent, 10 percent of 1920 giving 192, and
        // the width keeps its 216.
        Assert.Equal(new Vector2(216, 192), rt.sizeDelta);
        percent.HeightPercent = 0;
        // With both percents at 0, nothing changes.
        Assert.Equal(new Vector2(216, 192), rt.sizeDelta);
    }

    [Fact]
    public void TopBarDropsFurtherOnTallScreensAndInTheSignInScene()
    {
        Screen.height = 2340;
        Open("MainScene");
        // On a 2340-high screen the drop doubles to 130.
        Assert.Equal(2340 - 130, Find("Top Bar").transform.position.y, 3);

        Screen.height = 1920;
        Open("LoginRegScene");
        GameObject bar = Ui("Bar", Canvas().transform, typeof(TopMoveUp));
        Player.Frame();
        // In the sign-in scene, a bar carrying TopMoveUp is moved down by 65.
        Assert.Equal(-65, bar.transform.position.y, 3);
    }

    [Fact]
    public void SliderHandleIsAsWideAsItsTrackIsHigh()
    {
        GameObject track = Ui("Track", Canvas().transform, new Vector2(0.1f, 0.45f), new Vector2(0.9f, 0.55f));
        GameObject handle = Ui("Handle", track.transform, new Vector2(0.5f, 0), new Vector2(0.5f, 1), typeof(JustSliderPointWidth));
        Player.Frame();

        // The track spans 0.45 to 0.55 of the 1920 height, which is 192 high, and the handle takes
        // that as its width.
        Assert.Equal(192, handle.GetComponent<RectTransform>().rect.width, 2);
    }
}
