/*
 * Exercises the client model directly, with no views involved. Each test first logs in a guest
 * through TestGame so the data files are parsed, then reads back what GameModel, LanguageManager
 * and the service config built from them. Server commands are pushed straight into
 * GameController.OnServerComand with payloads built by D and PlBase, so their effects can be
 * asserted as soon as the call returns.
 */
using System.Collections.Generic;
using com.torlabex;
using Xunit;

/// <summary>
/// The model over data/ (the calls LoadingView makes) and the server's commands through GameController.OnServerComand,
/// fed in the shapes of protocol.md.
/// </summary>
public class ModelTests
{
    /// <summary>
    /// Builds a payload from alternating key and value arguments, e.g. D("gold", 700L, "gem", 9L)
    /// gives two entries. A repeated key keeps its last value, and an odd argument count throws
    /// when reading keyValues[i + 1].
    /// </summary>
    private static Dictionary<string, object> D(params object[] keyValues)
    {
        var d = new Dictionary<string, object>();
        for (int i = 0; i < keyValues.Length; i += 2)
        {
            d[(string)keyValues[i]] = keyValues[i + 1];
        }
        return d;
    }

    // R-plbase of a player on island islid with its house at level lvlho in status ifixho.
    private static Dictionary<string, object> PlBase(int plid, int islid, int lvlho = 0, int ifixho = 0)
    {
        // All fields except the id, island, house level and house status are fixed, so a test
        // varies only those; the name is "P" plus the id, e.g. "P5".
        return D("plid", plid, "plflag", 2, "plname", "P" + plid, "facebookId", "", "islid", islid, "star", 4, "vipid", 0,
            "lvlho", lvlho, "ifixho", ifixho, "lvlsh", 1, "assetNamePrefix", "1");
    }

    /// <summary>
    /// Calls the client's command handler as if the server had sent cmd, so the state changes
    /// synchronously with no server round trip.
    /// </summary>
    private static void Command(string cmd, Dictionary<string, object> data)
    {
        GameController.Api.OnServerComand(cmd, data, null);
    }

    [Fact]
    public void LoadChainParsesEveryDataFileIntoWhatTheViewsRead()
    {
        using var game = new TestGame();
        game.LoginGuest();
        GameModelConfig config = GameModel.Api.Config;

        // game config, its {base} served as the server's own
        Assert.Equal(game.Server.BaseUrl + "/ws", config.WebserviceUrl);
        Assert.Equal("5", config.tutorialIdPetManager);
        Assert.True(config.IsOpenGarden);
        Assert.Equal(5, config.FreeSpin);
        Assert.Contains("ID_TUT_PET_MANAGER_2", config.tutorialData);
        // resource config and locale
        Assert.NotNull(GameModel.Api.Bundle.GetMinionBundle("2"));
        // A minion id absent from the resource config gives null rather than throwing.
        Assert.Null(GameModel.Api.Bundle.GetMinionBundle("9"));
        Assert.EndsWith("/bundles/islandthumb", GameModel.Api.Bundle.GetDataIslandthumb().BundleUrl);
        Assert.Equal(new List<string> { "my" }, LanguageManager.api.GetLocales());
        Assert.EndsWith("/localize/flag_my.png", LanguageManager.api.GetFlagUrl("my"));
        Assert.Equal("Palm Island", LanguageManager.api.GetKey(GameModel.Api.Islands.Data[2].islandName));
        // islands and prices
        IslandData island = GameModel.Api.Islands.Data[2];
        Assert.Equal(new[] { 1, 2, 3 }, GameModel.Api.Islands.Data.Keys);
        Assert.Equal("island2", island.BundleName);
        // Each ship level doubles the price of the one before: 1600, 3200, 6400, 12800, 25600.
        Assert.Equal(new[] { 1600, 3200, 6400, 12800, 25600 }, island.Ship.Price);
        Assert.Equal(10000, island.workerList[0].priceUpgrade);
        // Same, not Equal: the player's current island after a guest login is the very IslandData
        // instance stored for island 1.
        Assert.Same(GameModel.Api.Islands.Data[1], GameModel.Api.Me.BaseData.CurrentIsland);
        // flags and card types
        Assert.Equal("f_2", GameModel.Api.Config.lstFlagInfo.Find(f => f.id == 2).iconPath);
        GemVndExchangeRate iap = config.lstGemVNDExchangeRate.Find(r => r.type == 3);
        Assert.Equal("gem_100", iap.ProductId);
        Assert.Equal("100", iap.gem);
        // Besides the one type-3 rate, exactly three other rates are loaded.
        Assert.Equal(3, config.lstGemVNDExchangeRate.FindAll(r => r.type != 3).Count);
        // limit config: both functions open from island 1
        Assert.Null(GameModel.Api.ServiceConfig.GetLockedFunction("vat_pham_ho_tro"));
        Assert.True(GameModel.Api.AllowEnterFarm());
        // shop items: the vip price falls back to the price
        List<ShopItemData> gold = GameModel.Api.ShopItem.GetShopItemDataList(ShopItemDataType.gold);
        List<ShopItemData> vip = GameModel.Api.ShopItem.GetShopItemDataList(ShopItemDataType.vip);
        Assert.Equal("60000", gold[1].valueDisplay);
        Assert.True(gold[1].Issaleoff);
        Assert.Equal("90", vip[0].priceDisplayVIP);
        Assert.Equal("300", vip[1].priceDisplayVIP);
    }

