/// <summary>
/// UI actions: views listen for them through GameController.SetUiAction.
/// </summary>
public enum UiActionName
{
    None,
    ShowNormal,
    HideAllUi,
    ShowMenu,
    ShowContentMenu,
    HideMenu,
    CloseMenu,
    ShowShop,
    HideShop,
    CloseShop,
    ShowIslands,
    CloseIslands,
    ShowLeaderBoard,
    CloseLeaderBoard,
    ShowNews,
    CloseNews,
    ShowInviteFriend,
    CloseInvifriend,
    ShowCashShopGold,
    ShowCashShopGem,
    ShowCashShopSpin,
    ShowCashShopVip,
    ShowCashShopItem,
    CloseCashShop,
    ShowMission,
    CloseMission,
    ShowVipInfo,
    CloseVipInfo,
    ShowFirstGift,
    CloseFirstGift,
    ShowFarm,
    CloseFarm,
    ShowSanBoss,
    CloseSanBoss,
    ShowPetScreen,
    ClosePetScreen,
    ShowGacha,
    ShowTopHunterBoss
}

/// <summary>
/// States of the Home scene; Home is the state it starts in.
/// </summary>
public enum SceneName
{
    Home,
    Spin,
    Attack,
    Steal,
    ViewSpace,
    Daily,
    Gacha,
    HunterBoss,
    PetManager
}

public enum MessageBoxType
{
    Confirm,
    Disconnect,
    CashGold,
    CashGem,
    CashSpin,
    Banana,
    VipDailyAward,
    InfoReddot
}

/// <summary>
/// Shop tabs; the names are the keys of the shop item config.
/// </summary>
public enum ShopItemDataType
{
    spin,
    gold,
    gem,
    vip,
    item
}

/// <summary>
/// Hide is the tab position a view starts in.
/// </summary>
public enum ViewStatus
{
    Hide,
    Show,
    ShowMore,
    Close
}

public enum IslandType
{
    Me,
    Attack,
    Steal1,
    Steal2,
    Steal3
}

/// <summary>
/// How a function locked below its level is shown (by name in the limit config): hide hides its
/// button, disable keeps it visible but inert.
/// </summary>
public enum HiddenType
{
    hide,
    disable
}

/// <summary>
/// Where the art comes from: External downloads the asset bundles, Internal reads them from the
/// app's own resources.
/// </summary>
public enum ResourceType
{
    External,
    Internal
}

public enum StyleAssetIland
{
    SPRITE
}

/// <summary>
/// The daily bonus card game: Daily is the free daily flip, Item a paid one. Sent as a number.
/// </summary>
public enum PlayType
{
    Daily = 0,
    Item = 1
}

// The numbers below are exchanged with the game server.

public enum ItemType
{
    House = 1,
    Ship = 2,
    Tree = 3,
    Pet = 4,
    Icon = 5
}

public enum ItemStatus
{
    Normal = 0,
    Broken = 1,
    Destroy = 2
}

public enum AttackStatus
{
    Normal = 0,
    Shield = 1,
    Flect = 2
}

public enum IslandStatus
{
    None = 0
}

/// <summary>
/// The wheel slot a spin stops on (36 degrees a slot).
/// </summary>
public enum SpinValue
{
    Money1K = 0,
    Money5K = 1,
    Money10K = 2,
    Money25K = 3,
    Money50K = 4,
    Money100K = 5,
    Steal = 6,
    Spins = 7,
    Defend = 8,
    Attack = 9
}

public enum SpecialItemType
{
    None = 0,
    X2 = 1,
    Shield = 2,
    Attack = 3,
    Steal = 4,
    UuDai = 5,
    Banana = 6,
    Combo = 7
}

public class GameItemAttribute
{
    public enum SpinTypeValue
    {
        /// <summary>
        /// A spin with no support item.
        /// </summary>
        BASIC_SPIN = (int)SpecialItemType.None
    }
}
