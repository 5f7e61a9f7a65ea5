using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The data model the views read: the player (Me), the remote config, the islands, the attack and
/// steal targets, leaderboards, news and the hunter-boss event. GameController and LoadingView
/// feed it; the On* delegates tell the views what changed.
/// </summary>
public class GameModel
{
    private static GameModel _api;

    public PlayerInfo Me = new PlayerInfo();
    public GameModelConfig Config = new GameModelConfig();
    public IslandsModel Islands = new IslandsModel();
    public ResourceConfig Bundle;
    public ServiceConfigInfo ServiceConfig = new ServiceConfigInfo();
    public ShopItemConfig ShopItem = new ShopItemConfig();
    public HunterBossEventInfo hunterBossEventInfo = new HunterBossEventInfo();

    //Login
    public string ServerIp;
    public int ServerPort;
    public string UserName;
    public string Password;
    public string ZoneName;
    public string RoomName;
    public string LoginToken;
    public string NotificationAppId;
    public string NotificationProjectNumber;
    public string DiscountIAP = string.Empty;
    public string DiscountMectel = string.Empty;
    public string DiscountReddot = string.Empty;
    /// <summary>
    /// The most workers an island can have.
    /// </summary>
    public int maximumWorker;

    public PlayerAttack AttackPlayer = new PlayerAttack();
    public PlayerSteal StealPlayer;
    public EnemyData RandomEnemy;
    public SpecialItemType CurrentItemSelect;
    public bool IsPlusShield;
    /// <summary>
    /// Gold still missing for the last purchase the player could not afford.
    /// </summary>
    public long GoldTemp;
    public string MessageNotify;

    /// <summary>
    /// Null until the news are loaded (GPI or GET_NEWS).
    /// </summary>
    public List<NewsInfo> News;
    /// <summary>
    /// Rank to player; null until the board is loaded.
    /// </summary>
    public Dictionary<int, BasePlayerData> WorldLeaderBoard;
    public Dictionary<int, BasePlayerData> FriendLeaderBoard;
    public Dictionary<int, BasePlayerData> HunterLeaderBoard;

    private CashkingData _cashking;

    //Event
    public Action OnGoldChange;
    public Action OnGemChange;
    public Action OnVipChange;
    public Action OnFlagChange;
    public Action OnFlectChange;
    public Action OnTicketChange;
    public Action OnNotifyChange;
    public Action OnCashkingChange;
    public Action OnNewIslandChange;
    public Action OnChangeIslandComplete;
    public Action<ItemType, int> OnIslandChange;
    public Action<string, ItemType, int, ItemStatus> OnAttackChange;
    public Action<NewsInfo> OnNewsUpdate;
    public Action<int> OnEnableShield;
    public Action<long> OnUpdateBossLife;
    public Action OnSpinHaveTicket;
    public Action<Dictionary<string, object>> OnDailyRewardOpen;
    // Nothing in the tree subscribes to these: their views (mail mark, boss reward alert, boss
    // start, boss reward board, boss leaderboard) are not in the tree.
    public Action OnMailNotify;
    public Action OnRewardBossAlert;
    public Action OnTimeEventBossStart;
    public Action<Dictionary<string, object>> OnRewardHunterList;
    public Action<object[]> OnHunterLeaderBoard;

    public static GameModel Api
    {
        get { return _api ?? (_api = new GameModel()); }
    }

    /// <summary>
    /// Base URL of the game's servers: the GAME_BASE_URL environment variable, read on each use.
    /// </summary>
    public static string BaseUrl
    {
        get
        {
            string url = Environment.GetEnvironmentVariable("GAME_BASE_URL");
            return string.IsNullOrEmpty(url) ? "http://127.0.0.1:8080" : url;
        }
    }

    public static string UrlGameConfig
    {
        get { return BaseUrl + "/gameconfig_v{0}.json"; }
    }

    public CashkingData Cashking
    {
        get { return _cashking; }
        set
        {
            _cashking = value;
            if (OnCashkingChange != null)
            {
                OnCashkingChange();
            }
        }
    }

    /// <summary>
    /// Drops the model; the next Api access builds an empty one.
    /// </summary>
    public void Reset()
    {
        _api = null;
    }

