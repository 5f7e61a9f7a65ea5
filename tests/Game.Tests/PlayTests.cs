using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Spin, attack, steal, build and My Space on the stand-in server. The wheel slot is the server's pick.
/// </summary>
public class PlayTests
{
    private static object[] Spin(TestGame game, SpinValue slot)
    {
        game.NextPick(10, (int)slot);
        // what SpinView.OnMouseDown sends a second after the press (its Start needs the wheel's "SpinAnimation" child)
        return game.Request(cb => GameService.Api.RequestSpin(cb));
    }

    private static void GiveItem(TestGame game, SpecialItemType type)
    {
        lock (game.Server.World.Lock)
        {
            game.Me.SpecialItems[(int)type] = 1;
            Pushes.Items(game.Me);
        }
        game.RunUntil(() => GameModel.Api.Me.GetSpecialItemByType(type) != null);
    }

    private static Player Server(TestGame game, int id)
    {
        lock (game.Server.World.Lock)
        {
            return game.Server.World.FindPlayer(id);
        }
    }

    private static void SetGold(TestGame game, Player player, long gold)
    {
        lock (game.Server.World.Lock)
        {
            player.Gold = gold;
        }
    }

    [Fact]
    public void SpinGoldSpinsAndShieldSlots()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // the wheel (its animated "SpinAnimation" child is the scene's): a press and release spins once, and the gold
        // slot's effect plays and makes the wheel ready again
        game.View<SoundFxController>();
        var wheel = game.View<SpinView>();
        new GameObject("SpinAnimation").AddComponent<Animator>().transform.SetParent(wheel.transform);
        game.Settle();
        GameController.Api.SetSceneState(SceneName.Spin);
        GameController.Api.IsReady = true;
        game.NextPick(10, (int)SpinValue.Money5K);
        wheel.OnMouseDown();
        wheel.OnMouseUp();
        Assert.False(GameController.Api.IsReady);
        game.RunUntil(() => GameController.Api.IsReady);
        Assert.Equal(10000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(49, GameModel.Api.Me.CurrentSpin.Data);
        Assert.Equal(10000, game.Me.Gold);

        Spin(game, SpinValue.Spins);
        Assert.Equal(53, GameModel.Api.Me.CurrentSpin.Data);
        Assert.Equal(53, game.Me.Spin);

        Spin(game, SpinValue.Defend);
        Assert.Equal(1, GameModel.Api.Me.Shield.Data);
        Assert.True(GameModel.Api.IsPlusShield);
        Assert.Equal(52, GameModel.Api.Me.CurrentSpin.Data);
        Assert.Equal(1, game.Me.Shield);

        // with tickets on but the plain wheel shown (its ticket wheel not opened), the 50K slot pays coins and frees
        // the wheel
        GameConfig.IsHaveTicket = true;
        GameController.Api.IsReady = true;
        game.NextPick(10, (int)SpinValue.Money50K);
        wheel.OnMouseDown();
        wheel.OnMouseUp();
        game.RunUntil(() => GameController.Api.IsReady);
        Assert.Equal(60000, GameModel.Api.Me.Gold.Data);
    }

    [Fact]
    public void SpinAttackAndStealSlotsPickTheirTargets()
    {
        using var game = new TestGame();
        game.LoginGuest();

        Spin(game, SpinValue.Attack);
        Assert.Equal(game.Me.AttackTarget, GameModel.Api.AttackPlayer.Enemy.PlayerId);
        Assert.Equal(game.Me.AttackTarget, GameModel.Api.RandomEnemy.PlayerId);
        Assert.False(GameModel.Api.AttackPlayer.IsX2);
        Assert.True(GameModel.Api.Me.isFirstSpinAttack);

        Spin(game, SpinValue.Steal);
        Assert.Equal(game.Me.StealTargets, GameModel.Api.StealPlayer.Enemys.Select(e => e.PlayerId));
        Assert.Equal(3, GameModel.Api.StealPlayer.Enemys.Count);
        Assert.False(GameModel.Api.StealPlayer.IsLucky);
        Assert.True(GameModel.Api.Me.isFirstSpinSteal);
        Assert.Equal(48, GameModel.Api.Me.CurrentSpin.Data);
    }

