/*
 * Drives the feedback form through the test host by opening it from the menu, typing into its
 * fields, submitting and reading the messages shown. One test follows the successful path until
 * the form's scene unloads. The other checks the length rules, then a sign-in from another device,
 * then an unreachable server. That order matters because each later submit reuses the text already
 * typed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FeedbackTests : AppTest
{
    [Fact]
    public void MenuOpensTheFormWhichSendsAndCloses()
    {
        Open("MainScene");
        OpenFromMenu("Feedback");
        Assert.Equal("FeedbackScene", ActiveScene);

        Do("type Feedback Window/Content 好用");
        Do("type Feedback Window/Contact 12345");
        Do("click Submit");
        Assert.True(Until(() => Shows("发送成功,我们会尽快与您取得联系")));
        Do("click Feedback Window/Close");
        Wait(1.2f);
        // The wait gives the close time to finish, after which GetSceneByName returns an invalid
        // scene.
        Assert.False(SceneManager.GetSceneByName("FeedbackScene").IsValid());
    }

    [Fact]
    public void ShortFieldsRefusalsAndNetworkErrorsShowTheirMessages()
    {
        StartSignedIn();
        OpenFromMenu("Feedback");

        Do("type Feedback Window/Content 好");
        Do("type Feedback Window/Contact 1");
        Do("click Submit");
        // Only the content message appears although the contact is also one character, so a
        // content that is too short stops the check before the contact is looked at.
        Assert.Equal(new[] { "请填写反馈信息" }, Messages());
        Do("type Feedback Window/Content 好用");
        Do("type Feedback Window/Contact 1234");
        Do("click Submit");
        // Two characters pass the content check, but a contact of four digits still fails; five
        // digits pass further down.
        Assert.Contains("请填写联系方式", Messages());

        SignInElsewhere();
        Do("type Feedback Window/Contact 12345");
        Do("click Submit");
        Assert.True(Until(() => Shows("此账号已在其它设备登录，请重新登录")));
        // Pointing the API at port 1 on the loopback address makes the next submit fail with the
        // network message.
        WebRequest.ApiUrl = "http://127.0.0.1:1/";
        Do("click Submit");
        Assert.True(Until(() => Shows("网络不给力，请稍后再试。")));
    }
}
