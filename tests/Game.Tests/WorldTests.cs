using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

// Farm, pets, hunter boss, mail and gift code, weekend event, sound: jobs 21-25 and 29.
public class WorldTests
{
    private static Dictionary<string, object> Data(object[] reply)
    {
        return (Dictionary<string, object>)reply[0];
    }

    private static List<object> List(object[] reply, string key)
    {
        return Utils.Get<List<object>>(Data(reply), key);
    }

    private static FieldData Field(object[] reply)
    {
        var field = new FieldData();
        field.ParseData(Utils.Get<Dictionary<string, object>>(Data(reply), "field"));
        return field;
    }

    private static PetInfo Detail(object[] reply)
    {
        var pet = new PetInfo();
        pet.ParsePetDetail(Data(reply));
        return pet;
    }

    // The farm screen (FarmManager.LoadMe makes it and its block and field rows from prefabs; the plant box's and the
    // seed shop's rows are prefabs too: built here as the scene holds them) loads the seeds and the fields.
    [Fact]
    public void FarmSeedsFieldsBuyPlantSpeedUpWaterAndHarvest()
    {
        using var game = new TestGame();
        game.LoginGuest();
        game.View<SoundFxController>();
        var farm = game.View<Farm.FarmManager>();
        Farm.FarmManager.prefFieldBlock = game.View<Farm.FieldBlock>().gameObject;
        Farm.FarmManager.prefField = game.View<Farm.Field>().gameObject;
        typeof(Farm.FarmManager).GetMethod("LoadDataFromServer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(farm, null);
        game.RunUntil(() => farm.lstFieldBlock != null);
        var plots = farm.lstFieldBlock.SelectMany(block => block.fields).ToList();
        Assert.Equal(new[] { 1, 2, 3, 0 }, plots.Select(f => f.fieldData.fieldId));
        var plot = plots[0];
        Assert.True(plot.fieldData.seedId < 1);

        // the seed shop's row: two seeds of the first kind, confirmed in the box (BUY_SEED)
        var seeds = (Dictionary<string, object>)List(game.Request(cb => GameService.Api.RequestLoadShopSeed(cb)), "shop")[0];
        var row = game.View<Farm.ShopSeedItem>();
        var data = new ShopSeedItemData();
        data.ParseData(seeds);
        row.InitMe(data);
        row.txtBuyQuantity.text = "2";
        row.UpdateGold(null);
        var shop = game.View<Farm.FarmShopManager>();
        shop.InitMe(farm);
        shop.UserBuySeed(row);
        game.Box.ProcessOnclick();
        Assert.True(game.LoadingBox.activeSelf);
        game.RunUntil(() => !game.LoadingBox.activeSelf);
        Assert.Equal(48, GameModel.Api.Me.Gem.Data);
        Assert.Equal(5, game.Me.FarmSeeds[1]);

        // the plant box's seed on the empty field
        var seed = game.View<Farm.ChooseSeed>();
        seed.userSeedData = new UserSeedData { seedId = 1 };
        farm.UserChooseSeed(farm.lstFieldBlock[0], plot, seed);
        game.RunUntil(() => plot.fieldData.seedId == 1);
        Assert.True(plot.fieldData.remainTime > 0);
        Assert.Equal(4, game.Me.FarmSeeds[1]);

        // Each phase: a tap offers the speed-up (a gem a minute), the box's confirm sends it and the field is ready; a tap
        // waters it. The last is harvested for gold (its reward effect is a Resources prefab, the scene's).
        long gold = game.Me.Gold;
        for (int phase = 0; phase < plot.fieldData.maxPhase; phase++)
        {
            plot.btnCommand.onClick.Invoke();
            game.Box.ProcessOnclick();
            Assert.True(game.LoadingBox.activeSelf);
            game.RunUntil(() => plot.fieldData.remainTime < 1);
            Assert.Equal(47 - phase, GameModel.Api.Me.Gem.Data);
            plot.btnCommand.onClick.Invoke();
            game.RunUntil(() => plot.fieldData.phase == phase + 1 || plot.fieldData.seedId < 1);
        }
        Assert.True(plot.fieldData.seedId < 1);
        Assert.Equal(45, game.Me.Gem);
        game.RunUntil(() => GameModel.Api.Me.Gold.Data == gold + 1000);

        // the purchasable slot (fieldId < 1) for its stars and gold (BUY_FIELD)
        var slot = plots[3];
        int price = slot.fieldData.goldRequireUpgrade;
        lock (game.Server.World.Lock)
        {
            game.Me.Star = slot.fieldData.starRequireUpgrade;
            game.Me.Gold = 20000;
            Pushes.Gold(game.Me);
        }
        game.RunUntil(() => GameModel.Api.Me.Gold.Data == 20000);
        slot.btnCommand.onClick.Invoke();
        Assert.True(game.LoadingBox.activeSelf);
        game.RunUntil(() => slot.fieldData.fieldId > 0);
        Assert.Equal(20000 - price, GameModel.Api.Me.Gold.Data);
        Assert.Equal(4, game.Me.FarmFields.Count);
    }

    // PetManager's calls: the list, break the egg, choose, feed, level up.
    [Fact]
    public void PetsListBreakEggChooseFeedAndLevelUp()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var egg = new PetInfo();
        egg.ParseData((Dictionary<string, object>)List(game.Request(cb => GameService.Api.RequestGetUserPet(cb)), "pets")[0]);
        Assert.True(egg.isEgg);
        Assert.True(egg.isActive);
        Assert.Equal(2000, egg.priceBreakEgg);

        var pet = Detail(game.Request(cb => GameService.Api.RequestBreakEgg(egg.petId, cb)));
        Assert.Equal(1, pet.level);
        Assert.Equal(5, pet.lstPetBonusInfo.Count);
        Assert.True(pet.lstPetBonusInfo[0].isActive);
        Assert.False(pet.lstPetBonusInfo[1].isActive);
        Assert.False(string.IsNullOrEmpty(pet.lstPetBonusInfo[0].title));
        game.Settle();
        Assert.Equal(3000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(1, Detail(game.Request(cb => GameService.Api.RequestActivePet(egg.petId, cb))).level);

        // GameService.RequestFeedPet: the banana is eaten (UPDATE_ITEM) for its exp.
        lock (game.Server.World.Lock)
        {
            game.Me.Pets[0].Exp = 0;
            Reward.Banana(1).Give(game.Me);
        }
        game.RunUntil(() => GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Banana)?.Quantity == 1);
        var fed = Detail(game.Request(cb => { GameService.Api.RequestFeedPet(egg.petId, cb); Assert.True(game.LoadingBox.activeSelf); }));
        Assert.False(game.LoadingBox.activeSelf);
        Assert.True(fed.currentExp >= 50);

        // GameService.RequestSubmitPetLevelUp, then the detail PetManager shows.
        lock (game.Server.World.Lock)
        {
            game.Me.Pets[0].Exp = 60;
        }
        game.Request(cb => { GameService.Api.RequestSubmitPetLevelUp(egg.petId, cb); Assert.True(game.LoadingBox.activeSelf); });
        var up = Detail(game.Request(cb => GameService.Api.RequestGetPetDetail(egg.petId, cb)));
        Assert.Equal(2, up.level);
        Assert.True(up.lstPetBonusInfo[1].isActive);
    }

