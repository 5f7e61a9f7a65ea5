using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashScreenLoadsTheLoadingScene()
    {
        using var game = new TestGame();
        game.View<SplashScreenView>();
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
}