    /// <summary>
    /// Login reply: wst, ip, port, zone, room, un, ps (game server login), nai, npn (push), ui
    /// (guest id, kept for the next guest login), the gem-tab discount labels and maximumWorker.
    /// </summary>
    public void Init(Dictionary<string, object> data)
    {
        LoginToken = Utils.Get<string>(data, "wst");
        ServerIp = Utils.Get<string>(data, "ip");
        ServerPort = Utils.Get<int>(data, "port");
        ZoneName = Utils.Get<string>(data, "zone");
        RoomName = Utils.Get<string>(data, "room");
        UserName = Utils.Get<string>(data, "un");
        Password = Utils.Get<string>(data, "ps");
        NotificationAppId = Utils.Get<string>(data, "nai");
        NotificationProjectNumber = Utils.Get<string>(data, "npn");
        DiscountIAP = Utils.Get<string>(data, "DiscountIAP") ?? string.Empty;
        DiscountMectel = Utils.Get<string>(data, "DiscountMectel") ?? string.Empty;
        DiscountReddot = Utils.Get<string>(data, "DiscountReddot") ?? string.Empty;
        maximumWorker = Utils.Get<int>(data, "maximumWorker");

        string idUser = Utils.Get<string>(data, "ui");
        if (!string.IsNullOrEmpty(idUser))
        {
            Config.IdUser = idUser;
        }
    }

    #region Config files

    /// <summary>
    /// A JSON object whose keys are the names of the Config fields.
    /// </summary>
    public void ParseGameConfig(string text)
    {
        var data = (Dictionary<string, object>)welralia.JsonUtils.ToJson(text);
        foreach (FieldInfo field in typeof(GameModelConfig).GetFields())
        {
            if (data.ContainsKey(field.Name))
            {
                field.SetValue(Config, Convert.ChangeType(data[field.Name], field.FieldType));
            }
        }
    }

    public void ParseResourceConfig(string text)
    {
        Bundle = new ResourceConfig().Parse(text);
    }

    /// <summary>
    /// {"repairPercent":50,"islands":[{id, bundleName, islandName, islandFileName, House, Ship,
    /// Tree, Pet, Icon (build prices per level), workers (upgrade prices)}, ...]}
    /// </summary>
    public void ParseIslandConfig(string text)
    {
        var data = (Dictionary<string, object>)welralia.JsonUtils.ToJson(text);
        int repairPercent = Utils.Get<int>(data, "repairPercent");
        Islands.Data = new Dictionary<int, IslandData>();
        foreach (Dictionary<string, object> item in Utils.Get<List<object>>(data, "islands"))
        {
            IslandData island = new IslandData(item, repairPercent);
            Islands.Data.Add(island.Id, island);
        }
    }

    public void ParseLimitOfFunctionConfig(string text)
    {
        ServiceConfig = new ServiceConfigInfo().Parse(text);
    }

    /// <summary>
    /// Nothing is kept: no view reads the image-ad config (the ImageAd prefab is unused).
    /// </summary>
    public void ParseImageAdConfig(string text)
    {
    }

    /// <summary>
    /// Gold and vip packs; the spin packs come later from LOAD_SHOP_SPIN.
    /// </summary>
    public void ParseShopItemConfig(string text)
    {
        ShopItem = new ShopItemConfig();
        ShopItem.Parse(text);
    }

    #endregion

    #region Server data

    /// <summary>
    /// LOAD_SHOP_SPIN reply, asked for once the game info has arrived: it replaces the spin packs.
    /// </summary>
    public void ParseShopSpin(object[] data)
    {
        ShopItem.Data.Remove(ShopItemDataType.spin);
        ShopItem.Parse(data, ShopItemDataType.spin, "shop");
    }

    /// <summary>
    /// A null list (no "news" key) leaves the news unloaded.
    /// </summary>
    public void ParseNews(List<object> data)
    {
        if (data == null)
        {
            News = null;
            return;
        }
        News = new List<NewsInfo>();
        foreach (Dictionary<string, object> item in data)
        {
            News.Add(new NewsInfo(item));
        }
    }

    /// <summary>
    /// UPDATE_NEWS: the newest entry goes first.
    /// </summary>
    public void UpdateNews(Dictionary<string, object> data)
    {
        NewsInfo news = new NewsInfo(data);
        if (News != null)
        {
            News.Insert(0, news);
        }
        if (OnNewsUpdate != null)
        {
            OnNewsUpdate(news);
        }
        NotifyNotifyChange();
    }

    /// <summary>
    /// Entries are R-plbase players with their "rank".
    /// </summary>
    public void ParseWorldLeaderBoard(List<object> data)
    {
        WorldLeaderBoard = ParseLeaderBoard(data);
    }

    public void ParseFriendLeaderBoard(List<object> data)
    {
        FriendLeaderBoard = ParseLeaderBoard(data);
    }

    private Dictionary<int, BasePlayerData> ParseLeaderBoard(List<object> data)
    {
        var board = new Dictionary<int, BasePlayerData>();
        foreach (Dictionary<string, object> item in data)
        {
            board.Add(Utils.Get<int>(item, "rank"), new BasePlayerData().Parse(item));
        }
        return board;
    }

