using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.torlabex;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Leaderboards, news, profile, VIP and the server's pushes.</summary>
public class SocialTests
{
    private static Dictionary<string, object> Data(object[] reply)
    {
        return (Dictionary<string, object>)reply[0];
    }

    // A second player's action on the server: a bot attacks my island item from its own session.
    private static Player BotAttacks(TestGame game, int itemType)
    {
        Player bot;
        lock (game.Server.World.Lock)
        {
            bot = game.Server.World.Players.Find(p => p.IsBot);
            bot.AttackTarget = game.Me.Id;
        }
        new Session(game.Server.World, line => { }) { Player = bot }.Dispatch("SBATTACK", Params.D("itemtyp", itemType));
        return bot;
    }

    [Fact]
    public void LeaderBoardsRankWorldAndFriendsAndARowOpensThatPlayersIsland()
    {
        using var game = new TestGame();
        game.LoginGuest();
        Player star;
        lock (game.Server.World.Lock)
        {
            // a stranger with the most stars tops the world board but is no friend
            star = game.Server.World.NewPlayer();
            star.Name = "Star Player";
            star.Star = 9;
            star.Levels[(int)ItemType.Ship] = 3;
            game.Server.World.Players.Find(p => p.IsBot).Star = 5;
        }

        // LeaderBoardView.WorldOnclick / FriendOnclick send these while the boards are not cached
        game.Request(cb => GameService.Api.RequestGetWorldLeaderBoard(cb));
        game.Request(cb => GameService.Api.RequestGetFriendLeaderBoard(cb));
        var world = GameModel.Api.WorldLeaderBoard;
        var friends = GameModel.Api.FriendLeaderBoard;
        Assert.Equal(7, world.Count);
        Assert.Equal("Star Player", world[1].PlayerName);
        Assert.Equal(9, world[1].Star.Data);
        Assert.Equal("Bot 1", world[2].PlayerName);
        Assert.Equal(6, friends.Count);
        Assert.Equal("Bot 1", friends[1].PlayerName);
        Assert.DoesNotContain(friends.Values, p => p.PlayerName == "Star Player");

        // tapping the first row: ItemLeaderBoardView.MeOnclick -> LeaderBoardView.ElementOnclick, which the board hands
        // each row (private: the board's list is built after WorldOnclick shows the scene's loading box)
        var home = game.View<HomeView>();
        var board = game.View<LeaderBoardView>();
        var row = game.View<ItemLeaderBoardView>();
        game.Settle();
        GameController.Api.IsReady = true;
        var onClick = (Action<ItemLeaderBoardView>)Delegate.CreateDelegate(typeof(Action<ItemLeaderBoardView>), board,
            typeof(LeaderBoardView).GetMethod("ElementOnclick", BindingFlags.Instance | BindingFlags.NonPublic));
        row.Init(1, world[1], onClick);
        Assert.Equal("Star Player", row.NameText.text);
        row.MeOnclick();
        Assert.Equal(star.Id, GameModel.Api.AttackPlayer.Enemy.PlayerId);
        Assert.Equal(3, GameModel.Api.AttackPlayer.Enemy.LevelShip);
        Assert.Equal(SceneName.ViewSpace, GameController.Api.GetSceneState());
        // HomeView shows that player's island on the attack screen
        var island = home.AttackIslandUi.AttackIsland;
        game.RunUntil(() => !home.AttackIslandUi.LoadingIsland.enabled);
        Assert.True(island.gameObject.activeSelf);
        var built = Enumerable.Range(0, island.HolderItem.childCount).Select(i => island.HolderItem.GetChild(i).name);
        Assert.Equal(new[] { "p_fly_3(Clone)" }, built); // the ship of level 3
    }

    // ResourceUtils: an avatar re-pointed (a reused row: player A, then B, whose picture another row asked for first)
    // keeps the picture it was given last; GameResource: a picture asked for again loads from its cached copy.
    [Fact]
    public void AvatarKeepsThePictureItWasGivenLastAndLoadsAgainFromTheCache()
    {
        using var game = new TestGame();
        string url = game.Server.BaseUrl + "/bundles/", b = url + "boss";
        var other = new GameObject("row").AddComponent<RawImage>();
        var image = new GameObject("avatar").AddComponent<RawImage>();
        var sprite = new GameObject("steal avatar").AddComponent<SpriteRenderer>();
        other.SetTextureFromUrl(b);
        image.SetTextureFromUrl(url + "farm");
        sprite.SetTextureFromUrl(url + "gacha", 0.2f);
        bool done = false, again = false;
        GameResource.Api.LoadTextureFile(url + "island1", (texture, u) => done = true);
        image.SetTextureFromUrl(b);
        sprite.SetTextureFromUrl(b, 0.2f);
        game.RunUntil(() => other.texture != null); // b's download
        Sprite shown = sprite.sprite;
        game.RunUntil(() => done); // after the older pictures' downloads
        Assert.Same(other.texture, image.texture);
        Assert.Same(shown, sprite.sprite);
        GameResource.Api.LoadTextureFile(b, (texture, u) => again = true);
        game.RunUntil(() => again);
    }