    [Fact]
    public void SupportItemPickedOnSpinUiViewDecidesTheSpin()
    {
        using var game = new TestGame();
        game.LoginGuest();
        GiveItem(game, SpecialItemType.Steal);
        GiveItem(game, SpecialItemType.X2);
        var ui = game.View<HomeView>().SpinUi;
        game.Settle();
        // the wheel's screen: HomeView shows the panel with the player's items
        GameController.Api.SetSceneState(SceneName.Spin);
        Assert.True(ui.gameObject.activeSelf);
        Assert.Equal("X1", ui.StealText.text);
        GameController.Api.IsReady = true;

        // a Steal item forces the steal slot whatever the wheel would give, and is used up
        ui.StealOnclick();
        Assert.Equal(SpecialItemType.Steal, GameModel.Api.CurrentItemSelect);
        Assert.Equal((int)SpinValue.Steal, Spin(game, SpinValue.Money1K)[0]);
        // UPDATE_ITEM: the used-up item's pick is dropped (SpinUiView.OnItemsChange), so the next spin is a plain one
        game.RunUntil(() => GameModel.Api.CurrentItemSelect == SpecialItemType.None);
        Assert.Equal(string.Empty, ui.StealText.text);
        Assert.Null(GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Steal));
        Assert.Equal(0, game.Me.SpecialItems[(int)SpecialItemType.Steal]);

        // X2 doubles the gold; a second tap on a picked item drops the pick
        ui.X2Onclick();
        ui.X2Onclick();
        Assert.Equal(SpecialItemType.None, GameModel.Api.CurrentItemSelect);
        ui.X2Onclick();
        Assert.Equal(SpecialItemType.X2, GameModel.Api.CurrentItemSelect);
        Spin(game, SpinValue.Money5K);
        Assert.Equal(15000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(15000, game.Me.Gold);
    }

    [Fact]
    public void NoSpinsLeftSendsNoSpin()
    {
        using var game = new TestGame();
        game.LoginGuest();

        // SpinView.OnMouseDown with no spins offers the spin shop instead of spinning
        var spin = game.View<SpinView>();
        GameController.Api.SetSceneState(SceneName.Spin);
        GameController.Api.IsReady = true;
        GameModel.Api.Me.SetSpin(0);
        spin.OnMouseDown();
        Assert.True(game.Box.gameObject.activeSelf);
        Assert.True(game.Box.SpinObj.activeSelf);
        Assert.Equal(0, TestGame.PendingCommands);
        Assert.Equal(0, GameModel.Api.Me.CurrentSpin.Data);
    }

    [Fact]
    public void FreeSpinsComeBackWithTheRegenTime()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // full at login: no countdown; the refill period is the server's
        Assert.True(GameModel.Api.Me.GetTimerFreeSpin() < 0);
        Assert.Equal(Player.TimeRegenSpin, GameModel.Api.Me.TotalTimeFreeSpin);