    /// <summary>
    /// BUILD reply. The item is built or repaired to level; islandId is the island the player
    /// goes on to (NextIsland moves there once the build animation ends).
    /// </summary>
    public void BuildIsland(ItemType type, int level, int islandId, int buildStatus)
    {
        Me.BaseData.SetLevel(type, level, ItemStatus.Normal);
        Me.SetNextIsland(islandId);
        Me.UpdateStatus = (IslandStatus)buildStatus;
        if (!string.IsNullOrEmpty(MessageNotify))
        {
            GameController.Api.ShowMessageBox(MessageNotify);
        }
        if (OnIslandChange != null)
        {
            OnIslandChange(type, level);
        }
        NotifyNotifyChange();
    }

    /// <summary>
    /// Moves to the next island when the last build finished the current one.
    /// </summary>
    public void NextIsland()
    {
        if (!Me.IsNextIsland())
        {
            return;
        }
        Me.NextIsland();
        if (OnNewIslandChange != null)
        {
            OnNewIslandChange();
        }
        if (OnChangeIslandComplete != null)
        {
            OnChangeIslandComplete();
        }
    }

    /// <summary>
    /// The gold to build the item from level to level + 1, or to repair it when it is broken at
    /// level + 1.
    /// </summary>
    public int GetPriceItem(ItemType type, int level)
    {
        BasePlayerData player = Me.BaseData;
        bool isRepair = player.GetStatus(type) == ItemStatus.Broken && level == player.GetLevel(type) - 1;
        return player.CurrentIsland.GetPrice(type, level, isRepair);
    }

    /// <summary>
    /// SBSTEAL reply: gold (my new total) and "stealinf", the three islands' owners with their
    /// gold (R-cashking).
    /// </summary>
    public void UpdateFinishSteal(Dictionary<string, object> data)
    {
        Me.SetGold(Utils.Get<long>(data, "gold"));
        StealPlayer.ParseResult(Utils.Get<List<object>>(data, "stealinf"));
    }

    /// <summary>
    /// UINF push, my island was attacked: itemtyp, itemlvl and ifix (ItemStatus) of the hit item.
    /// </summary>
    public void UpdateInfoAttack(Dictionary<string, object> data)
    {
        var type = (ItemType)Utils.Get<int>(data, "itemtyp");
        int level = Utils.Get<int>(data, "itemlvl");
        var status = (ItemStatus)Utils.Get<int>(data, "ifix");
        Me.BaseData.SetLevel(type, level, status);
        if (OnAttackChange != null)
        {
            OnAttackChange(Me.BaseData.CurrentIsland.BundleName, type, level, status);
        }
    }

    /// <summary>
    /// BUY_SHOP_ITEM reply: the new gold, gem and spin totals, where given.
    /// </summary>
    public void UpdateByShop(Dictionary<string, object> data)
    {
        if (data.ContainsKey("gold") && Me.IsCanSetGold(Utils.Get<long>(data, "gold")))
        {
            NotifyGoldChange();
        }
        if (data.ContainsKey("gem"))
        {
            Me.SetGem(Utils.Get<long>(data, "gem"));
            if (OnGemChange != null)
            {
                OnGemChange();
            }
        }
        if (data.ContainsKey("current_spin"))
        {
            Me.SetSpin(Utils.Get<int>(data, "current_spin"));
        }
    }

    /// <summary>
    /// SET_USER_FLAG reply: id, the flag now shown.
    /// </summary>
    public void UpdateFlag(Dictionary<string, object> data)
    {
        Me.BaseData.CurrentFlag = Utils.Get<int>(data, "id");
        if (OnFlagChange != null)
        {
            OnFlagChange();
        }
    }

    /// <summary>
    /// UPDATE_ACTIVE_REFLECTION push: activeVipReflection (0 off, 1 on, 2 available) and
    /// timeVipReflection.
    /// </summary>
    public void UpdateFlect(Dictionary<string, object> data)
    {
        Me.ActiveFlectStatus = Utils.Get<int>(data, "activeVipReflection");
        Me.TimeFlect = Utils.Get<int>(data, "timeVipReflection");
        if (OnFlectChange != null)
        {
            OnFlectChange();
        }
    }

    #endregion

    #region Hunter boss

    public void TimeEventBossStartChange()
    {
        if (OnTimeEventBossStart != null)
        {
            OnTimeEventBossStart();
        }
    }

    public void TimeShieldBossChange()
    {
        if (OnEnableShield != null)
        {
            OnEnableShield(hunterBossEventInfo.TimeShield);
        }
    }