    [Fact]
    public void NewsListAPushedNewsItemAndItsAlert()
    {
        using var game = new TestGame();
        game.LoginGuest();
        Assert.Empty(GameModel.Api.News);
        var alert = game.View<NewsAlertView>();
        NewsInfo pushed = null;
        GameModel.Api.OnNewsUpdate += n => pushed = n;

        // another player attacks me on the server: UPDATE_NEWS reaches the model and the alert
        Player bot = BotAttacks(game, (int)ItemType.House);
        game.RunUntil(() => pushed != null);
        Assert.Equal(bot.Name, pushed.PlayerName);
        Assert.Equal("ATTACK_DESTROY", pushed.NewsKey);
        Assert.Same(pushed, GameModel.Api.News[0]);
        Assert.True(GameModel.Api.IsNewsNotify());
        Assert.True(alert.gameObject.activeSelf);
        Assert.Equal(bot.Name, alert.NameText.text);
        Assert.Equal(GameUtils.GetTextNewsInfo(pushed), alert.InfoText.text);
        game.Advance(7);
        Assert.False(alert.gameObject.activeSelf);

        // the list (NewsView.Init sends GET_NEWS while the news are not loaded)
        GameModel.Api.News = null;
        game.Request(cb => GameService.Api.RequestGetNews(cb));
        Assert.Single(GameModel.Api.News);
        Assert.Equal(bot.Name, GameModel.Api.News[0].PlayerName);
        Assert.Equal("ATTACK_DESTROY", GameModel.Api.News[0].NewsKey);
    }

    [Fact]
    public void ProfileChangesFlagSkyBoxAndLanguage()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var nameTag = game.View<IslandNameTagView>();

        // FlagListView.ChangeFlag (a FlagItemView click): GameService.ChangeFlag's SET_USER_FLAG reply into the model
        FlagInfo flag = GameModel.Api.Config.lstFlagInfo[2];
        game.Request(cb => GameService.Api.ChangeFlag(flag.id, cb));
        Assert.Equal(flag.id, GameModel.Api.Me.BaseData.CurrentFlag);
        Assert.Equal(GameUtils.GetFlagImage(flag.id), nameTag.FlagImage.NameTexUi);
        Assert.Equal(flag.id, game.Me.Flag);
        // the tag leaves with its scene: a later flag change no longer reaches it
        UnityEngine.Object.Destroy(nameTag.gameObject);
        game.Settle();
        game.Request(cb => GameService.Api.ChangeFlag(GameModel.Api.Config.lstFlagInfo[1].id, cb));
        Assert.Equal(GameUtils.GetFlagImage(flag.id), nameTag.FlagImage.NameTexUi);

        // a destroyed profile no longer follows the gold
        var profile = game.View<ProfileView>();
        UnityEngine.Object.Destroy(profile.gameObject);
        game.Advance(0.1f);
        GameModel.Api.Me.Gold.Data = 777;
        Assert.NotEqual("777", profile.GoldText.text);

        // MenuView.AvatarOnclick lists the sky boxes; pressing one's icon (a Button with an ImageUIHelper) picks it
        var list = (List<object>)Data(game.Request(cb => GameService.Api.RequestGetSkyboxBackground(cb)))["lnsk"];
        Assert.Equal(3, list.Count);
        var chooser = game.View<ChangeSkyBox>();
        chooser.IconPrefab.AddComponent<Image>();
        chooser.IconPrefab.AddComponent<ImageUIHelper>();
        chooser.IconPrefab.AddComponent<Button>();
        chooser.CreateIconBackground(new List<SkyBoxData> { new SkyBoxData { id = 3, nameSkybox = "skybox_3" } });
        chooser.Content.GetChild(0).GetComponent<Button>().onClick.Invoke();
        game.RunUntil(() => TestGame.PendingCommands == 0);
        Assert.Equal(3, game.Me.SkyBox);
        list = (List<object>)Data(game.Request(cb => GameService.Api.RequestGetSkyboxBackground(cb)))["lnsk"];
        Assert.Equal(true, ((Dictionary<string, object>)list[2])["isactive"]);

