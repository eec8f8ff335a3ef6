/*
 * Covers the scan screen: typed codes, taking or picking a photo, refused camera permission, and
 * going back with Escape. Type fills the code field, confirms, and lets one frame pass so that the
 * response is visible. Codes that are too short or don't start with AR get their own messages.
 * Other codes go to the server and resolve to a product or a shop.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScanTests : AppTest
{
    const string Code = "Input Window/Code";

    void Type(string code)
    {
        Do("type " + Code + " " + code);
        Do("click Input Window/Confirm");
        Player.Frame();
    }

    [Fact]
    public void TypedCodeOpensItsProduct()
    {
        StartSignedIn();
        Do("click Scan");
        Assert.True(Until(() => ActiveScene == "ScanScene"));
        Player.Frame();
        Assert.NotNull(Find("Tip Mask"));
        Wait(0.6f);
        Assert.IsType<WebCamTexture>(Find("Camera View").GetComponent<UnityEngine.UI.RawImage>().texture);
        Do("click Input Code");
        Wait(0.7f);
        Assert.Equal(540f, Find("Input Window").transform.position.x, 1);
        // A lower-case code with a space is still accepted and opens product 1001.
        Type("ar 1234567");
        Assert.True(Until(() => ActiveScene == "GoodsScene"));
        // Building the frame model can take a while, so the wait limit is raised to 60.
        Assert.True(Until(() => Find("Model Root/Frames") != null, 60));
        Assert.Equal(1001, Helper.g_productId);
    }

    [Fact]
    public void TypedCodeRulesAndAShopCode()
    {
        Open("ScanScene");
        Type("AR12345");
        // Seven characters are too short.
        Assert.True(Shows("请输入9位以上试试码"));
        Type("XY1234567");
        Assert.True(Shows("输入错误\n请输入AR开头的试试码"));
        // AR in the middle doesn't count, because the code must start with it.
        Type("12345AR12");
        Assert.Equal(2, Messages().FindAll(m => m == "输入错误\n请输入AR开头的试试码").Count);
        // This code is well formed but unknown to the server.
        Type("AR9999999");
        Assert.True(Until(() => Shows("该码不存在\n请确认后重试")));
        // This code belongs to shop 2, so the store scene opens instead of a product.
        Type("AR7654321");
        Assert.True(Until(() => ActiveScene == "StoreScene"));
        Assert.Equal(2, Helper.g_storeId);
    }

    [Fact]
    public void PhotoAndGalleryPictureGetTheOcrErrorMessage()
    {
        Open("ScanScene");
        Do("click Take Photo");
        Player.Frame();
        // The captured picture is shown until recognition fails, and then it is removed together
        // with the loading indicator.
        Assert.NotNull(Find("Taked Picture"));
        Assert.True(Until(() => Shows("获取试试码出错\n\n请重试或手动输入")));
        Assert.Null(Find("Taked Picture"));
        Assert.Null(Find("loading"));
        Wait(2.5f); // until that message has gone

        // pick supplies the image the gallery hands back on the next Album click.
        Do("pick " + System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources/Textures/AR.png"));
        Do("click Album");
        Assert.NotNull(Find("loading"));
        Assert.True(Until(() => Shows("获取试试码出错\n\n请重试或手动输入")));
    }

    [Fact]
    public void RefusedCameraAndEscapeGoBackToTheMainScreen()
    {
        // With camera permission refused, opening the scan screen shows the message and then goes
        // back to the main screen.
        Do("permit CAMERA no");
        Open("ScanScene");
        Assert.True(Shows("您未授权使用摄像头\n\n请您进入设置打开摄像头权限"));
        Assert.True(Until(() => ActiveScene == "MainScene"));

        Do("permit CAMERA yes");
        Open("ScanScene");
        Do("click Input Code");
        Wait(1.1f);
        Do("key Escape");
        Wait(0.7f);
        // The first Escape only slides the input window off to 1620, and the second Escape leaves
        // the scene.
        Assert.Equal(1620f, Find("Input Window").transform.position.x, 1);
        Assert.Equal("ScanScene", ActiveScene);
        Wait(0.5f);
        Do("key Escape");
        Assert.True(Until(() => ActiveScene == "MainScene"));
    }
}