    /// <summary>
    /// UPDATE_BOSS_HP push: LifeBossLeft.
    /// </summary>
    public void UpdateBossLife(Dictionary<string, object> data)
    {
        hunterBossEventInfo.LifeBossLeft = Utils.Get<long>(data, "LifeBossLeft");
        if (OnUpdateBossLife != null)
        {
            OnUpdateBossLife(hunterBossEventInfo.LifeBossLeft);
        }
    }

    /// <summary>
    /// BOSS_LEADER_BOARD reply: "items", a list of {plid, plflag, nick, facebookId, score, rank}.
    /// </summary>
    public void ParseBossLeaderBoard(Dictionary<string, object> data)
    {
        HunterLeaderBoard = new Dictionary<int, BasePlayerData>();
        foreach (Dictionary<string, object> item in Utils.Get<List<object>>(data, "items"))
        {
            BasePlayerData player = new BasePlayerData().ParsePlayerHunterBoss(item);
            HunterLeaderBoard.Add(player.Star.Data, player);
        }
    }

    public void OpenHunterLeaderBoard(object[] data)
    {
        if (OnHunterLeaderBoard != null)
        {
            OnHunterLeaderBoard(data);
        }
    }

    public void OpenRewardHunterList(Dictionary<string, object> data)
    {
        if (OnRewardHunterList != null)
        {
            OnRewardHunterList(data);
        }
    }

    public void ArlertHasRewardBoss()
    {
        if (OnRewardBossAlert != null)
        {
            OnRewardBossAlert();
        }
    }

    #endregion

    #region Views

    public void OnOpenDailyReward(Dictionary<string, object> data)
    {
        if (OnDailyRewardOpen != null)
        {
            OnDailyRewardOpen(data);
        }
    }

    /// <summary>
    /// Marks the daily-reward icon, looked up by name as DailyRewardControler does.
    /// </summary>
    public void ArlertHasDailyReward()
    {
        GameObject icon = GameObject.Find("Button_DailyReward");
        if (icon != null)
        {
            icon.GetComponent<DailyRewardIconView>().OpenMark();
        }
    }

    public void OpenSpinHaveTicket()
    {
        if (OnSpinHaveTicket != null)
        {
            OnSpinHaveTicket();
        }
    }

    public void HaveNotifyMail()
    {
        if (OnMailNotify != null)
        {
            OnMailNotify();
        }
    }

    #endregion

    #region Notify

    public void NotifyGoldChange()
    {
        if (OnGoldChange != null)
        {
            OnGoldChange();
        }
    }

    public void NotifyVipChange()
    {
        if (OnVipChange != null)
        {
            OnVipChange();
        }
    }

    public void NotifyTickeChange()
    {
        if (OnTicketChange != null)
        {
            OnTicketChange();
        }
    }

    public void NotifyNotifyChange()
    {
        if (OnNotifyChange != null)
        {
            OnNotifyChange();
        }
    }

    /// <summary>
    /// An item of my island is broken.
    /// </summary>
    public bool IsIslandNotify()
    {
        for (int type = (int)ItemType.House; type <= (int)ItemType.Icon; type++)
        {
            if (Me.BaseData.GetStatus((ItemType)type) == ItemStatus.Broken)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The gold covers a build or repair in the build shop.
    /// </summary>
    public bool IsShopNotify()
    {
        return Me.BaseData.CanBuyItem(Me.Gold.Data);
    }

    public bool IsNewsNotify()
    {
        return GetUnreadNews() > 0;
    }

    /// <summary>
    /// The daily card, a free flip or the treasure is ready.
    /// </summary>
    public bool IsDailyBonusNotify()
    {
        return Me.GetTimerDailyBonus() <= 0 || Me.FreeDailyBonus.Data > 0 || Me.TimeTreasure == 0;
    }

    public bool IsFarmNotify()
    {
        return CoundDownPlantCanHarvert.Api != null && CoundDownPlantCanHarvert.Api.IsHaveNotify();
    }

    /// <summary>
    /// Unread news count, plus one for each other menu mark.
    /// </summary>
    public int GetTotalNotify()
    {
        int total = GetUnreadNews();
        total += IsIslandNotify() ? 1 : 0;
        total += IsShopNotify() ? 1 : 0;
        total += IsDailyBonusNotify() ? 1 : 0;
        total += IsFarmNotify() ? 1 : 0;
        return total;
    }

    private int GetUnreadNews()
    {
        if (News == null)
        {
            return 0;
        }
        return News.FindAll(n => !n.IsRead).Count;
    }

    /// <summary>
    /// The farm is a level-locked function ("nong_trai") of the limit config.
    /// </summary>
    public bool AllowEnterFarm()
    {
        return ServiceConfig.GetLockedFunction("nong_trai") == null;
    }

    #endregion
}
