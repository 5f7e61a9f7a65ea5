using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SessionTests
{
    /// <summary>
    /// The message and loading boxes the scene would hold, given to GameController in place of its lookups by tag; the
    /// message box is hidden until shown, and its message gets a Text2 of its own (the scene builder shares one Text2).
    /// </summary>
    public static MessageBoxView MessageBox(TestGame game)
    {
        var box = game.View<MessageBoxView>();
        box.txtMessage = new GameObject("txtMessage").AddComponent<Text2>();
        box.gameObject.SetActive(false);
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(GameController).GetField("_messageBox", flags).SetValue(GameController.Api, box);
        typeof(GameController).GetField("_rtLoadingBox", flags).SetValue(GameController.Api, new GameObject("LoadingBox").AddComponent<RectTransform>());
        return box;
    }

    [Fact]
    public void RequestThroughGameServicePutsItsReplyInTheModel()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // GameService.ChangeFlag -> SET_USER_FLAG -> GameModel.UpdateFlag
        game.Request(cb => GameService.Api.ChangeFlag(3, cb));
        Assert.Equal(3, GameModel.Api.Me.BaseData.CurrentFlag);
        Assert.Equal(3, game.Me.Flag);
    }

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
    public void ServerErrorShowsABoxOnlyForTheCodesItKnows()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var box = MessageBox(game);
        string taken;
        lock (game.Server.World.Lock)
        {
            taken = game.Server.World.Players.Find(p => p.IsBot).Name;
        }
        bool called = false;
        GameService.Api.ChangeNick(taken, data => called = true);
        game.RunUntil(() => box.gameObject.activeSelf);
        Assert.Equal("ID_WARNING_TEN_TON_TAI", box.txtMessage.key);
        Assert.False(called);
        Assert.Equal(0, TestGame.PendingCommands);

        // A code that CHANGE_NICK does not map shows nothing.
        box.OnCloseClicked();
        GameController.Api.IsReady = false;
        lock (game.Server.World.Lock)
        {
            game.Me.Session.SendError("CHANGE_NICK", 1009, "Unknown");
        }
        game.RunUntil(() => GameController.Api.IsReady);
        game.Settle();
        Assert.False(box.gameObject.activeSelf);
    }

    [Fact]
    public void LogoutDisconnectsWithoutTheDisconnectBoxAndLoadsLoading()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var me = game.Me;
        var box = MessageBox(game);
        GameController.Api.Logout();
        Assert.Equal("Loading", game.RequestedLevel);
        game.RunUntil(() =>
        {
            lock (game.Server.World.Lock)
            {
                return me.Session == null;
            }
        });
        game.Advance(0.5f);
        Assert.False(box.gameObject.activeSelf);
        Assert.Null(GameModel.Api.LoginToken);
    }

    [Fact]
    public void LostConnectionShowsTheDisconnectBoxAndReconnectLogsInAgain()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var me = game.Me;
        var box = MessageBox(game);
        game.RequestedLevel = null;
        game.Server.DropConnections();
        game.RunUntil(() => box.gameObject.activeSelf);
        Assert.True(box.DisConnectObj.activeSelf);

        // The box's button: GameController.OnReconnect.
        box.ProcessOnclick();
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
