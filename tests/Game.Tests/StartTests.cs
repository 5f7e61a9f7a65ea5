/*
 * Start-up tests: each builds a fresh TestGame and drives the splash screen, a guest login, or two
 * queued web calls, then checks which scene is asked for, what the client model and the server
 * player hold, and that a throwing callback does not block the next call.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashScreenLoadsTheLoadingScene()
    {
        using var game = new TestGame();
        game.View<SplashScreenView>();
        // RequestedLevel stays null until the engine's level request sets it, so this waits for
        // the splash's first scene change.
        game.RunUntil(() => game.RequestedLevel != null);
        Assert.Equal("Loading", game.RequestedLevel);
    }

    [Fact]
    public void GuestLoginRegistersThePushIdAndReachesTheTutorial()
    {
        // the load chain's files: ModelTests.LoadChainParsesEveryDataFileIntoWhatTheViewsRead
        using var game = new TestGame();
        game.LoginGuest();
        Assert.Equal("Tutorial", game.RequestedLevel);
        // LoadingView.SendMyID -> WebService.RegisterPushNotification (web rpn)
        Assert.NotEqual("", game.Me.PushId);
        Assert.Equal(5000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(game.Me.Name, GameModel.Api.Me.BaseData.PlayerName);
    }

    // WebService: a reply whose callback throws still lets the next queued call go out.
    [Fact]
    public void WebCallAfterAThrowingCallbackIsSent()
    {
        using var game = new TestGame();
        string url = game.Server.BaseUrl + "/ws";
        object msg = null;
        // This callback throws; the identical call queued behind it must still go out and get its
        // reply.
        WebService.Api.CallWebService(url, data => throw new System.InvalidOperationException(), new ParamInfo("sm", "l"));
        WebService.Api.CallWebService(url, data => msg = data["msg"], new ParamInfo("sm", "l"));
        game.RunUntil(() => msg != null);
        Assert.Equal("ID_LOGIN_FAIL", msg);
    }
}
