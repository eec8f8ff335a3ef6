using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScanTests : AppTest
{
    static void P(string s) => System.IO.File.AppendAllText("/tmp/t2/scan.txt", s + "\n");

    [Fact]
    public void Explore()
    {
        StartSignedIn();
        Do("click Scan");
        Assert.True(Until(() => ActiveScene == "ScanScene"));
        Player.Frame();
        var cam = Find("Camera View");
        P("tip " + (Find("Tip Mask") != null) + " tex " + cam.GetComponent<RawImage>().texture);
        Wait(1);
        P("tex " + cam.GetComponent<RawImage>().texture + " rot " + cam.transform.localEulerAngles + " size " + ((RectTransform)cam.transform).sizeDelta);
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Do("click Take Photo");
        Player.Frame();
        P("taked " + (Find("Taked Picture") != null));
        bool ok = Until(() => Messages().Count > 0, 90);
        P("ocr " + ok + " " + sw.Elapsed + " " + string.Join("|", Messages()) + " taked " + (Find("Taked Picture") != null));
    }
}
