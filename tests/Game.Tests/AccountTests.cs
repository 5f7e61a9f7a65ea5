using System.Collections.Generic;
using Facebook.Unity;
using InviteFriend;
using UnityEngine;
using Xunit;

public class AccountTests
{
    [Fact]
    public void FacebookButtonSignsInThroughTheStandInAndWebL()
    {
        using var game = new TestGame();
        NativeToolkit.FacebookLogout();
        var loading = OpenLoginBox(game);
        loading.ButtonFacebook.onClick.Invoke();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal("Tutorial", game.RequestedLevel);
        Assert.False(GameModel.Api.Config.isPlayAsGuest);
        Assert.Equal(FB.TestUserId, game.Me.FacebookId);
        Assert.False(game.Me.IsGuest);
    }

    // The Loading scene's chain up to the first-run login box.
    private static LoadingView OpenLoginBox(TestGame game)
    {
        var loading = game.View<LoadingView>();
        game.RunUntil(() => !loading.ObjLaodingStatus.activeSelf);
        return loading;
    }

    private static BoxRegister OpenRegister(TestGame game, string name, string pass, string retype)
    {
        var box = OpenLoginBox(game).ObjBoxRegister;
        box.InputUserName.text = name;
        box.InputPass.text = pass;
        box.InputReTypePass.text = retype;
        return box;
    }

    [Fact]
    public void RegisteredAccountLogsInWithItsPassword()
    {
        using var game = new TestGame();
        var box = OpenRegister(game, "ann", "secret", "secret");
        box.ButtonRegister.onClick.Invoke();
        game.Settle();
        lock (game.Server.World.Lock)
        {
            Assert.NotNull(game.Server.World.Players.Find(p => p.UserName == "ann" && p.Password == "secret"));
        }
        // LoadingView.LoginToWebService's account path: LoginGameThoughtAcc with the names BoxRegister kept.
        Dictionary<string, object> reply = null;
        WebService.Api.LoginGameThoughtAcc(GameConfig.UserName, GameConfig.Password, data => reply = data, (value, note) => { });
        game.RunUntil(() => reply != null);
        Assert.Equal("", reply["msg"]);
        Assert.Equal("ann", reply["un"]);
        Assert.NotNull(reply["wst"]);
    }

    [Fact]
    public void RegisterRefusesAMismatchedRetype()
    {
        using var game = new TestGame();
        var box = OpenRegister(game, "bob", "secret", "secrte");
        // The refusal shows the scene's message box, which is not there.
        Record.Exception(() => box.Register());
        Assert.NotEqual("bob", GameConfig.UserName);
        game.Settle();
        lock (game.Server.World.Lock)
        {
            Assert.Null(game.Server.World.Players.Find(p => p.UserName == "bob"));
        }
    }

    [Fact]
    public void TutorialNamesThePlayerFinishesAndGoesHome()
    {
        using var game = new TestGame();
        game.LoginGuest();
        EngineLoop.UnloadScene();
        game.RequestedLevel = null;
        var view = game.View<TutorialView>();
        game.Advance(0.1f);
        view.BoxInputName.ButtonAutoGenName.onClick.Invoke();
        game.RunUntil(() => view.BoxInputName.userName.text != "");
        string name = view.BoxInputName.userName.text;
        Assert.Contains(name, GameServer.Player.RandomNames);

        view.manageTut.ButtonNext.onClick.Invoke();
        view.BoxInputName.ButtonConfirm.onClick.Invoke();
        game.RunUntil(() => !view.BoxInputName.gameObject.activeSelf);
        Assert.Equal(name, GameModel.Api.Me.BaseData.PlayerName);
        Assert.Equal(name, game.Me.Name);

        view.manageTut.ButtonNext.onClick.Invoke();
        view.manageTut.ButtonNext.onClick.Invoke();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal("Home", game.RequestedLevel);
        Assert.False(GameModel.Api.Me.IsFirstTimeEnterGame);
        Assert.Equal(0, game.Me.FirstTimeEnterGame);
    }

    [Fact]
    public void TutorialRefusesAnEmptyName()
    {
        using var game = new TestGame();
        game.LoginGuest();
        EngineLoop.UnloadScene();
        var view = game.View<TutorialView>();
        game.Advance(0.1f);
        // The refusal shows the scene's message box, which is not there.
        Record.Exception(() => view.BoxInputName.ButtonConfirm.onClick.Invoke());
        Assert.Equal(0, TestGame.PendingCommands);
        Assert.True(view.BoxInputName.gameObject.activeSelf);
        Assert.Equal(0, game.Me.NickChanges);
    }

    [Fact]
    public void InviteFriendsAsksForTheListAndCountsTheInvitesOnTheServer()
    {
        using var game = new TestGame();
        game.LoginGuest();
        NativeToolkit.FacebookInit(() => NativeToolkit.FacebookLogin(data => { }));
        // InviteFriendView shows the scene's loading box before each step, so its calls are made here:
        // WebService.GetInvitableFriend, then FB.AppRequest for the chosen ids and WebService.InviteFriend with its result.
        Dictionary<string, object> reply = null;
        WebService.Api.GetInvitableFriend("", data => reply = data);
        game.RunUntil(() => reply != null);
        Assert.Equal("1", reply["irif"].ToString());

        reply = null;
        FB.AppRequest("Sawra Yarzar", new[] { "invitable-1", "invitable-2" }, null, null, null, "_", "Sawra Yarzar",
            result => WebService.Api.InviteFriend(result.RawResult, true, data => reply = data));
        game.RunUntil(() => reply != null);
        Assert.Equal(2, game.Me.Invites);
        Assert.Equal("1", reply["hiafr"].ToString());
    }

    [Fact]
    public void LinkingAGuestToFacebookKeepsTheAccountForFacebookLogins()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var me = game.Me;
        NativeToolkit.FacebookLogout();
        var view = game.View<InviteFriendView>();
        game.RequestedLevel = null;
        // The scene's confirm box's yes: InviteFriendView.ConfirmLoginFacebook -> web linkAccount -> LinkFacebook -> Logout.
        view.ConfirmLoginFacebook();
        game.RunUntil(() => game.RequestedLevel != null);
        Assert.Equal("Loading", game.RequestedLevel);
        Assert.Equal(FB.TestUserId, me.FacebookId);
        Assert.False(me.IsGuest);

        EngineLoop.UnloadScene();
        game.RequestedLevel = null;
        game.View<LoadingView>();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal(me.Id, GameModel.Api.Me.BaseData.PlayerId);
    }
}
