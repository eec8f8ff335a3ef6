using UnityEngine;
using Xunit;

public class StartTests : AppTest
{
    [Fact]
    public void SignsInAndOpensTheMainScreen()
    {
        Server.SetVersion("1.20", "0");
        SignIn();
        Open("StartScene");

        Assert.True(Until(() => ActiveScene == "MainScene"));
        Assert.True(UserCenter.IsLogined);
        Assert.Equal("1", UserCenter.UserId);
    }

    [Fact]
    public void FailedCallShowsRetryWhichStartsAgain()
    {
        Server.SetVersion("1.20", "0");
        WebRequest.ApiUrl = "http://127.0.0.1:1/";
        Open("StartScene");

        Assert.True(Until(() => Find("Retry") != null));
        Assert.Contains("网络不给力，请点击重试。", Messages());

        WebRequest.ApiUrl = Server.Url;
        Do("click Retry");
        Assert.Null(Find("Retry"));
        Assert.True(Until(() => ActiveScene == "MainScene"));
        Assert.False(UserCenter.IsLogined);
    }
}
