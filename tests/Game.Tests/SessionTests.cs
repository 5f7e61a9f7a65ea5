using System.Reflection;
using UnityEngine;
using Xunit;

public class SessionTests
{
    // A request through GameService with its reply in the model: SocialTests.ProfileChangesFlagSkyBoxAndLanguage.

    [Fact]
    public void SecondSendOfAPendingCommandIsDropped()
    {
        using var game = new TestGame();
        game.LoginGuest();
        GameService.Api.RequestSubmitTutorial(3, 1);
        GameService.Api.RequestSubmitTutorial(3, 2);
        game.Settle();
        Assert.Equal(1, game.Me.Tutorials[3]);
        // Once answered, the command may be sent again.
        GameService.Api.RequestSubmitTutorial(3, 2);
        game.Settle();
        Assert.Equal(2, game.Me.Tutorials[3]);
    }

    [Fact]
    public void ServerErrorSkipsTheCallbackAndShowsNothingForCodesItDoesNotMap()
    {
        using var game = new TestGame();
        game.LoginGuest();
        string name = game.Me.Name;
        string taken;
        lock (game.Server.World.Lock)
        {
            taken = game.Server.World.Players.Find(p => p.IsBot).Name;
        }
        bool called = false;
        // 1002 (name taken) shows the scene's message box, which is not there: the loop logs the throw.
        GameService.Api.ChangeNick(taken, data => called = true);
        game.RunUntil(() => GameController.Api.IsReady);
        game.Advance(0.2f);
        Assert.False(called);
        Assert.Equal(name, GameModel.Api.Me.BaseData.PlayerName);
        Assert.Equal(name, game.Me.Name);

        // A code that CHANGE_NICK does not map shows nothing, so the handler returns and the command is answered.
        GameController.Api.IsReady = false;
        lock (game.Server.World.Lock)
        {
            game.Me.Session.SendError("CHANGE_NICK", 1009, "Unknown");
        }
        game.RunUntil(() => GameController.Api.IsReady);
        Assert.Equal(0, TestGame.PendingCommands);
        Assert.False(called);
    }

    [Fact]
    public void LogoutClosesTheSessionResetsTheModelAndLoadsLoading()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var me = game.Me;
        GameController.Api.Logout();
        Assert.Equal("Loading", game.RequestedLevel);
        Assert.Null(GameModel.Api.LoginToken);
        game.RunUntil(() =>
        {
            lock (game.Server.World.Lock)
            {
                return me.Session == null;
            }
        });
    }

    [Fact]
    public void LostConnectionRunsTheDisconnectHandlingAndReconnectLogsInAgain()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var me = game.Me;
        game.RequestedLevel = null;
        game.Server.DropConnections();
        // SmartfoxServerClient.OnConnectionLost, then GameController.OnServerDisconnect shows the scene's disconnect box
        // (not there here); the loss itself loads nothing.
        game.RunUntil(() =>
        {
            lock (game.Server.World.Lock)
            {
                return me.Session == null;
            }
        });
        game.Advance(0.2f);
        Assert.Null(game.RequestedLevel);

        // The disconnect box's button calls GameController.OnReconnect.
        typeof(GameController).GetMethod("OnReconnect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameController.Api, null);
        Assert.Equal("Loading", game.RequestedLevel);
        EngineLoop.UnloadScene();
        game.RequestedLevel = null;
        game.View<LoadingView>();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal(me.Id, GameModel.Api.Me.BaseData.PlayerId);
        lock (game.Server.World.Lock)
        {
            Assert.NotNull(me.Session);
        }
    }
}
