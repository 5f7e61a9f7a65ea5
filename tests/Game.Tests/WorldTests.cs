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

    // Sends a request that the server refuses: its message box shows and the callback never runs.
    private static void Refused(TestGame game, System.Action<System.Action<object[]>> send)
    {
        var box = SessionTests.MessageBox(game);
        bool called = false;
        send(data => called = true);
        game.RunUntil(() => box.gameObject.activeSelf);
        game.Settle();
        Assert.False(called);
    }

    // The scene's loading box, given to GameController in place of its lookup by tag (as SessionTests.MessageBox).
    private static void LoadingBox()
    {
        typeof(GameController).GetField("_rtLoadingBox", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(GameController.Api, new GameObject("LoadingBox").AddComponent<RectTransform>());
    }

    // FarmManager's and FarmShopManager's calls, parsed as their handlers parse them.
    [Fact]
    public void FarmSeedsFieldsPlantBuyWaterHarvestSpeedUpAndBuyAField()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
        var seed = new UserSeedData();
        seed.ParseData((Dictionary<string, object>)List(game.Request(cb => GameService.Api.RequestGetUserSeed(cb)), "items")[0]);
        Assert.Equal(1, seed.seedId);
        Assert.Equal(3, seed.currentQuantity);
        var fields = List(game.Request(cb => GameService.Api.RequestGetUserField(cb)), "items").Select(x =>
        {
            var f = new FieldData();
            f.ParseData((Dictionary<string, object>)x);
            return f;
        }).ToList();
        Assert.Equal(new[] { 1, 2, 3, 0 }, fields.Select(f => f.fieldId));
        Assert.True(fields[0].seedId < 1);

        var bought = Data(game.Request(cb => GameService.Api.RequestBuySeed(1, 2, cb)));
        Assert.Equal(5, Utils.Get<int>(bought, "currentQuantity"));
        game.Settle();
        Assert.Equal(48, GameModel.Api.Me.Gem.Data);

        var planted = Field(game.Request(cb => GameService.Api.RequestPlantSeed(1, seed.seedId, cb)));
        Assert.Equal(1, planted.seedId);
        Assert.True(planted.remainTime > 0);
        Assert.Equal(4, game.Me.FarmSeeds[1]);

        // Each phase: speed up (a gem a minute), then water; the last phase is harvested for gold.
        long gold = game.Me.Gold;
        FieldData field = planted;
        for (int phase = 0; phase < field.maxPhase; phase++)
        {
            game.Request(cb => GameService.Api.RequestSpeedUpField(1, cb));
            var reply = game.Request(cb => GameService.Api.RequestActionOnField(1, cb));
            field = Field(reply);
            Assert.Equal(phase < field.maxPhase - 1 ? "" : "item_gold", Utils.Get<string>(Data(reply), "icon"));
        }
        Assert.True(field.seedId < 1);
        game.Settle();
        Assert.Equal(45, GameModel.Api.Me.Gem.Data);
        Assert.Equal(gold + 1000, GameModel.Api.Me.Gold.Data);

        lock (game.Server.World.Lock)
        {
            game.Me.Star = 10;
            game.Me.Gold = 20000;
        }
        var slots = List(game.Request(cb => GameService.Api.RequestBuyField(cb)), "items");
        Assert.Equal(4, Utils.Get<int>((Dictionary<string, object>)slots[0], "fieldId"));
        Assert.Equal(0, Utils.Get<int>((Dictionary<string, object>)slots[1], "fieldId"));
        game.Settle();
        Assert.Equal(5000, GameModel.Api.Me.Gold.Data);
    }

    [Fact]
    public void FarmRefusesSeedsWithoutGemsAndActionsOnFieldsThatAreNotReady()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
        Refused(game, cb => GameService.Api.RequestBuySeed(3, 1000, cb));
        Assert.Equal(50, game.Me.Gem);
        Assert.Equal(3, game.Me.FarmSeeds[1]);
        // An empty field can't be watered; a growing one can't be planted again or harvested.
        Refused(game, cb => GameService.Api.RequestActionOnField(1, cb));
        game.Request(cb => GameService.Api.RequestPlantSeed(1, 1, cb));
        Refused(game, cb => GameService.Api.RequestPlantSeed(1, 1, cb));
        Refused(game, cb => GameService.Api.RequestActionOnField(1, cb));
        // A seed not owned, and a field slot without the stars for it.
        Refused(game, cb => GameService.Api.RequestPlantSeed(2, 2, cb));
        Refused(game, cb => GameService.Api.RequestBuyField(cb));
        Assert.Equal(3, game.Me.FarmFields.Count);
        Assert.Equal(2, game.Me.FarmSeeds[1]);
    }

    // PetManager's calls: the list, break the egg, choose, feed (no banana first), level up.
    [Fact]
    public void PetsListBreakEggChooseFeedAndLevelUp()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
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
        Assert.Equal(1, Detail(game.Request(cb => GameService.Api.RequestGetPetDetail(egg.petId, cb))).level);
        Assert.Equal(1, Detail(game.Request(cb => GameService.Api.RequestActivePet(egg.petId, cb))).level);

        // No banana: ec 1003, the Banana box, no callback.
        Refused(game, cb => GameService.Api.RequestFeedPet(egg.petId, cb));
        lock (game.Server.World.Lock)
        {
            game.Me.Pets[0].Exp = 0;
            Reward.Banana(1).Give(game.Me);
        }
        var fed = game.Request(cb => GameService.Api.RequestFeedPet(egg.petId, cb));
        Assert.Equal(50, Utils.Get<int>(Data(fed), "exp"));
        Assert.True(Detail(fed).currentExp >= 50);
        game.Settle();
        var banana = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Banana);
        Assert.True(banana == null || banana.Quantity == 0);

        Refused(game, cb => GameService.Api.RequestSubmitPetLevelUp(egg.petId, cb));
        lock (game.Server.World.Lock)
        {
            game.Me.Pets[0].Exp = 60;
        }
        var up = Detail(game.Request(cb => GameService.Api.RequestSubmitPetLevelUp(egg.petId, cb)));
        Assert.Equal(2, up.level);
        Assert.True(up.lstPetBonusInfo[1].isActive);
    }

    // SanBossController needs scene objects (Cam_HunterBoss_Island), so its GameService calls and the model.
    [Fact]
    public void HunterBossJoinShootShieldLifeRewardsAndLeaderBoard()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
        long life = -1;
        int shield = 0;
        GameModel.Api.OnUpdateBossLife += v => life = v;
        GameModel.Api.OnEnableShield += t => shield = t;

        game.Request(cb => GameService.Api.RequestJohnHunterBoss(cb));
        var info = GameModel.Api.hunterBossEventInfo;
        Assert.False(string.IsNullOrEmpty(info.BossName));
        Assert.True(info.LifeBossTotal > 0 && info.LifeBossLeft == info.LifeBossTotal);
        Assert.True(info.CostForShoot > 0 && info.CostForBreakShield > 0 && info.TimeBossLeft > 0);
        Assert.True(info.MaxDelayTarget >= info.MinDelayTarget && info.MinDelayTarget > 0);

        // A shot with no target is refused; each target allows one shot.
        Refused(game, cb => GameService.Api.RequestShootBoss(cb));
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

        GameService.Api.RequestGetHunterLeaderBoard();
        game.RunUntil(() => GameModel.Api.HunterLeaderBoard != null);
        Assert.Equal(damage, GameModel.Api.HunterLeaderBoard[1].DamegeHunterBoss);
        Assert.Equal(game.Me.Name, GameModel.Api.HunterLeaderBoard[1].PlayerName);

        Dictionary<string, object> rewards = null;
        GameModel.Api.OnRewardHunterList += data => rewards = data;
        GameService.Api.RequestListHunterItemReward();
        game.RunUntil(() => rewards != null);
        Assert.Equal(damage, Utils.Get<int>(rewards, "damage"));
    }

    // GameService.RequestMailBox (MailView's data) and MailChildView.GetRewardFormMail's UserReadMail.
    [Fact]
    public void MailBoxListsMailsAndItsItemsAreGivenOnce()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
        var mail = (Dictionary<string, object>)List(game.Request(cb => GameService.Api.RequestMailBox(cb)), "mails")[0];
        int id = Utils.Get<int>(mail, "id");
        Assert.False(string.IsNullOrEmpty(Utils.Get<string>(mail, "title_loc_id")));
        Assert.NotNull(Utils.Get<List<object>>(mail, "title_loc_param"));
        Assert.Equal(2, Utils.Get<List<object>>(mail, "items").Count);

        game.Request(cb => GameService.Api.UserReadMail(id, cb));
        game.Settle();
        Assert.Equal(15000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(60, game.Me.Spin);
        Refused(game, cb => GameService.Api.UserReadMail(id, cb));
        Assert.Equal(15000, game.Me.Gold);
        Assert.Empty(List(game.Request(cb => GameService.Api.RequestMailBox(cb)), "mails"));
    }

    // GiftCodeView.ClaimGiftCode → web uuc: a right code gives gems once and closes the board.
    [Fact]
    public void GiftCodeGivesGemsOnceAndAWrongCodeKeepsTheBoardOpen()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
        var box = SessionTests.MessageBox(game);
        var view = game.View<GiftCodeView>();
        view.InputGiftCode.text = "NOT-A-CODE";
        view.ButtonClaim.onClick.Invoke();
        game.RunUntil(() => box.gameObject.activeSelf);
        Assert.True(view.gameObject.activeSelf);
        Assert.Equal(50, game.Me.Gem);

        box.OnCloseClicked();
        view.InputGiftCode.text = "WELCOME";
        view.ButtonClaim.onClick.Invoke();
        game.RunUntil(() => !view.gameObject.activeSelf);
        game.Settle();
        Assert.Equal(70, GameModel.Api.Me.Gem.Data);

        // The same code again: refused, the board stays open.
        box.OnCloseClicked();
        view.OpenGiftCodeView();
        view.ButtonClaim.onClick.Invoke();
        game.RunUntil(() => box.gameObject.activeSelf);
        Assert.True(view.gameObject.activeSelf);
        Assert.Equal(70, game.Me.Gem);
    }

    // EventHappyWeekend's calls: open, claim (reached goals once), the top list.
    [Fact]
    public void WeekendEventOpenClaimAndTopList()
    {
        using var game = new TestGame();
        game.LoginGuest();
        LoadingBox();
        Refused(game, cb => GameService.Api.CliamRewardHappyWeekend(1, cb));
        lock (game.Server.World.Lock)
        {
            game.Me.Star = 15;
        }
        var open = Data(game.Request(cb => GameService.Api.OpenEvenHappyWeekend(cb)));
        Assert.Equal(15, Utils.Get<int>(open, "value"));
        int eventType = Utils.Get<int>(open, "eventType");
        var items = Utils.Get<List<object>>(open, "items").Cast<Dictionary<string, object>>().ToList();
        Assert.Equal(4, items.Count);
        Assert.NotNull(Utils.Get<string>(items[0], "title_loc_param"));
        Assert.All(items, x => Assert.Equal(0, Utils.Get<int>(x, "status")));

        long gold = game.Me.Gold;
        int spin = game.Me.Spin;
        game.Request(cb => GameService.Api.CliamRewardHappyWeekend(eventType, cb));
        game.Settle();
        Assert.True(GameModel.Api.Me.Gold.Data > gold);
        Assert.True(game.Me.Spin > spin);
        open = Data(game.Request(cb => GameService.Api.OpenEvenHappyWeekend(cb)));
        Assert.Equal(new[] { 1, 1, 0, 0 }, Utils.Get<List<object>>(open, "items").Select(x => Utils.Get<int>((Dictionary<string, object>)x, "status")));
        Refused(game, cb => GameService.Api.CliamRewardHappyWeekend(eventType, cb));

        var top = (Dictionary<string, object>)List(game.Request(cb => GameService.Api.OpenTopHappyWeekend(cb)), "leaderboard")[0];
        Assert.Equal(1, Utils.Get<int>(top, "rank"));
        Assert.Equal(game.Me.Name, Utils.Get<string>(top, "plname"));
        Assert.Equal(15, Utils.Get<int>(top, "score"));
    }

    // SoundFxController plays at GameConfig.VolumeSoundFx; the music takes VolumeSoundBackground; one of each.
    [Fact]
    public void SoundEffectsAndMusicFollowTheirVolumeSettings()
    {
        using var game = new TestGame();
        float fx = GameConfig.VolumeSoundFx, music = GameConfig.VolumeSoundBackground;
        try
        {
            GameConfig.VolumeSoundBackground = 0.4f;
            var sounds = game.View<SoundFxController>();
            var background = game.View<BackgroundSoundController>();
            Assert.Same(sounds, SoundFxController.Api);
            Assert.Same(background, BackgroundSoundController.instance);
            Assert.Equal(0.4f, background.Background.volume);
            Assert.Equal(0.4f, background.BackgroundHunterBoss.volume);

            GameConfig.VolumeSoundFx = 0.3f;
            sounds.PlayClickOnMenu();
            Assert.Single(sounds.GetComponents<AudioSource>(), s => s.volume == 0.3f);
            GameConfig.VolumeSoundFx = 0f;
            sounds.PlayClickOnMenu();
            Assert.Single(sounds.GetComponents<AudioSource>(), s => s.volume == 0f);

            // A second copy (the next scene's) gives way to the first.
            game.View<SoundFxController>();
            game.View<BackgroundSoundController>();
            EngineLoop.Step(0.02f);
            Assert.Same(sounds, SoundFxController.Api);
            Assert.Same(background, BackgroundSoundController.instance);
        }
        finally
        {
            GameConfig.VolumeSoundFx = fx;
            GameConfig.VolumeSoundBackground = music;
        }
    }
}
