/*
 * Checks the fading hints on the goods screen and the frames-per-second label on the main screen.
 * Alpha reads the alpha of the colour a Graphic currently shows, and the tests sample it after
 * fixed waits. The timings assume fades of about one second and a timed loop that shows the info
 * hints in turn.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HintTests : AppTest
{
    static float Alpha(GameObject go)
    {
        return go.GetComponent<Graphic>().shownColor.a;
    }

    [Fact]
    public void HintFadesInOnEachEnableAndOutBeforeHiding()
    {
        Open("GoodsScene");
        // The move-device hint is reached through a field of the scene's ViewControler.
        GameObject hint = Find("Manager").GetComponent<ViewControler>()._moveDeviceAnimation;

        hint.SetActive(true);
        Player.Frame();
        Assert.True(Alpha(hint) < 0.1f);
        Wait(1.1f);
        Assert.Equal(1, Alpha(hint), 3);

        hint.SetActive(false);
        // Disabling and re-enabling the hint restarts its fade from transparent.
        hint.SetActive(true);
        Player.Frame();
        Assert.True(Alpha(hint) < 0.1f);
        Wait(1.1f);

        hint.GetComponent<AnimationFade>().DisableAnimation();
        Wait(0.5f);
        // Halfway through the fade-out the alpha lies between 0.3 and 0.7 and the object is still
        // active; it is only deactivated once it is fully transparent.
        Assert.InRange(Alpha(hint), 0.3f, 0.7f);
        Assert.True(hint.activeSelf);
        Wait(0.6f);
        Assert.False(hint.activeSelf);
        Assert.Equal(0, Alpha(hint), 3);
    }

    [Fact]
    public void HintsShowOneAfterAnotherInALoop()
    {
        Open("GoodsScene");
        Transform info = Find("AR Info").transform;
        GameObject first = info.Find("Info 1").gameObject;
        GameObject second = info.Find("Info 2").gameObject;

        // The timeline runs as follows. The first hint is not up at 2.8 seconds and is fully
        // visible by 5.1. It has faded by 10.1, and at 11.1 the second hint has replaced it. By
        // 27.1 the first hint is back while Info 3 is inactive.
        Wait(2.8f);
        Assert.False(first.activeSelf);
        Wait(2.3f);
        Assert.True(first.activeSelf);
        Assert.Equal(1, Alpha(first), 3);
        Wait(5);
        Assert.Equal(0, Alpha(first), 3);
        Assert.False(second.activeSelf);
        Wait(1);
        Assert.False(first.activeSelf);
        Assert.True(second.activeSelf);
        Wait(16);
        Assert.True(first.activeSelf);
        Assert.False(info.Find("Info 3").gameObject.activeSelf);
    }

    [Fact]
    public void FpsLabelShowsFramesPerSecondEachHalfSecond()
    {
        Open("MainScene");
        // Before any half-second has passed, the label reads zero.
        Assert.Contains("0.00 FPS", GUI.Labels);

        Wait(1.1f);
        // After a second, the label reports the test player's steady 60 frames per second.
        Assert.Contains("60.00 FPS", GUI.Labels);
    }
}
