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
    public void GuestLoginLoadsEveryConfigAndReachesTheTutorial()
    {
        using var game = new TestGame();
        game.LoginGuest();
        Assert.Equal("Tutorial", game.RequestedLevel);
        Assert.Equal(3, GameModel.Api.Islands.Data.Count);
        Assert.NotEmpty(GameModel.Api.Config.lstFlagInfo);
        Assert.NotNull(GameModel.Api.ShopItem);
        Assert.NotNull(GameModel.Api.ServiceConfig);
        Assert.Equal(5000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(game.Me.Name, GameModel.Api.Me.BaseData.PlayerName);
    }
}