        // pressing a ShowLocalize flag (a Button with a RawImage): every Text2 redraws and the choice is kept
        var languages = game.View<ShowLocalize>();
        languages.FlagPrefab.AddComponent<RawImage>();
        languages.FlagPrefab.AddComponent<Button>();
        languages.CreateFlag();
        var text = new GameObject("label").AddComponent<Text2>();
        text.SetLocalize("ID_DA_CAP_NHAP_XONG");
        Assert.Equal("Updated.", text.text);
        // the player had picked another language (no texts here), then picks "my"
        LanguageManager.api.SetLocale("xx");
        PlayerPrefs.SetString("PrefsKeyHasLocalizeDefault", "xx");
        Assert.Equal("ID_DA_CAP_NHAP_XONG", text.text);
        languages.Content.GetChild(LanguageManager.api.GetLocales().IndexOf("my")).GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Updated.", text.text);
        Assert.Equal("my", PlayerPrefs.GetString("PrefsKeyHasLocalizeDefault"));
    }

    [Fact]
    public void VipReflectionAndSuperVipShieldFromTheHeaderBar()
    {
        using var game = new TestGame();
        game.LoginGuest();
        game.View<SoundFxController>();
        var header = game.View<BaseInfoView>();
        game.Settle();
        Assert.False(header.FlectButton.gameObject.activeSelf);
        header.FlectOnclick();
        Assert.Equal(0, TestGame.PendingCommands);
        lock (game.Server.World.Lock)
        {
            // the server player is a super VIP for a day (UPDATE_VIP tells the client)
            game.Me.VipId = 2;
            game.Me.VipEnd = DateTime.UtcNow.AddDays(1);
            Pushes.Vip(game.Me);
        }
        game.RunUntil(() => GameModel.Api.Me.IsVip());
        game.Settle();
        Assert.True(header.FlectButton.gameObject.activeSelf);
        Assert.Equal(2, GameModel.Api.Me.ActiveFlectStatus);

        // the reflection: VIP_ACTIVE_REFLECTION, then the UPDATE_ACTIVE_REFLECTION push
        header.FlectOnclick();
        game.RunUntil(() => GameModel.Api.Me.TimeFlect > 0);
        Assert.Equal(1, GameModel.Api.Me.ActiveFlectStatus);
        Assert.Equal("btn_vip_shield_on", header.FlectButton.NameTexUi);
        lock (game.Server.World.Lock)
        {
            Assert.Equal(1, game.Me.ReflectionStatus());
        }

        // the super-VIP shield counts down once opened; a second click is ignored meanwhile
        Assert.True(header.ObjShieldSuperVipEnable.interactable);
        header.ShieldVipOnClick();
        game.RunUntil(() => !GameModel.Api.Me.BaseData.IsHaveShieldVip);
        Assert.False(header.ObjShieldSuperVipEnable.interactable);
        Assert.False(header.ObjShieldSuperVipDisable.activeSelf);
        game.Advance(0.5f);
        Assert.InRange(header.ImgSuperVipShield.fillAmount, 0.9f, 1f);
        DateTime end = game.Me.ShieldVipEnd;
        header.ShieldVipOnClick();
        Assert.Equal(0, TestGame.PendingCommands);
        Assert.Equal(end, game.Me.ShieldVipEnd);

        // once the countdown has run out the disabled icon shows and a click asks again
        game.Advance(28800, 60);
        Assert.True(header.ObjShieldSuperVipDisable.activeSelf);
        lock (game.Server.World.Lock)
        {
            game.Me.ShieldVipEnd = DateTime.UtcNow;
        }
        header.ShieldVipOnClick();
        Assert.Equal(1, TestGame.PendingCommands);
        game.Settle();

        // a header made after a GPI that carries a running countdown counts from the GPI's time
        GameController.Api.HandleGetInfoComplete = () => { };
        SmartfoxServerClient.Api.Send("GPI", new object[0]);
        game.RunUntil(() => GameModel.Api.Me.BaseData.TimeShieldVipCurrent > 0);
        header = game.View<BaseInfoView>();
        game.Advance(0.5f);
        Assert.InRange(header.ImgSuperVipShield.fillAmount, 0.9f, 1f);
    }

    [Fact]
    public void TrialVipMissionCountsLikeAndShareThenGivesVip()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var header = game.View<BaseInfoView>();
        var mission = game.View<MissionView>();
        game.Settle();
        lock (game.Server.World.Lock)
        {
            game.Me.Invites = Player.RequireInvite;
        }

        // MissionView.Init asks QUEST_TRIAL_VIP: the quest is open, the header shows its button
        var quest = Data(game.Request(cb => GameService.Api.RequestGetMission(cb)));
        Assert.Equal(0L, quest["finishQuest"]);
        Assert.True(header.TrialVipObj.activeSelf);
        mission.Init();
        game.RunUntil(() => mission.gameObject.activeSelf);
        Assert.False(mission.ShareObj.activeSelf);

        // Facebook like and share: MissionView.LikeOnclick -> GameController.LikeFacebook, and GameController.ShareFacebook
        mission.LikeOnclick();
        GameController.Api.ShareFacebook("share");
        game.RunUntil(() => game.Me.Likes == 1 && game.Me.Shares == 1);
        quest = Data(game.Request(cb => GameService.Api.RequestGetMission(cb)));
        Assert.Equal(1L, quest["totalLike"]);
        Assert.Equal(1L, quest["totalShare"]);
        Assert.Equal(1L, quest["finishQuest"]);
        mission.Init();
        game.RunUntil(() => mission.gameObject.activeSelf);
        Assert.True(mission.ShareObj.activeSelf && mission.LikeObj.activeSelf);

        mission.SubmitMission();
        game.RunUntil(() => GameController.Api.GetUiAction() == UiActionName.CloseMission);
        Assert.False(header.TrialVipObj.activeSelf);
        Assert.True(GameModel.Api.Me.IsVip());
        Assert.True(game.Me.IsVip());
    }

    [Fact]
    public void FirstPurchaseGiftShowsItsRewardsAndWhetherItCanBeClaimed()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var gift = game.View<FirstGiftView>();
        gift.Init();
        game.RunUntil(() => gift.gameObject.activeSelf);
        Assert.EndsWith("day(s) of VIP", gift.VipDes.text);
        Assert.EndsWith("spins", gift.SpinDes.text);
        Assert.True(gift.CloseObj.activeSelf);
        Assert.Equal(LanguageManager.api.GetKey("ID_NAP_NGAY"), gift.ButtonText.text);
        gift.GoShopOnclick();
        Assert.Equal(UiActionName.ShowCashShopGem, GameController.Api.GetUiAction());

        // a first payment (GemContainerView's card, web bg): the server confirms the first charge, the spin screen's
        // first-pay mark goes, and the gift can be claimed
        var spinUi = game.View<SpinUiView>();
        game.Settle();
        WebService.Api.PaymentByCard("CARD-1000-0001", data => { });
        game.RunUntil(() => GameModel.Api.Me.IsFirstPay);
        Assert.False(spinUi.FirstPayObj.activeSelf);
        Assert.Equal(UiActionName.ShowFirstGift, GameController.Api.GetUiAction());
        gift = game.View<FirstGiftView>();
        gift.Init();
        game.RunUntil(() => gift.gameObject.activeSelf);
        Assert.False(gift.CloseObj.activeSelf);
        Assert.Equal(LanguageManager.api.GetKey("ID_NHAN"), gift.ButtonText.text);
    }

    [Fact]
    public void ServerPushesReachTheModel()
    {
        using var game = new TestGame();
        game.LoginGuest();

        // UINF: another player breaks my ship
        lock (game.Server.World.Lock)
        {
            game.Me.Levels[(int)ItemType.Ship] = 2;
        }
        BotAttacks(game, (int)ItemType.Ship);
        game.RunUntil(() => GameModel.Api.Me.BaseData.GetStatus(ItemType.Ship) == ItemStatus.Broken);
        Assert.Equal(2, GameModel.Api.Me.BaseData.GetLevel(ItemType.Ship));
        Assert.True(GameModel.Api.IsIslandNotify());

        bool mail = false;
        GameModel.Api.OnMailNotify += () => mail = true;
        lock (game.Server.World.Lock)
        {
            Player me = game.Me;
            me.Gold = 7777;
            me.Gem = 88;
            me.Spin = 12;
            me.Ticket = 4;
            me.Shield = 2;
            me.FreeCard = 3;
            me.SpecialItems[1] = 2;
            Pushes.Gold(me);
            Pushes.Gem(me);
            Pushes.Spin(me);
            Pushes.Ticket(me);
            Pushes.Shield(me);
            Pushes.FreeCard(me);
            Pushes.Items(me);
            me.VipId = 1;
            me.VipEnd = DateTime.UtcNow.AddDays(1);
            Pushes.Vip(me);
            me.ActiveReflection = 1;
            me.ReflectionEnd = DateTime.UtcNow.AddHours(1);
            Pushes.Reflection(me);
            me.Session.Send("ON_NOTIFY_MAIL", null);
        }
        game.RunUntil(() => mail);
        PlayerInfo model = GameModel.Api.Me;
        Assert.Equal(7777, model.Gold.Data);
        Assert.Equal(88, model.Gem.Data);
        Assert.Equal(12, model.CurrentSpin.Data);
        Assert.Equal(4, model.Ticket);
        Assert.Equal(2, model.Shield.Data);
        Assert.Equal(3, model.FreeDailyBonus.Data);
        Assert.Equal(2, model.GetQuantityItem(1));
        Assert.True(model.IsVip());
        Assert.Equal(1, model.BaseData.VipId);
        Assert.Equal(1, model.ActiveFlectStatus);
        Assert.True(model.TimeFlect > 0);
    }
}
