/*
 * Exercises the static Helper utilities: message boxes, phone numbers, the countdown event,
 * screenshots for each screen slot, queued asset-bundle loads, layer changes, copying and turning
 * textures, deleting files and intersecting lines. Most tests call Helper directly. A few open
 * scenes or let frames pass, for behaviour that depends on the active scene or on time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Host.SceneKit;

public class HelperTests : AppTest
{
    [Fact]
    public void MessageBoxGoesIntoTheActiveScenesCanvas()
    {
        Open("MainScene");
        Helper.ShowMessageBox("一");
        Assert.Equal(new[] { "一" }, Messages());
        // The box is placed under the active scene's root Canvas.
        Assert.NotNull(Find("/Canvas").transform.GetComponentInChildren<MessageBox>());

        Open("HelperScene");
        // Here the canvas is nested under another root object, and the box still finds it there.
        GameObject root = new GameObject("root");
        Canvas().transform.SetParent(root.transform);
        Helper.ShowMessageBox("二");
        Assert.NotNull(Find("/root/Canvas").transform.GetComponentInChildren<MessageBox>());
    }

    [Fact]
    public void PhoneNumberIsElevenDigitsFrom13To19()
    {
        // Both ends of the allowed range for the second digit, 3 and 9, pass.
        Assert.True(Helper.UserPhoneNumberIsLegal("13912345678"));
        Assert.True(Helper.UserPhoneNumberIsLegal("19912345678"));
        // A second digit of 2 and a number with only ten digits both fail; bad is passed as the
        // message so that a failure names the input.
        foreach (string bad in new[] { "12912345678", "1391234567" })
        {
            Assert.False(Helper.UserPhoneNumberIsLegal(bad), bad);
        }
    }

    [Fact]
    public void CountdownFiresEachSecondAndOnceAtTheEndAcrossScenes()
    {
        int calls = 0;
        Helper.CutDownDelegate count = () => calls++;
        Helper.OnCutDown += count;
        try
        {
            // The trace runs one call at once, two calls after 1.4 seconds, and four calls after
            // 4.4 seconds, when the count has reached 0.
            Helper.g_cutDownCount = 3;
            Helper.Instance.CutDown();
            Assert.Equal(1, calls);
            // Loading another scene partway through doesn't stop the countdown.
            Open("MainScene");
            Wait(1.4f);
            Assert.Equal(2, calls);
            Wait(3);
            Assert.Equal(4, calls);
            Assert.Equal(0, Helper.g_cutDownCount);
        }
        finally
        {
            // The handler is removed in finally so that a failed assertion can't leave it attached
            // to the static event for later tests.
            Helper.OnCutDown -= count;
        }
    }

    [Fact]
    public void ScreenshotFillsOnlyItsScreensSlot()
    {
        // Both slots are cleared so the check can show that only the favourite slot was filled.
        Helper.g_mainScreen = Helper.g_favoriteScreen = null;
        Screen.width = 120;
        Screen.height = 200;
        Helper.Instance.SaveScreenShot(ScreenShotType.Favorite);
        Player.Frame();

        // The captured rect covers the whole 120 by 200 screen.
        Assert.Equal(new Rect(0, 0, 120, 200), Helper.g_favoriteScreen.rect);
        Assert.Null(Helper.g_mainScreen);
    }

    [Fact]
    public void ShopOpenedFromAFavouriteRowShowsTheScreenCapturedOnTheClick()
    {
        Open("FavoriteScene");
        Assert.True(Until(() => Find("Shop List/Viewport/Content/1") != null));
        // The slot is cleared before the click so the check proves the click captured a new
        // sprite.
        Helper.g_storeScreen = null;
        Do("click Shop List/Viewport/Content/1");
        Assert.True(Until(() => Find("/root/Canvas/Background") != null));
        Player.Frame();

        Assert.NotNull(Helper.g_storeScreen);
        // The store background uses the very same sprite object.
        Assert.Same(Helper.g_storeScreen, Find("/root/Canvas/Background").GetComponent<UnityEngine.UI.Image>().sprite);
    }

    [Fact]
    public void BundleLoadsRunOneAtATimeEvenAfterAFailure()
    {
        List<string> loaded = new List<string>();
        // The first bundle is missing. Its callback never runs and a message is shown, yet the two
        // loads queued after it still run.
        Helper.Instance.LoadAssetBundle<Object>("missing", "x", 1, asset => loaded.Add("missing"));
        Helper.Instance.LoadAssetBundle<Object>("materials", "Wood", 1, asset => loaded.Add(asset.name));
        Helper.Instance.LoadAssetBundle<Object>("sections", "Flat Section", 1, new GameObject("P"), (asset, parent) => loaded.Add(parent.name));

        Assert.True(Until(() => Shows("加载资源失败\n\n请重试或更新App版本")));
        Assert.True(Until(() => loaded.Count == 2));
        // A short wait gives any late callback time to appear before the list is compared.
        Wait(0.1f);
        Assert.Equal(new[] { "Wood", "P" }, loaded);
        string[] steps = Log.ToString().Split('\n').Where(l => l.StartsWith("Start: ") || l.StartsWith("End: ")).Select(l => l.Split(' ')[0]).ToArray();
        // The failed load logs a Start with no End, and each later load ends before the next one
        // starts.
        Assert.Equal(new[] { "Start:", "Start:", "End:", "Start:", "End:" }, steps);
    }

    [Fact]
    public void CallbackThatThrowsLetsTheNextBundleLoadRun()
    {
        string last = null;
        // The first two callbacks throw, and the third still runs, so a throwing callback doesn't
        // block the queue.
        Helper.Instance.LoadAssetBundle<Object>("materials", "Wood", 1, asset => throw new System.InvalidOperationException());
        Helper.Instance.LoadAssetBundle<Object>("sections", "Flat Section", 1, new GameObject("P"), (asset, parent) => throw new System.InvalidOperationException());
        Helper.Instance.LoadAssetBundle<Object>("materials", "Walnut", 1, asset => last = asset.name);
        Assert.True(Until(() => last == "Walnut"));
    }

    [Fact]
    public void LayerChangeReachesTheWholeTreeOrNothing()
    {
        GameObject root = new GameObject("R");
        GameObject leaf = Obj("Leaf", Obj("Child", root.transform).transform);
        Helper.ChangeLayer(root.transform, "Model");
        Assert.Equal(LayerMask.NameToLayer("Model"), leaf.layer);

        // An unknown layer name changes nothing, and the root keeps the Model layer.
        Helper.ChangeLayer(root.transform, "No Such Layer");
        Assert.Equal(LayerMask.NameToLayer("Model"), root.layer);
    }

    [Fact]
    public void TextureCopiesAndTurnsAQuarter()
    {
        Texture2D source = new Texture2D(2, 3);
        // This is a 2 by 3 texture whose red channel holds each pixel's index, 0 to 5, row by row
        // from the bottom row up.
        source.SetPixels32(Enumerable.Range(0, 6).Select(i => new Color32((byte)i, 0, 0, 255)).ToArray());
        source.Apply();

        Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5 }, Helper.TextureToTexture2D(source).GetPixels32().Select(c => c.r));
        Texture2D left = Helper.rotateTexture(source, false);
        Assert.Equal((3, 2), (left.width, left.height));
        // Turned with false, the result is 3 by 2. Its first row is the source's left column read
        // top to bottom (4, 2, 0) and its second row is the right column (5, 3, 1).
        Assert.Equal(new byte[] { 4, 2, 0, 5, 3, 1 }, left.GetPixels32().Select(c => c.r));
        // Turned with true, the first row is the right column read bottom to top (1, 3, 5) and the
        // second is the left column (0, 2, 4).
        Assert.Equal(new byte[] { 1, 3, 5, 0, 2, 4 }, Helper.rotateTexture(source, true).GetPixels32().Select(c => c.r));
    }

    [Fact]
    public void DeleteFileSaysWhetherItDeleted()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Player.DataPath, "d")).FullName;
        File.WriteAllText(Path.Combine(dir, "a.txt"), "x");

        Assert.True(Helper.DeleteFile(dir, "a.txt"));
        Assert.False(File.Exists(Path.Combine(dir, "a.txt")));
        // Deleting a file that is already gone returns false.
        Assert.False(Helper.DeleteFile(dir, "a.txt"));
    }

    [Fact]
    public void LinesMeetOnlyWhenCoplanarAndNotParallel()
    {
        // The x axis and a vertical line through x = 2 meet at (2, 0, 0).
        Assert.True(Helper.LineLineIntersection(out Vector3 point, Vector3.zero, Vector3.right, new Vector3(2, 1, 0), Vector3.up));
        Assert.Equal(new Vector3(2, 0, 0), point);
        // The same vertical line moved to z = 1 is skew to the x axis, so there is no meeting
        // point.
        Assert.False(Helper.LineLineIntersection(out point, Vector3.zero, Vector3.right, new Vector3(2, 1, 1), Vector3.up));
        Assert.False(Helper.LineLineIntersection(out point, Vector3.zero, Vector3.right, Vector3.up, Vector3.right));
        // The direction (-2, 0, 0) is parallel to the x axis despite being reversed and longer, so
        // there is no meeting point.
        Assert.False(Helper.LineLineIntersection(out point, Vector3.zero, Vector3.right, Vector3.up, new Vector3(-2, 0, 0)));
    }
}
