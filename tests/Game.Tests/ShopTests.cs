using System;
using System.Collections.Generic;
using System.Linq;
using com.torlabex;
using GameServer;
using UnityEngine;
using Xunit;

public class ShopTests
{
    private static Dictionary<string, object> Web(TestGame game, Action<Action<Dictionary<string, object>>> send)
    {
        Dictionary<string, object> result = null;
        send(data => result = data);
        game.RunUntil(() => result != null);
        return result;
    }

    private static Dictionary<string, object> Reply(TestGame game, Action<Action<object[]>> send)
    {
        return (Dictionary<string, object>)game.Request(send)[0];
    }

    // The cash shop (ShopContainerView; MenuView's cash button and the out-of-spins box open it from its prefab, and its
    // rows are prefabs too: both built here as the scene holds them).
    private static ShopContainerView CashShop(TestGame game)
    {
        var shop = game.View<ShopContainerView>();
        var row = game.View<ShopItemView>();
        row.rt = (RectTransform)row.transform;
        shop.PrefabShopItemView = row.gameObject;
        game.FillArrays(shop, 5);
        game.Settle();
        return shop;
    }

    private static ShopItemView[] Rows(RectTransform list)
    {
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<ShopItemView>()).ToArray();
    }

    [Fact]
    public void CashShopTabsListSpinPacksAndSupportItems()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // the spin tab lists the packs that the game asked for (LOAD_SHOP_SPIN) once the game info came
        var shop = CashShop(game);
        shop.LoadShopItemData(ShopItemDataType.spin);
        var packs = GameModel.Api.ShopItem.GetShopItemDataList(ShopItemDataType.spin);
        Assert.Equal(new[] { "10", "40" }, packs.Select(p => p.priceDisplay));
        Assert.Equal("100", packs[1].valueDisplay);
        Assert.Equal(new[] { false, true }, Rows(shop.rtShopItemContainer).Select(row => row.imgDiscount.gameObject.activeSelf));
        Assert.True(shop.TogglesButton[0].isOn);

        // ShopContainerView.OnGetItemComplete (its rows come from Resources): LOAD_SHOP_ITEM lists the support items with
        // the count owned
        lock (game.Server.World.Lock)
        {
            game.Me.SpecialItems[2] = 4;
        }
        var items = Reply(game, cb => GameService.Api.RequestGetShopItem(cb));
        Assert.Equal("", Utils.Get<string>(items, "MessageNotify"));
        var shield = Utils.Get<List<object>>(items, "shop").Select(i => new SpecialItemInfo((Dictionary<string, object>)i))
            .Single(i => i.Type == SpecialItemType.Shield);
        Assert.Equal(5, shield.Price);
        Assert.Equal(4, shield.RemainUse);
        Assert.True(shield.IsActive);

        // an offer in use (SpecialItemView of a UuDai item) counts down, then can be bought again
        var offer = game.View<SpecialItemView>();
        offer.Init(new SpecialItemInfo(new Dictionary<string, object> { { "id", 5 }, { "type", 5 }, { "remaintime", 2 } }), shop);
        game.Advance(1);
        Assert.StartsWith("<color", offer.DesText.text);
        game.Advance(2);
        Assert.Equal(Color.white, offer.BuyButton.image.color);
    }

    // The gem tab (a guest declines the Facebook login it offers) lists the store packs; buying one goes to Unibill, which
    // the Loading scene readied, and no store pays here: the loading box closes on the failure message.
    [Fact]
    public void GemPackPurchaseGoesToTheStoreAndFailsUnpaid()
    {
        using var game = new TestGame();
        game.LoginGuest();
        NativeToolkit.FacebookLogout();
        var shop = CashShop(game);
        shop.LoadShopItemData(ShopItemDataType.gem);
        Assert.True(game.Box.ConfirmObj.activeSelf);
        game.Box.ButtonNo.onClick.Invoke();
        Assert.False(game.Box.gameObject.activeSelf);
        // a later confirm box without a close callback: its No closes it too
        GameController.Api.ShowConfirmMessageBox("ID_CONFIRM_LOGIN_FACEBOOK", () => { });
        game.Box.ButtonNo.onClick.Invoke();
        Assert.False(game.Box.gameObject.activeSelf);
        var row = Rows(shop.rtGemContainerContent)[0];

        row.OnClickBuy();
        game.Box.ProcessOnclick();
        Assert.False(game.LoadingBox.activeSelf);
        Assert.StartsWith(LanguageManager.api.GetKey("ID_THANH_TOAN_KHONG_THANH_CONG"), game.Box.txtMessage.text);
        game.Settle();
        Assert.Equal(50, game.Me.Gem);
    }

    // BUY_SHOP_ITEM as SpecialItemView.OnAcceptBuy sends it (its rows come from Resources): the loading box until the reply.
    private static void BuyItem(TestGame game, int id, int quantity)
    {
        GameService.Api.BuyShopItem(id, quantity, data => { });
        Assert.True(game.LoadingBox.activeSelf);
        game.RunUntil(() => !game.LoadingBox.activeSelf);
        game.Settle();
    }

    [Fact]
    public void BuyShopItemPaysGemsForAGoldPackAndSupportItems()
    {
        using var game = new TestGame();
        game.LoginGuest();
        var me = GameModel.Api.Me;

        // the gold tab's first row, confirmed in the box: pack 101, 10 gems for 10000 gold; then the spin tab again
        var shop = CashShop(game);
        shop.LoadShopItemData(ShopItemDataType.gold);
        Rows(shop.rtShopItemContainer)[0].OnClickBuy();
        game.Box.ProcessOnclick();
        Assert.True(game.LoadingBox.activeSelf);
        game.RunUntil(() => !game.LoadingBox.activeSelf);
        game.Settle();
        Assert.Equal(15000, me.Gold.Data);
        Assert.Equal(40, me.Gem.Data);
        Assert.Equal(LanguageManager.api.GetKey("ID_THANH_TOAN_XONG"), game.Box.txtMessage.text);
        Assert.True(shop.TogglesButton[0].isOn);

        // three shields at 5 gems
        BuyItem(game, 2, 3);
        Assert.Equal(3, me.GetSpecialItemByType(SpecialItemType.Shield).Quantity);
        Assert.Equal(25, me.Gem.Data);
    }

    [Fact]
    public void BuyShopItemWithoutEnoughGemsGivesNothing()
    {
        using var game = new TestGame();
        game.LoginGuest();
        lock (game.Server.World.Lock)
        {
            game.Me.Gem = 3;
            Pushes.Gem(game.Me);
        }
        game.RunUntil(() => GameModel.Api.Me.Gem.Data == 3);

        // ec 1002: a shield at 5 gems is refused with the gem cash box
        BuyItem(game, 2, 1);
        Assert.True(game.Box.GemObj.activeSelf);
        Assert.Equal(3, GameModel.Api.Me.Gem.Data);
        Assert.Null(GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Shield));
    }

    [Fact]
    public void BuyingGemsByCardAndQrCodeAndNotByAnUnpaidPurchase()
    {
        using var game = new TestGame();
        game.LoginGuest();

        // GemContainerView.OnMectelSubmitClick: web bg; OnSendCardPaymentCompleted reads res and g in data
        var card = Web(game, cb => WebService.Api.PaymentByCard("CARD-1000-0001", cb));
        Assert.Equal("2", card["res"]);
        Assert.Equal(100, Utils.Get<int>(card, "g"));

        // GemContainerView.ConfirmReddot: web bgbr, an empty msg is success
        Assert.Equal("", Web(game, cb => WebService.Api.RequestConfirmQrCode("QR-0001", cb))["msg"]);
        game.Settle();
        Assert.Equal(200, GameModel.Api.Me.Gem.Data);
        Assert.Equal(200, game.Me.Gem);
    }

    [Fact]
    public void DailyBonusCardFlipAndTreasureAddGold()
    {
        using var game = new TestGame();
        game.LoginGuest();
        game.View<SoundFxController>();
        var bonus = game.View<DailyBonusView>();
        var card = game.View<CardView>();
        game.Settle();
        var me = GameModel.Api.Me;

        // the treasure stays shut while locks are left
        bonus.TreasureOnclick();
        Assert.True(GameController.Api.IsReady);

        lock (game.Server.World.Lock)
        {
            game.Me.TreasureLocks = 0;
        }
        me.TimeTreasure = 0;
        long gold = me.Gold.Data;
        bonus.OnShowComplete();
        bonus.CardOnclick(card);
        game.RunUntil(() => me.GetTimerDailyBonus() > 0);
        Assert.True(me.Gold.Data > gold);
        Assert.Equal(game.Me.Gold, me.Gold.Data);

        bonus.TreasureOnclick();
        game.RunUntil(() => me.TimeTreasure == 3);
        Assert.Equal(game.Me.Gold, me.Gold.Data);
    }

    [Fact]
    public void DailyRewardOpensOnTheBoardAndIsClaimed()
    {
        using var game = new TestGame();
        game.LoginGuest();

        // the Home scene's board asks for the days once (OPEN_DAILY_REWARD); its day buttons are prefabs, so the days are
        // taken here where the board would build them
        game.View<DailyRewardControler>();
        Dictionary<string, object> days = null;
        GameModel.Api.OnDailyRewardOpen = data => days = data;
        game.RunUntil(() => days != null);
        Assert.Equal(1, Utils.Get<int>((Dictionary<string, object>)Utils.Get<List<object>>(days, "items")[0], "isactive"));

        // DailyRewardControler.ClaimReward: day 1 gives 2000 gold
        game.Request(cb => GameService.Api.RequestClaimDailyRewardItem(cb));
        game.Settle();
        Assert.Equal(7000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(7000, game.Me.Gold);
    }

    [Fact]
    public void GachaOpensNormalAndVipSpinsTheWheelOnATicketAndKeepsHistory()
    {
        using var game = new TestGame();
        game.LoginGuest();
        lock (game.Server.World.Lock)
        {
            game.Me.Gem = 100;
        }
        // the spin screen's wheel (its "SpinAnimation" child is the scene's)
        var wheel = game.View<SpinView>();
        new GameObject("SpinAnimation").transform.SetParent(wheel.transform);
        game.Settle();

        // GachaControler.GetRewardGacha: OPEN_GACHA costs 10 gems and gives a ticket, the first: the wheel turns to the
        // ticket wheel; OPEN_GACHA_VIP costs 50 and gives 50000 gold; each reply gives the next cost
        game.NextPick(6, 5);
        Assert.Equal(10, Utils.Get<int>(Reply(game, cb => GameService.Api.RequestOpenGacha(cb)), "cog"));
        game.RunUntil(() => wheel.ObjSpinHaveTicket.activeSelf);
        Assert.False(wheel.ObjSpin.activeSelf);
        game.NextPick(6, 0);
        Assert.Equal(50, Utils.Get<int>(Reply(game, cb => GameService.Api.RequestOpenGachaVip(cb)), "cogv"));
        game.Settle();
        Assert.Equal(40, GameModel.Api.Me.Gem.Data);
        Assert.Equal(55000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(1, GameModel.Api.Me.Ticket);

        game.View<SoundFxController>();
        var gacha = game.View<GachaControler>();
        // GachaControler.OnSpinResponse: a reply without assetNamePrefix keeps its gold; the reward shown is the
        // scene's prefab, built here as the scene holds it
        typeof(GachaControler).GetField("_objPrefabItemRewardFlyIntoRewardList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(gacha, game.View<ItemRewardGachaView>().gameObject);
        gacha.OnSpinResponse(new object[] { new Dictionary<string, object> { { "id", 0 }, { "gold", 5000 } } });
        game.RunUntil(() => gacha.gameObject.GetComponentInChildren<ItemRewardGachaView>() != null);
        Assert.Equal("item_gold", gacha.gameObject.GetComponentInChildren<ItemRewardGachaView>().ImageUiHelperIcon.NameTexUi);
        gacha.SpinRewardGacha();
        game.RunUntil(() => !gacha.ButtonSpinGacha.interactable);
        game.RunUntil(() => gacha.ButtonSpinGacha.interactable);
        Assert.Equal(0, GameModel.Api.Me.Ticket);

        // GachaControler.OpenHistoryReward: SPIN_GACHA_HISTORY_REWARD; a row (a prefab, built as the scene holds it) shows
        // its entry's icon
        var entry = (Dictionary<string, object>)Assert.Single(Utils.Get<List<object>>(Reply(game, cb => GameService.Api.RequestGachaHistoryReward(cb)), "gshr"));
        var row = game.View<HistoryRewardItemGachaView>();
        row.SetData(1, (string)entry["name"], (string)entry["desc"], (string)entry["assetNamePrefix"]);
        Assert.Equal((string)entry["assetNamePrefix"], row.ImageIconuiUiHelper.NameTexUi);
    }

    [Fact]
    public void VideoAdRewardFollowsTheAdTiming()
    {
        GameConfig.InfoTimeAd = new InfoTimeAd();
        using var game = new TestGame();
        game.LoginGuest();
        // UPDATE_TIME_ADS after GPI: time 0, an ad may open now
        Assert.True(GameConfig.InfoTimeAd.IsOpenAd);

        var ad = game.View<OpenAdControler>();
        game.RunUntil(() => ad.ButtonOpenAd.interactable);
        // the server's first pick of its ad rewards: 5000 gold
        game.NextPick(4, 0);
        ad.ShowAd();
        game.RunUntil(() => GameConfig.InfoTimeAd.TimeAdsShow == 1);
        game.Settle();
        Assert.False(ad.ButtonOpenAd.interactable);
        Assert.InRange(GameConfig.InfoTimeAd.CurTime, 290, 300);
        Assert.Equal(10000, GameModel.Api.Me.Gold.Data);
        Assert.Equal(10000, game.Me.Gold);

        // during the countdown a new button (the next Home scene's) stays off when its ad loads
        Assert.False(GameConfig.InfoTimeAd.IsOpenAd);
        var next = game.View<OpenAdControler>();
        game.Advance(1);
        Assert.False(next.ButtonOpenAd.interactable);

        // the countdown ends and another ad loads
        game.Advance(301);
        game.RunUntil(() => next.ButtonOpenAd.interactable);

        // OnGetRewardGachaComplete: a reply without assetNamePrefix keeps its gold; the reward shown is the scene's
        // prefab, built here as the scene holds it
        typeof(OpenAdControler).GetField("_objPrefabItemRewardFlyIntoRewardList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(next, game.View<ItemRewardGachaView>().gameObject);
        next.OnGetRewardGachaComplete(new object[] { new Dictionary<string, object> { { "gold", 5000 } } });
        game.RunUntil(() => next.transform.parent.gameObject.GetComponentInChildren<ItemRewardGachaView>() != null);
        Assert.Equal("item_gold", next.transform.parent.gameObject.GetComponentInChildren<ItemRewardGachaView>().ImageUiHelperIcon.NameTexUi);
    }
}
