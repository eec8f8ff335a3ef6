using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GoodsTests : AppTest
{
    [Fact]
    public void Explore()
    {
        Stopwatch sw = Stopwatch.StartNew();
        Helper.g_productId = 1001; Helper.g_productType = 1;
        Open("GoodsScene");
        bool ok = Until(() => Find("Model Root/Frames") != null, 60);
        System.IO.File.WriteAllText("/tmp/t2/explore.txt", ok + " " + sw.Elapsed + " t=" + Time.time + "\n");
        var o = new System.IO.StringWriter();
        Host.Commands.Run("show", o);
        System.IO.File.AppendAllText("/tmp/t2/explore.txt", o.ToString() + "\nLOG\n" + Log.ToString());
    }
}