        // two regen periods gone by on the server: twice the config's FreeSpin back, as the client counts, one spent
        lock (game.Server.World.Lock)
        {
            game.Me.Spin = 10;
            game.Me.SpinRegenFrom = DateTime.UtcNow.AddSeconds(-2 * Player.TimeRegenSpin - 10);
        }
        Spin(game, SpinValue.Money1K);
        Assert.Equal(10 + 2 * GameModel.Api.Config.FreeSpin - 1, GameModel.Api.Me.CurrentSpin.Data);
    }

    [Fact]
    public void AttackPickedItemBreaksIt()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var home = game.View<HomeView>();
        game.Settle();
        lock (game.Server.World.Lock)
        {
            game.Server.World.Players.Where(p => p.IsBot).ToList().ForEach(bot => bot.Levels[(int)ItemType.House] = 2);
        }
        Spin(game, SpinValue.Attack);
        Player target = Server(game, game.Me.AttackTarget);

        // SpinView.RotateFinish on the attack slot: HomeView opens the attack screen
        GameController.Api.SetSceneState(SceneName.Attack, UiActionName.HideAllUi);
        var view = home.AttackIslandUi;
        Assert.True(view.gameObject.activeSelf);
        Assert.Equal(UiActionName.HideAllUi, GameController.Api.GetUiAction());
        // the rival's island loads; the shot's animation event (AttackAnim.AnimGunAttackInitEffect) hits the house, which
        // the rival's data from before the shot (ifixho 0) shows as destroyed
        game.RunUntil(() => !view.LoadingIsland.enabled);
        Assert.Equal("p_build_2(Clone)", view.AttackIsland.HolderItem.GetChild(0).name);
        view.HouseOnclick();
        game.Settle();
        view.AnimGunAttackInitEffect();
        game.Advance(0.1f);
        Assert.Equal(0, view.AttackIsland.HolderItem.childCount);

        Assert.Equal(AttackStatus.Normal, GameModel.Api.AttackPlayer.Status);
        Assert.Equal(55000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(50000, GameModel.Api.Me.GetDifGold());
        lock (game.Server.World.Lock)
        {
            Assert.Equal((int)ItemStatus.Broken, target.Statuses[(int)ItemType.House]);
            Assert.Equal(game.Me.Id, target.Enemies[0]);
            Assert.Equal(55000, game.Me.Gold);
        }
    }

    [Fact]
    public void AttackOnAShieldTakesTheHitAndPaysLess()
    {
        using var game = new TestGame();
        game.LoginGuest();
        Spin(game, SpinValue.Attack);
        Player target = Server(game, game.Me.AttackTarget);
        lock (game.Server.World.Lock)
        {
            target.Shield = 1;
            target.Levels[(int)ItemType.Ship] = 2;
        }
        game.Request(cb => GameService.Api.RequestSubmitAttack((int)ItemType.Ship, cb));
        Assert.Equal(AttackStatus.Shield, GameModel.Api.AttackPlayer.Status);
        Assert.Equal(15000, GameModel.Api.Me.Gold.Data);
    }

    [Fact]
    public void AttackTargetChangesFromFriendsNearbyAndRevenge()
    {
        using var game = new TestGame();
        game.LoginGuest();
        Spin(game, SpinValue.Attack);
        GameModel.Api.AttackPlayer.IsX2 = true;
        lock (game.Server.World.Lock)
        {
            game.Me.Enemies.Add(3);
            game.Server.World.FindPlayer(4).Latitude = 1;
            game.Server.World.FindPlayer(5).Latitude = 0.01;
        }

        // the lists the FriendListView, RevengeListView and NeighborListView rows (prefabs) are made from
        game.Request(cb => GameService.Api.RequestGetFriend(cb));
        Assert.Equal(game.Me.Friends, GameModel.Api.Me.FriendList.Keys);
        game.Request(cb => GameService.Api.RequestRevengeList(cb));
        Assert.Equal(new[] { 3 }, GameModel.Api.Me.RevengeList.Keys);
        var near = (Dictionary<string, object>)game.Request(cb => GameService.Api.RequestGetNeighbor(cb, 0, 0.02f))[0];
        var nearest = new EnemyData((Dictionary<string, object>)Utils.Get<List<object>>(near, "list_near_by")[0]);
        Assert.Equal(5, nearest.PlayerId);
        Assert.InRange(nearest.Distance, 1.0f, 1.3f);

        // a row's click (ElementOnclick): GATTACK with the list's number
        foreach (var (id, list) in new[] { (2, 1), (3, 2), (5, 3) })
        {
            game.Request(cb => GameService.Api.RequestChangeAttack(id, cb, list));
            Assert.Equal(id, GameModel.Api.AttackPlayer.Enemy.PlayerId);
            Assert.Equal(id, game.Me.AttackTarget);
        }
        Assert.True(GameModel.Api.AttackPlayer.IsX2);
        game.Request(cb => GameService.Api.RequestSubmitAttack((int)ItemType.Tree, cb));
        lock (game.Server.World.Lock)
        {
            Assert.Equal(game.Me.Id, game.Server.World.FindPlayer(5).Enemies[0]);
        }
    }

    [Fact]
    public void AttackX2FollowUpAttacksAgain()
    {
        using var game = new TestGame();
        game.LoginGuest();
        GiveItem(game, SpecialItemType.X2);
        GameModel.Api.CurrentItemSelect = SpecialItemType.X2;
        Spin(game, SpinValue.Attack);
        Assert.True(GameModel.Api.AttackPlayer.IsX2);
        GameModel.Api.CurrentItemSelect = SpecialItemType.None;

        var view = game.View<AttackIslandUiView>();
        view.IconOnclick();
        game.Settle();
        // AttackIslandUiView.FinishOnclick: GET_NEXT_ATTACK gives the second target, without x2
        var first = GameModel.Api.AttackPlayer;
        view.FinishOnclick();
        game.RunUntil(() => GameModel.Api.AttackPlayer != first);
        Assert.False(GameModel.Api.AttackPlayer.IsX2);
        Assert.Equal(game.Me.AttackTarget, GameModel.Api.AttackPlayer.Enemy.PlayerId);
        Assert.Equal(game.Me.AttackTarget, GameModel.Api.RandomEnemy.PlayerId);
        game.Settle();

        // after it, Finish goes back to the wheel
        game.Request(cb => GameService.Api.RequestSubmitAttack((int)ItemType.Icon, cb));
        view.FinishOnclick();
        game.RunUntil(() => GameController.Api.GetSceneState() == SceneName.Spin);
        game.Settle();
    }

    [Fact]
    public void StealPickedIslandTakesGold()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var home = game.View<HomeView>();
        var view = home.StealIslandUi;
        game.FillArrays(view, 3);
        game.Settle();
        Spin(game, SpinValue.Steal);
        var targets = game.Me.StealTargets.Select(id => Server(game, id)).ToList();
        SetGold(game, targets[0], 1000);
        SetGold(game, targets[1], 9000);
        SetGold(game, targets[2], 3000);

        // SpinView.OnEffectConplete on the steal slot: HomeView opens the steal screen, which loads the three islands
        GameController.Api.SetSceneState(SceneName.Steal, UiActionName.HideAllUi);
        game.RunUntil(() => view.StealAnimator.gameObject.activeSelf);
        Assert.True(view.StealIsland.All(island => island.gameObject.activeSelf));
        Assert.False(view.LoadingIsland.enabled);

        // StealIslandUiView.Island2Onclick: the richest island gives 30%
        GameController.Api.IsReady = true;
        view.Island2Onclick();
        game.Settle();
        Assert.Equal(7700, GameModel.Api.Me.Gold.Data);
        Assert.Equal(2700, GameModel.Api.Me.GetDifGold());
        Assert.Equal(new long[] { 1000, 9000, 3000 }, GameModel.Api.StealPlayer.EnemysInfo.Select(i => i.Gold));
        Assert.Equal(Utils.GetMoneyFormat(9000), view.StealGold[1].text);
        Assert.True(GameModel.Api.StealPlayer.IsCashking(2));

        // any other island gives 10%
        Spin(game, SpinValue.Steal);
        targets = game.Me.StealTargets.Select(id => Server(game, id)).ToList();
        SetGold(game, targets[0], 50000);
        SetGold(game, targets[1], 10000);
        SetGold(game, targets[2], 20000);
        view.Island3Onclick();
        game.Settle();
        Assert.False(GameModel.Api.StealPlayer.IsCashking(3));
        Assert.Equal(9700, GameModel.Api.Me.Gold.Data);
    }

    [Fact]
    public void StealVipLuckyPickHidesThePoorestIsland()
    {
        using var game = new TestGame();
        game.LoginGuest();
        lock (game.Server.World.Lock)
        {
            game.Me.VipId = 1;
            game.Me.VipEnd = DateTime.UtcNow.AddDays(1);
        }
        Spin(game, SpinValue.Steal);
        Assert.True(GameModel.Api.StealPlayer.IsLucky);
        var targets = game.Me.StealTargets.Select(id => Server(game, id)).ToList();
        SetGold(game, targets[0], 9000);
        SetGold(game, targets[1], 1000);
        SetGold(game, targets[2], 3000);

        // StealIslandUiView.LuckyOnclick
        var view = game.View<StealIslandUiView>();
        GameController.Api.IsReady = true;
        view.LuckyOnclick();
        game.Settle();
        Assert.False(GameModel.Api.StealPlayer.IsLucky);
        Assert.Equal(targets[1].Id, GameModel.Api.StealPlayer.LuckyPlayerId);
        Assert.False(view.Obj2.activeSelf);
        Assert.True(view.Obj1.activeSelf);
        Assert.False(view.LuckyButton.activeSelf);
    }

    [Fact]
    public void StealX2FollowUpStealsAgain()
    {
        using var game = new TestGame();
        game.LoginGuest();
        GiveItem(game, SpecialItemType.X2);
        GameModel.Api.CurrentItemSelect = SpecialItemType.X2;
        Spin(game, SpinValue.Steal);
        Assert.True(GameModel.Api.StealPlayer.IsX2);
        GameModel.Api.CurrentItemSelect = SpecialItemType.None;
        var view = game.View<StealIslandUiView>();
        GameController.Api.IsReady = true;
        view.Island1Onclick();
        game.Settle();

        // what StealIslandUiView.OnStealFinish asks for on x2 (its reply reloads the three IslandViews)
        game.Request(cb => GameService.Api.RequestGetNextSteal(cb));
        Assert.False(GameModel.Api.StealPlayer.IsX2);
        Assert.Equal(game.Me.StealTargets, GameModel.Api.StealPlayer.Enemys.Select(e => e.PlayerId));
        view.Island2Onclick();
        game.Settle();
        Assert.Equal(3, GameModel.Api.StealPlayer.EnemysInfo.Count);

        // without x2 the steal ends back on the wheel
        view.OnStealFinish();
        Assert.Equal(SceneName.Spin, GameController.Api.GetSceneState());
    }

    // MenuView's shop button opens the shop through HomeView; a row's click (ShopView.ItemOnclick, which the board hands
    // each row: the rows are prefabs) checks the price, shows the loading box and sends BUILD; HomeView has the island
    // build the new item, which hides the box and grows the item; the growth's end runs GameController.ProcessNewIsland.
    private static HomeView BuildFromTheShop(TestGame game, ItemType type)
    {
        game.View<SoundFxController>();
        var shop = game.View<ShopView>();
        var home = shop.homeView;
        game.Settle();
        GameController.Api.SetSceneState(SceneName.Spin);
        GameController.Api.IsReady = true;
        GameController.Api.SetUiAction(UiActionName.HideMenu);
        GameController.Api.SetSceneState(SceneName.Home, UiActionName.ShowShop, false);
        game.Advance(1);
        Assert.True(shop.ContainGroup.activeSelf);
        Assert.Equal(1400, shop.MySelfTransform.anchoredPosition.y);

        typeof(ShopView).GetMethod("ItemOnclick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(shop, new object[] { type, 0 });
        Assert.True(game.LoadingBox.activeSelf);
        game.RunUntil(() => !game.LoadingBox.activeSelf);
        return home;
    }

    [Fact]
    public void BuildAnItem()
    {
        using var game = new TestGame();
        game.LoginGuest();
        Assert.Equal(1000, GameModel.Api.GetPriceItem(ItemType.House, 0));
        var home = BuildFromTheShop(game, ItemType.House);
        Assert.Equal("p_build_1(Clone)", home.MyIsland.HolderItem.GetChild(0).name);
        Assert.Equal(1, GameModel.Api.Me.BaseData.LevelHouse);
        Assert.Equal(1, GameModel.Api.Me.BaseData.Star.Data);
        Assert.Equal(4000, GameModel.Api.Me.Gold.Data);
        Assert.False(GameModel.Api.Me.IsNextIsland());
        lock (game.Server.World.Lock)
        {
            Assert.Equal(1, game.Me.Levels[(int)ItemType.House]);
            Assert.Equal(4000, game.Me.Gold);
        }
    }

    // The build shop closed by another panel opens again; a hidden slot (a prefab row, built here) comes back with its
    // icon when an attack changes its item.
    [Fact]
    public void BuildShopOpensAgainAfterAPanelClosesItAndAHiddenSlotReloads()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var shop = game.View<ShopView>();
        game.Settle();
        GameController.Api.SetUiAction(UiActionName.ShowShop);
        game.Advance(1);
        GameController.Api.SetUiAction(UiActionName.ShowLeaderBoard);
        game.Advance(1);
        Assert.Equal(-200, shop.MySelfTransform.anchoredPosition.y);
        GameController.Api.IsReady = true;
        shop.TitleOnclick();
        game.Advance(1);
        Assert.Equal(1400, shop.MySelfTransform.anchoredPosition.y);

        var slot = game.View<ItemShopView>();
        slot.gameObject.AddComponent<UnityEngine.UI.Button>();
        slot.Price.gameObject.AddComponent<UnityEngine.UI.Outline>();
        slot.Init(ItemType.House, 0, shop.GroupHouse, 25, (type, level) => { });
        slot.gameObject.SetActive(false);
        lock (game.Server.World.Lock)
        {
            Pushes.Attacked(game.Me, (int)ItemType.House, 0);
        }
        game.RunUntil(() => slot.IconImage.sprite != null);
        Assert.True(slot.gameObject.activeSelf);
    }

    private static MyIslandUiView BrokenHouse(TestGame game, long gold)
    {
        lock (game.Server.World.Lock)
        {
            game.Me.Levels[(int)ItemType.House] = 3;
            game.Me.Statuses[(int)ItemType.House] = (int)ItemStatus.Broken;
            game.Me.Gold = gold;
            Pushes.Attacked(game.Me, (int)ItemType.House, 0);
            Pushes.Gold(game.Me);
        }
        game.RunUntil(() => GameModel.Api.Me.BaseData.StatusHouse == ItemStatus.Broken && GameModel.Api.Me.Gold.Data == gold);
        var view = game.View<MyIslandUiView>();
        game.Settle();
        GameController.Api.IsReady = true;
        return view;
    }

    [Fact]
    public void RepairABrokenItem()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var view = BrokenHouse(game, 5000);

        // MyIslandUiView.OnFixHouseClick: half the price of level 2 to 3
        view.OnFixHouseClick();
        game.RunUntil(() => GameModel.Api.Me.BaseData.StatusHouse == ItemStatus.Normal);
        Assert.Equal(3, GameModel.Api.Me.BaseData.LevelHouse);
        Assert.Equal(3000, GameModel.Api.Me.Gold.Data);
        lock (game.Server.World.Lock)
        {
            Assert.Equal((int)ItemStatus.Normal, game.Me.Statuses[(int)ItemType.House]);
            Assert.Equal(3, game.Me.Levels[(int)ItemType.House]);
            Assert.Equal(3000, game.Me.Gold);
        }
    }

    [Fact]
    public void RepairWithoutEnoughGoldSendsNothing()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var view = BrokenHouse(game, 1500);

        // the client's check keeps the 500 missing for the gold cash box and sends no BUILD
        view.OnFixHouseClick();
        Assert.True(game.Box.CashObj.activeSelf);
        Assert.Equal(500, GameModel.Api.GoldTemp);
        Assert.Equal(0, TestGame.PendingCommands);
        Assert.Equal(1500, GameModel.Api.Me.Gold.Data);
        Assert.Equal(ItemStatus.Broken, GameModel.Api.Me.BaseData.StatusHouse);
    }

    [Fact]
    public void AFullIslandMovesOnToTheNext()
    {
        using var game = new TestGame();
        game.LoginGuest();
        lock (game.Server.World.Lock)
        {
            game.Me.Levels = new[] { 0, 4, 5, 5, 5, 5 };
            game.Me.Gold = 20000;
        }
        var home = BuildFromTheShop(game, ItemType.House);
        Assert.True(GameModel.Api.Me.IsNextIsland());
        Assert.Equal(1, GameModel.Api.Me.BaseData.CurrentIsland.Id);

        // the build's growth ends in GameController.ProcessNewIsland; HomeView plays the next-island animation
        game.RunUntil(() => GameModel.Api.Me.BaseData.CurrentIsland.Id == 2);
        Assert.False(GameController.Api.IsReady);
        Assert.Equal(0, GameModel.Api.Me.BaseData.LevelHouse);
        Assert.Equal(1600, GameModel.Api.GetPriceItem(ItemType.Ship, 0));
        // the animation's first stage ends (MyIslandAnim): the islands are asked for
        home.OnAnimNextIslandPart1Complete();
        game.Settle();
        Assert.True(GameModel.Api.Islands.Data[1].isFullBuilding);
        Assert.True(GameModel.Api.Islands.Data[2].isUnlocked);
        Assert.False(GameModel.Api.Islands.Data[3].isUnlocked);
        lock (game.Server.World.Lock)
        {
            Assert.Equal(2, game.Me.IslandId);
            Assert.Equal(4000, game.Me.Gold);
        }
    }

    [Fact]
    public void MySpaceWorkerProductionAndClaim()
    {
        using var game = new TestGame();
        game.LoginGuest();
        lock (game.Server.World.Lock)
        {
            game.Me.Gold = 20000;
        }

        // UpgradeWorkerContainer's worker button: ADD_WORKER, its reply parsed by MyIslandView (GameController.OnWorkerChange)
        object[] changed = null;
        GameController.Api.OnWorkerChange += data => changed = data;
        // the island screen of a Home scene left before is gone and no longer takes the worker change
        UnityEngine.Object.Destroy(game.View<MyIsland.MyIslandView>().gameObject);
        game.Settle();
        game.Request(cb => GameService.Api.AddWorker(1, cb));
        Assert.Equal(15000, GameModel.Api.Me.Gold.Data);
        GameModel.Api.Islands.ParseMyIslandData((Dictionary<string, object>)changed[0]);
        Assert.Equal(1, GameModel.Api.Islands.Data[1].totalWorker);
        Assert.True(GameModel.Api.Islands.Data[1].workerList[0].isUpgraded);
        Assert.False(GameModel.Api.Islands.Data[1].workerList[1].isUpgraded);
        Assert.Equal(5, GameModel.Api.Islands.goldProductPerSecond);

        // production (GMYISLANDINFO, MyIslandView.Show) counts from the worker's time
        lock (game.Server.World.Lock)
        {
            game.Me.GoldFrom = DateTime.UtcNow.AddSeconds(-100);
        }
        var info = (Dictionary<string, object>)game.Request(cb => GameService.Api.RequestMyIslandData(cb))[0];
        GameModel.Api.Islands.ParseMyIslandData(info);
        Assert.InRange(GameModel.Api.Islands.totalGoldCanCollect, 500, 520);
        Assert.Equal(5 * 3600 * 8, GameModel.Api.Islands.maximumGoldCanProduce);

        // MyIslandView.OnBtnClaimClick's request
        game.Request(cb => GameService.Api.ClaimGold(cb));
        Assert.InRange(GameModel.Api.Me.Gold.Data, 15500, 15520);
    }
}
