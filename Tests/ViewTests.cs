using UnityEngine;
using Xunit;

public class ViewTests : AppTest
{
    static void P(string s) => System.IO.File.AppendAllText("/tmp/t2/view.txt", s + "\n");

    [Fact]
    public void Explore()
    {
        Helper.g_productId = 1001; Helper.g_productType = 1;
        Open("GoodsScene");
        Assert.True(Until(() => Find("Model Root/Frames") != null, 60)); Player.Frame();
        P("msgs " + string.Join("|", Messages()) + " tip " + (Find("Tip Mask") != null));
        Do("click Tip Mask/Close Button");
        Player.Frame();
        P("guideAR " + (Find("Picture Guide AR") != null) + " msgs " + string.Join("|", Messages()));
        Do("click Picture Guide AR/Close Button");
        Player.Frame();
        P("after guide msgs " + string.Join("|", Messages()) + " move " + (Find("Move Device") != null));
        Wait(5.1f);
        P("5s " + string.Join("|", Messages()));
        Do("plane 0 -1 2");
        Player.Frame();
        P("plane " + string.Join("|", Messages()) + " tap " + (Find("Tap To Place") != null));
        Do("touch 540 300");
        Player.Frame();
        var pp = Find("AR Place Point");
        P("placed " + pp.transform.position + " root " + pp.transform.parent.eulerAngles + " model " + (Find("AR Place Point/Model") != null));
        Wait(1.1f);
        Do("touch 540 300");
        Do("touch 740 300 Moved");
        P("dragged " + pp.transform.position);
        Do("click Reset Button");
        Player.Frame();
        P("reset " + string.Join("|", Messages()) + " model " + (Find("AR Place Point/Model") != null));
    }
}