    // The boss button (ButtonControler) asks for ShowSanBoss once the scene is Home; MenuView (its buttons are the
    // scene's) then sets HunterBoss, and HomeView joins the event. The join's reply goes on to build the boss screen
    // from its prefab (SanBossController.LoadMe), which the engine scenes hold, so it stops there.
    [Fact]
    public void HunterBossButtonJoinsTheEvent()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var asked = new List<UiActionName>();
        GameController.Api.AddUiActionListener(asked.Add);
        game.View<HomeView>();
        var buttons = game.View<ButtonControler>();
        game.Settle();
        GameController.Api.SetSceneState(SceneName.Spin);
        GameController.Api.IsReady = true;
        buttons.ButtonHunterBoss.onClick.Invoke();
        Assert.Equal(SceneName.Home, GameController.Api.GetSceneState());
        Assert.Equal(new[] { UiActionName.ShowSanBoss }, asked);

        GameController.Api.SetSceneState(SceneName.HunterBoss);
        var info = GameModel.Api.hunterBossEventInfo;
        game.RunUntil(() => info.LifeBossTotal > 0);
        Assert.False(string.IsNullOrEmpty(info.BossName));
        Assert.True(info.LifeBossLeft == info.LifeBossTotal);
        Assert.True(info.CostForShoot > 0 && info.CostForBreakShield > 0 && info.TimeBossLeft > 0);
        Assert.True(info.MaxDelayTarget >= info.MinDelayTarget && info.MinDelayTarget > 0);
    }

    // SanBossController needs scene objects (Cam_HunterBoss_Island), so its GameService calls and the model.
    [Fact]
    public void HunterBossShootShieldLifeRewardsAndLeaderBoard()
    {
        using var game = new TestGame();
        game.LoginGuest();
        long life = -1;
        int shield = 0;
        GameModel.Api.OnUpdateBossLife += v => life = v;
        GameModel.Api.OnEnableShield += t => shield = t;
        game.Request(cb => GameService.Api.RequestJoinHunterBoss(cb));
        var info = GameModel.Api.hunterBossEventInfo;

        // Each target allows one shot.
        lock (game.Server.World.Lock)
        {
            game.Me.Gold = 100000;
        }
        int damage = 0;
        while (shield == 0)
        {
            game.Request(cb => GameService.Api.RequestCreateTargetShootBoss(cb));
            var shot = Data(game.Request(cb => GameService.Api.RequestShootBoss(cb)));
            Assert.True(Utils.Get<int>(shot, "currentDamage") > 0);
            damage += Utils.Get<int>(shot, "currentDamage");
            Assert.Equal(damage, Utils.Get<int>(shot, "damage"));
            Assert.Equal(1, Utils.Get<int>(shot, "rank"));
            game.Settle();
            Assert.Equal(info.LifeBossTotal - damage, life);
        }
        Assert.Equal(info.LifeBossLeft, life);
        Assert.Equal(30, info.TimeShield);
        Assert.Equal(30, shield);

        long gem = game.Me.Gem;
        game.Request(cb => GameService.Api.RequestBreakShield(cb, 12));
        game.Settle();
        Assert.Equal(gem - info.CostForBreakShield, GameModel.Api.Me.Gem.Data);

        object[] board = null;
        GameModel.Api.OnHunterLeaderBoard = data => board = data;
        GameService.Api.RequestGetHunterLeaderBoard();
        game.RunUntil(() => board != null);
        Assert.Equal(damage, GameModel.Api.HunterLeaderBoard[1].DamegeHunterBoss);
        Assert.Equal(game.Me.Name, GameModel.Api.HunterLeaderBoard[1].PlayerName);
        // a board row below the medals takes its click too
        var row = game.View<ItemLeaderBoardView>();
        ItemLeaderBoardView clicked = null;
        row.InitForHunterBoss(new BasePlayerData().ParsePlayerHunterBoss(new Dictionary<string, object> { { "rank", 4 } }), r => clicked = r);
        row.MeOnclick();
        Assert.Same(row, clicked);

        Dictionary<string, object> rewards = null;
        GameModel.Api.OnRewardHunterList += data => rewards = data;
        GameService.Api.RequestListHunterItemReward();
        game.RunUntil(() => rewards != null);
        Assert.Equal(damage, Utils.Get<int>(rewards, "damage"));
    }

    // MailView with the mail box's list (nothing in the tree opens it; its rows are prefabs, built as the scene holds
    // them): a row's claim button reads the mail and gives its items.
    [Fact]
    public void MailBoxListsMailsAndReadingOneGivesItsItems()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var mailView = game.View<MailView>();
        var row = game.View<MailChildView>();
        row.PrefabItem = game.View<ImageUIHelper>().gameObject;
        row.PrefabItem.AddComponent<UnityEngine.UI.Image>();
        mailView.PrefabItem = row.gameObject;
        game.Request(cb => GameService.Api.RequestMailBox(data => { mailView.OpenMailView(data); cb(data); }));
        Assert.Equal(1, mailView.ContentRewardItem.childCount);
        var mail = mailView.ContentRewardItem.GetChild(0).GetComponent<MailChildView>();
        Assert.False(string.IsNullOrEmpty(mail.LabelTitle.text));
        Assert.Equal(2, mail.ContentRewardItem.childCount);

        mail.ButtonGetReward.onClick.Invoke();
        Assert.False(mail.ButtonGetReward.interactable);
        game.RunUntil(() => game.Box.gameObject.activeSelf);
        game.Settle();
        Assert.Equal(15000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(60, GameModel.Api.Me.CurrentSpin.Data);

        // opened again: the read mail is gone, and so is its row
        game.Request(cb => GameService.Api.RequestMailBox(data => { mailView.OpenMailView(data); cb(data); }));
        game.Advance(0.1f);
        Assert.Equal(0, mailView.ContentRewardItem.childCount);
    }

    // GiftCodeView.ClaimGiftCode → web uuc: a wrong code's reply carries a message (the view keeps its board open), a right
    // one gives gems. The view's handler then shows the message box, the scene's, so only one claim runs through it.
    [Fact]
    public void GiftCodeGivesGemsAndAWrongCodeIsRefused()
    {
        using var game = new TestGame();
        game.LoginGuest();
        string msg = null;
        WebService.Api.RequestConfirmGiftCode("NOT-A-CODE", data => msg = Utils.Get<string>(data, "msg", true));
        game.Settle();
        Assert.False(string.IsNullOrEmpty(msg));
        Assert.Equal(50, game.Me.Gem);

        var view = game.View<GiftCodeView>();
        view.InputGiftCode.text = "WELCOME";
        view.ButtonClaim.onClick.Invoke();
        game.RunUntil(() => GameModel.Api.Me.Gem.Data == 70);
        Assert.Equal(70, game.Me.Gem);
    }

    // SpinUiView's weekend button opens EventHappyWeekend from its prefab (the engine's scene content, not written here)
    // and hands it the event; the view built as the prefab holds it (its reward row too) claims the reached goals once.
    [Fact]
    public void WeekendEventOpenClaimAndTopList()
    {
        using var game = new TestGame();
        game.LoginGuest();
        lock (game.Server.World.Lock)
        {
            game.Me.Star = 15;
        }
        var view = game.View<EventHappyWeekend>();
        view.PrefabItem = game.View<ItemRewardInEventHappyWeekend>().gameObject;
        game.Request(cb => GameService.Api.OpenEvenHappyWeekend(data => { view.OpenHappyWeekendView(data); cb(data); }));
        Assert.Equal("15", view.LabelValue.text);
        var rows = Enumerable.Range(0, view.ContentRewardItem.childCount)
            .Select(i => view.ContentRewardItem.GetChild(i).GetComponent<ItemRewardInEventHappyWeekend>()).ToArray();
        Assert.Equal(4, rows.Length);
        Assert.All(rows, row => Assert.False(row.IconCheck.enabled));

        long gold = game.Me.Gold;
        int spin = game.Me.Spin;
        view.ButtonGetReward.onClick.Invoke();
        game.RunUntil(() => game.Box.gameObject.activeSelf);
        game.Settle();
        Assert.True(GameModel.Api.Me.Gold.Data > gold);
        Assert.True(GameModel.Api.Me.CurrentSpin.Data > spin);
        // the claim reloads the event: the two goals reached are checked
        Assert.Equal(new[] { true, true, false, false }, rows.Select(row => row.IconCheck.enabled));
        // a reload with fewer goals hides the rows past them
        var reply = game.Request(cb => GameService.Api.OpenEvenHappyWeekend(cb));
        List(reply, "items").RemoveRange(1, 3);
        view.InitData(reply);
        Assert.Equal(new[] { true, false, false, false }, rows.Select(row => row.gameObject.activeSelf));

        var board = view.LeaderBoardEventHappyWeekend;
        board.PrefabUserLeaderBoard = game.View<UserLeaderBoardInEventHappyWeekend>().gameObject;
        reply = game.Request(cb => GameService.Api.OpenTopHappyWeekend(data => { view.HandleOpenTopComplete(data); cb(data); }));
        var top = (Dictionary<string, object>)List(reply, "leaderboard")[0];
        Assert.Equal(1, Utils.Get<int>(top, "rank"));
        Assert.Equal(game.Me.Name, Utils.Get<string>(top, "plname"));
        Assert.Equal(15, Utils.Get<int>(top, "score"));
        // a shorter top list in the same board shows only its rows
        List(reply, "leaderboard").RemoveRange(1, 5);
        board.Init(reply);
        var content = board.ContentUserInLeaderboard;
        Assert.Single(Enumerable.Range(0, content.childCount), i => content.GetChild(i).gameObject.activeSelf);
    }

    // SoundFxController plays each sound on its one source at the volume set at that moment; a second copy of either sound
    // controller (the next scene's) gives way to the first.
    [Fact]
    public void SoundEffectsAndMusicFollowTheirVolumeSettings()
    {
        using var game = new TestGame();
        float fx = GameConfig.VolumeSoundFx;
        try
        {
            var sounds = game.View<SoundFxController>();
            var background = game.View<BackgroundSoundController>();
            sounds.PlayClickOnMenu();
            GameConfig.VolumeSoundFx = 0f;
            sounds.PlayClickOnMenu();
            Assert.Single(sounds.GetComponents<AudioSource>(), s => s.volume == 0f);

            game.View<SoundFxController>();
            game.View<BackgroundSoundController>();
            EngineLoop.Step(0.02f);
            Assert.Same(sounds, SoundFxController.Api);
            Assert.Same(background, BackgroundSoundController.instance);
        }
        finally
        {
            GameConfig.VolumeSoundFx = fx;
        }
    }
}