    [Fact]
    public void LimitConfigLocksAFunctionUntilTheIslandOfItsLevel()
    {
        using var game = new TestGame();
        game.LoginGuest();
        // Replaces the loaded limit config with a single rule that makes the farm unlock at level
        // 2.
        GameModel.Api.ParseLimitOfFunctionConfig("{\"data\":[{\"funName\":\"nong_trai\",\"levelUnlock\":2,\"hiddenType\":\"hide\"}]}");

        LimitOfFunctionData locked = GameModel.Api.ServiceConfig.GetLockedFunction("nong_trai");
        Assert.Equal(HiddenType.hide, locked.hiddenType);
        // The player is still on island 1, below the unlock level 2, so the farm is refused; a
        // function missing from the config stays open.
        Assert.False(GameModel.Api.AllowEnterFarm());
        Assert.Null(GameModel.Api.ServiceConfig.GetLockedFunction("vat_pham_ho_tro"));

        // Moving the player to island 2 reaches the unlock level and opens the farm.
        GameModel.Api.Me.BaseData.CurrentIsland = GameModel.Api.Islands.Data[2];
        Assert.True(GameModel.Api.AllowEnterFarm());
    }

    [Fact]
    public void PriceIsTheLevelPriceAndARepairCostsRepairPercentOfIt()
    {
        using var game = new TestGame();
        game.LoginGuest();
        BasePlayerData me = GameModel.Api.Me.BaseData;

        Assert.Equal(1000, GameModel.Api.GetPriceItem(ItemType.House, 0));
        me.SetLevel(ItemType.House, 3, ItemStatus.Broken);
        // broken at level 3: the repair of price[2] = 4000 at 50%; the next level is not a repair
        Assert.Equal(2000, GameModel.Api.GetPriceItem(ItemType.House, 2));
        // Level 3 is the next upgrade, not a repair, so it costs the full 8000.
        Assert.Equal(8000, GameModel.Api.GetPriceItem(ItemType.House, 3));
        Assert.Equal(900, GameModel.Api.GetPriceItem(ItemType.Icon, 0));
        // At index 4 the true flag gives 12800 and the false flag gives the full 25600.
        Assert.Equal(12800, GameModel.Api.Islands.Data[2].GetPrice(ItemType.Ship, 4, true));
        Assert.Equal(25600, GameModel.Api.Islands.Data[2].GetPrice(ItemType.Ship, 4, false));
        // the server charges a repair by the same rule: PlayTests.RepairABrokenItem
    }

    [Fact]
    public void GpiFillsThePlayerNewsAndCashkingThenCallsTheLoadingHandler()
    {
        using var game = new TestGame();
        game.LoginGuest();
        int handled = 0, cashking = 0;
        GameController.Api.HandleGetInfoComplete = () => handled++;
        GameModel.Api.OnCashkingChange = () => cashking++;

        // PlBase(5, 2, 3, 1) puts the player on island 2 with a level-3 house whose ifixho 1 the
        // client reads as Broken; gold arrives as a long and is compared as 700 below.
        Command("GPI", D("gold", 700L, "gem", 9L, "current_spin", 3, "max_spin", 50, "IsFirstTimeEnterGame", 0,
            "plbase", PlBase(5, 2, 3, 1), "cash_king", D("plname", "Rich", "gold", 90000L),
            "news", new List<object> { D("plname", "A", "newsKey", "STEAL", "time", 30), D("plname", "B", "newsKey", "ATTACK_BROKEN", "time", 5) }));

        PlayerInfo me = GameModel.Api.Me;
        Assert.Equal(1, handled);
        Assert.Equal(700, me.Gold.Data);
        // An IsFirstTimeEnterGame of 0 maps to false.
        Assert.False(me.IsFirstTimeEnterGame);
        Assert.Same(GameModel.Api.Islands.Data[2], me.BaseData.CurrentIsland);
        Assert.Equal(ItemStatus.Broken, me.BaseData.GetStatus(ItemType.House));
        Assert.True(GameModel.Api.IsIslandNotify());
        Assert.Equal("ATTACK_BROKEN", GameModel.Api.News[1].NewsKey);
        Assert.True(GameModel.Api.IsNewsNotify());
        Assert.Equal(90000, GameModel.Api.Cashking.Gold);
        // One GPI with a cash_king entry raises OnCashkingChange exactly once.
        Assert.Equal(1, cashking);

        // no "news" key leaves the news unloaded, so the news view asks for them
        Command("GPI", D("gold", 700L, "plbase", PlBase(5, 2), "cash_king", D("gold", 1L)));
        // The earlier news list is cleared rather than kept, so News reads null after this GPI.
        Assert.Null(GameModel.Api.News);
        Assert.False(GameModel.Api.IsNewsNotify());
    }
}
