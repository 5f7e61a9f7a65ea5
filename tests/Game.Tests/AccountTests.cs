/*
 * Drives the account flows through the game's own views: Facebook sign-in, registration, name and
 * password login, the tutorial's naming step, friend invites and linking a guest to Facebook. Each
 * test makes its own TestGame in a using block. Buttons are pressed by invoking their onClick
 * event, which in the stub calls the listeners at once. RunUntil then waits for the visible
 * outcome, such as a requested level or a box shown again. Results are checked both on the client
 * (GameModel, GameConfig, boxes) and on the server's player record through game.Me or
 * game.Server.World.
 */
using System.Collections.Generic;
using com.torlabex;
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
        // Starts with no Facebook session, so the button has to sign in rather than reuse one.
        NativeToolkit.FacebookLogout();
        var loading = OpenLoginBox(game);
        loading.ButtonFacebook.onClick.Invoke();
        // The end of the login chain is the level request, so the test waits on that and not on
        // any single reply.
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal("Tutorial", game.RequestedLevel);
        Assert.False(GameModel.Api.Config.isPlayAsGuest);
        Assert.Equal(FB.TestUserId, game.Me.FacebookId);
        Assert.False(game.Me.IsGuest);
    }

    // WebServiceController.Login: a failed request still raises OnLoginCompleted.
    [Fact]
    public void WebServiceControllerLoginReportsAFailedRequest()
    {
        // The test makes no assertion. It passes only if RunUntil sees completed become true, that
        // is, only if OnLoginCompleted is raised.
        using var game = new TestGame();
        var controller = new GameObject("ws").AddComponent<WebServiceController>();
        bool completed = false;
        controller.OnLoginCompleted += response => completed = true;
        controller.Login("token");
        game.RunUntil(() => completed);
    }

    // The Loading scene's chain up to the first-run login box.
    private static LoadingView OpenLoginBox(TestGame game)
    {
        // Returns the view, not a box, so callers read the login inputs or ObjBoxRegister from it.
        var loading = game.View<LoadingView>();
        game.RunUntil(() => !loading.ObjLaodingStatus.activeSelf);
        return loading;
    }

    /// <summary>
    /// Fills the three inputs without pressing the button, so a test can change the retype between
    /// presses.
    /// </summary>
    private static BoxRegister OpenRegister(TestGame game, string name, string pass, string retype)
    {
        var box = OpenLoginBox(game).ObjBoxRegister;
        box.InputUserName.text = name;
        box.InputPass.text = pass;
        box.InputReTypePass.text = retype;
        return box;
    }

    // BoxRegister's button: the new account's reply goes on through LoadingView to the account login (web lbunap).
    [Fact]
    public void RegisteredAccountLogsIn()
    {
        using var game = new TestGame();
        var box = OpenRegister(game, "ann", "secret", "secret");
        box.ButtonRegister.onClick.Invoke();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal("Tutorial", game.RequestedLevel);
        // On success the register box is hidden.
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal("ann", game.Me.UserName);
        Assert.False(game.Me.IsGuest);
        // no choice is kept for an account: the login box comes back on the next start
        Assert.False(GameModel.Api.Config.HasChooseAccountType);
    }

    // LoadingView's login button: a wrong password goes back to the login box, the right one logs in.
    [Fact]
    public void LoginButtonTakesTheNameAndPassword()
    {
        using var game = new TestGame();
        // The account is seeded straight into the server's world, under World.Lock as every other
        // access to World in these tests is.
        lock (game.Server.World.Lock)
        {
            var account = game.Server.World.NewPlayer();
            account.UserName = "cat";
            account.Password = "secret";
        }
        var loading = OpenLoginBox(game);
        loading.InputUserName.text = "cat";
        loading.InputPassword.text = "wrong";
        loading.ButtonLogin.onClick.Invoke();
        // The login box is hidden at once by the click, before any reply. The wait below then sees
        // it return on the refusal.
        Assert.False(loading.ObjBoxLogin.activeSelf);
        game.RunUntil(() => loading.ObjBoxLogin.activeSelf);
        Assert.Null(game.RequestedLevel);

        loading.InputPassword.text = "secret";
        loading.ButtonLogin.onClick.Invoke();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal("cat", game.Me.UserName);
    }

    // A kept Facebook choice whose session the web login refuses: the chain shows the login box, not the same login.
    [Fact]
    public void RefusedLoginOfTheKeptChoiceShowsTheLoginBox()
    {
        using var game = new TestGame();
        // A Facebook choice is marked as kept, and a token the web login refuses is set through
        // reflection as the current session.
        GameModel.Api.Config.HasChooseAccountType = true;
        typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, new AccessToken("|stale", ""));
        var loading = game.View<LoadingView>();
        game.RunUntil(() => !loading.ObjLaodingStatus.activeSelf);
        NativeToolkit.FacebookLogout();
        Assert.True(loading.ObjBoxLogin.activeSelf);
        Assert.Null(game.RequestedLevel);
    }

    [Fact]
    public void RegisterRefusesAMismatchedRetypeAndATakenName()
    {
        using var game = new TestGame();
        // "secrte" differs from "secret", so the check on the client refuses before anything is
        // sent.
        var box = OpenRegister(game, "bob", "secret", "secrte");
        box.ButtonRegister.onClick.Invoke();
        Assert.True(game.Box.TextObj.activeSelf);
        Assert.Equal(LanguageManager.api.GetKey("ID_SERVICE_ERR_PASSWORD_AND_CONFIRM_PASSWORD_NOT_MATCH"), game.Box.txtMessage.text);
        // The refused name is not stored in GameConfig.
        Assert.NotEqual("bob", GameConfig.UserName);
        game.Settle();
        lock (game.Server.World.Lock)
        {
            // No server player named bob proves the mismatch never reached the server. Making bob
            // here then turns the second attempt into a taken name.
            Assert.Null(game.Server.World.Players.Find(p => p.UserName == "bob"));
            game.Server.World.NewPlayer().UserName = "bob";
        }

        // the server's refusal is shown and the box stays
        game.Box.gameObject.SetActive(false);
        box.InputReTypePass.text = "secret";
        box.ButtonRegister.onClick.Invoke();
        game.RunUntil(() => game.Box.gameObject.activeSelf);
        Assert.Equal("This user name is taken", game.Box.txtMessage.text);
        Assert.True(box.gameObject.activeSelf);
        Assert.Null(game.RequestedLevel);
    }

    [Fact]
    public void TutorialNamesThePlayerFinishesAndGoesHome()
    {
        using var game = new TestGame();
        game.LoginGuest();
        EngineLoop.UnloadScene();
        // Cleared so the later wait sees only the level the tutorial asks for.
        game.RequestedLevel = null;
        var view = game.View<TutorialView>();
        game.Advance(0.1f);
        view.BoxInputName.ButtonAutoGenName.onClick.Invoke();
        // The generated name arrives later, and it must be one of the server's RandomNames.
        game.RunUntil(() => view.BoxInputName.userName.text != "");
        string name = view.BoxInputName.userName.text;
        Assert.Contains(name, GameServer.Player.RandomNames);

        view.manageTut.ButtonNext.onClick.Invoke();
        // Confirming stores the name both in the client's base data and on the server's player.
        view.BoxInputName.ButtonConfirm.onClick.Invoke();
        game.RunUntil(() => !view.BoxInputName.gameObject.activeSelf);
        Assert.Equal(name, GameModel.Api.Me.BaseData.PlayerName);
        Assert.Equal(name, game.Me.Name);

        view.manageTut.ButtonNext.onClick.Invoke();
        view.manageTut.ButtonNext.onClick.Invoke();
        // Two more Next presses end the tutorial, which requests Home and clears the first-time
        // flag on both sides.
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
        game.BuildBoxes();
        var view = game.View<TutorialView>();
        game.Advance(0.1f);
        // Confirming with the name left empty shows the message box, sends no command and keeps
        // the name box open.
        view.BoxInputName.ButtonConfirm.onClick.Invoke();
        Assert.True(game.Box.TextObj.activeSelf);
        Assert.Equal(0, TestGame.PendingCommands);
        Assert.True(view.BoxInputName.gameObject.activeSelf);
        // The server's nick change count stays 0.
        Assert.Equal(0, game.Me.NickChanges);
    }

    // InviteFriendView lists the invitable friends (web, then the Graph API); inviting them: FB.AppRequest, then the web
    // call that counts them.
    [Fact]
    public void InviteFriendsAsksForTheListAndCountsTheInvitesOnTheServer()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // Logs in to Facebook inside the init callback, so a session exists before the view asks
        // for the friend list.
        NativeToolkit.FacebookInit(() => NativeToolkit.FacebookLogin(data => { }));
        var view = game.View<InviteFriendView>();
        view.CellViewPrefab = game.View<FriendItemView>(); // the list's row prefab, the scene's
        game.Settle();
        game.RunUntil(() => !game.LoadingBox.activeSelf);
        view.Start(); // the list loaded again, as a cancelled invite does: each friend once
        game.Settle();
        // Two rows after the list was loaded twice shows that reloading does not add each friend
        // again.
        Assert.Equal(2, view.GetNumberOfCells(view.Scroller));
        // an invite with no one selected sends nothing and frees the buttons
        view.OnSelectAllClick();
        view.OnInviteFriendClick();
        view.OnSelectAllClick();
        view.OnInviteFriendClick(); // every friend selected
        // Two invites counted on the server matches the two friends listed.
        game.RunUntil(() => game.Me.Invites == 2);
        game.Settle();
        Assert.False(game.LoadingBox.activeSelf);
    }

    [Fact]
    public void LinkingAGuestToFacebookKeepsTheAccountForFacebookLogins()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // The player is kept so the checks after linking and after the next login refer to the
        // same server account.
        var me = game.Me;
        NativeToolkit.FacebookLogout();
        var view = game.View<InviteFriendView>();
        // Cleared so the wait sees the Loading level that the logout after linking asks for.
        game.RequestedLevel = null;
        // The scene's confirm box's yes: InviteFriendView.ConfirmLoginFacebook -> web linkAccount -> LinkFacebook -> Logout.
        view.ConfirmLoginFacebook();
        game.RunUntil(() => game.RequestedLevel != null);
        Assert.Equal("Loading", game.RequestedLevel);
        Assert.Equal(FB.TestUserId, me.FacebookId);
        Assert.False(me.IsGuest);

        // The scene is unloaded and LoadingView is opened again to act as the next start. The
        // Facebook login there must land on the linked account's PlayerId, not on a new player.
        EngineLoop.UnloadScene();
        game.RequestedLevel = null;
        game.View<LoadingView>();
        game.RunUntil(() => game.RequestedLevel != null);
        game.Settle();
        Assert.Equal(me.Id, GameModel.Api.Me.BaseData.PlayerId);
    }
}
