/*
 * Opens About from the main menu and checks the version text and the window sliding to the screen
 * centre. Close or Escape then unloads AboutScene within 1.2 s, but an Escape within a second of
 * the last key press is ignored.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AboutTests : AppTest
{
    [Fact]
    public void MenuOpensTheVersionBoxWhichClosesAndUnloads()
    {
        Open("MainScene");
        OpenFromMenu("About");

        Assert.Equal("AboutScene", ActiveScene);
        Assert.Equal("Ver. " + Helper.g_version, TextOf("About Window/Version"));
        Wait(1.1f);
        Assert.Equal(Screen.width / 2f, Find("About Window").transform.position.x, 1);
        Do("click About Window/Close");
        Wait(1.2f);
        Assert.False(SceneManager.GetSceneByName("AboutScene").IsValid());
    }

    [Fact]
    public void EscapeClosesItOnlyASecondAfterTheLastKey()
    {
        Open("MainScene");
        OpenFromMenu("About");
        Wait(1.1f);

        // Marking a key press now puts the first Escape inside that one-second window, so the
        // scene stays open.
        Helper.LastPressKeyboardTime = Time.realtimeSinceStartup;
        Do("key Escape");
        Wait(1.2f);
        Assert.True(SceneManager.GetSceneByName("AboutScene").IsValid());
        Do("key Escape");
        Wait(1.2f);
        Assert.False(SceneManager.GetSceneByName("AboutScene").IsValid());
    }
}
