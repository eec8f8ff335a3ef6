/*
 * Drives ARTestScene with typed plane and gravity commands, then checks the Pos Info step text and
 * the placed frame. A first plane reports step1. About two seconds of unbroken level gravity then
 * place one Placed Frame copy under AR Point Cloud, at the camera's position, with the camera's
 * yaw and a 180-degree turn about z.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ARTests : AppTest
{
    static string Pos => TextOf("Pos Info");

    static Transform Camera => Find("AR Camera").transform;

    /// <summary>
    /// Sets gravity straight down. For example, Wait(2.1f) runs ceil(126 - 0.001) = 126 frames.
    /// </summary>
    void Level(float seconds)
    {
        Do("gravity 0 -1 0");
        Wait(seconds);
    }

    [Fact]
    public void FirstPlaneUnlocksTheLevelCheckAndTwoLevelSecondsPlaceThePrefabAtTheCamera()
    {
        Open("ARTestScene");
        Camera.position = new Vector3(0.1f, 1.5f, 0.2f);
        Camera.rotation = Quaternion.Euler(0, 30, 0);
        Do("plane 0 0 1");
        Assert.Equal("Count: 1", TextOf("Log Info"));
        Assert.Equal("step1 OK", Pos);

        Level(2.1f);
        Assert.Equal("OK", Pos);
        Transform placed = Find("Placed Frame(Clone)").transform;
        Assert.Equal("AR Point Cloud", placed.parent.name);
        Assert.True((Camera.position - placed.position).magnitude < 1e-4f);
        Assert.Equal(new Vector3(0, 30, 180), Round(placed.eulerAngles));
    }

    [Fact]
    public void NoPlacementBeforeAPlaneOrWhenTiltedAndLaterPlanesOnlyCount()
    {
        Open("ARTestScene");
        Level(3);
        Assert.Equal("", Pos);

        Do("plane 0 0 1");
        // 1.5 s of level, one tilted frame, then 1.5 s more still leaves step1, so the level time
        // must be unbroken.
        Level(1.5f);
        Do("gravity 0.1 -0.99 0");
        Player.Frame();
        Level(1.5f);
        Assert.Equal("step1 OK", Pos);
        // A y of -0.97 with no x tilt does not count as level: 2.5 s of it leave step1 unchanged.
        Do("gravity 0 -0.97 0");
        Wait(2.5f);
        Assert.Equal("step1 OK", Pos);

        Level(2.1f);
        Assert.Equal("OK", Pos);
        Do("plane 1 0 1");
        Level(3);
        Assert.Equal("Count: 2", TextOf("Log Info"));
        Assert.Equal("OK", Pos);
        Assert.Equal(1, SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Transform>()).Count(t => t.name == "Placed Frame(Clone)"));
    }

    static Vector3 Round(Vector3 v) => new Vector3(System.MathF.Round(v.x), System.MathF.Round(v.y), System.MathF.Round(v.z));
}
