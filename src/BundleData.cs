/*
 * Holds, per asset bundle, a name and a download URL and version for each of five platforms, kept
 * as a thumbnail set and an item set. It also offers getters that load fixed prefabs and sprites
 * from Resources. Parse fills BundleName, ThumbData and ItemData from a decoded dictionary, and
 * ParseDetail turns each platform sub-dictionary into a BundleDetail keyed by RuntimePlatform.
 * GetThumbBundleDetail and GetItemBundleDetail then pick the entry that matches
 * Application.platform, so Parse must run before them. The Resources getters use no parsed state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BundleData
{
    public string BundleName;
    /// <summary>
    /// Filled from the "shop" section of the parsed data. Its keys are the five platforms that
    /// ParseDetail adds, not every RuntimePlatform value.
    /// </summary>
    public Dictionary<RuntimePlatform, BundleDetail> ThumbData;
    /// <summary>
    /// Filled from the "item" section, with the same five keys as ThumbData.
    /// </summary>
    public Dictionary<RuntimePlatform, BundleDetail> ItemData;

    /// <summary>
    /// Leaves every field null. Call Parse before reading the fields or calling the two
    /// BundleDetail getters, which otherwise throw NullReferenceException.
    /// </summary>
    public BundleData()
    {

    }

    /// <summary>
    /// Replaces both dictionaries with new ones on each call, so parsing again discards earlier
    /// entries instead of hitting duplicate keys in Add. Returns this so building and parsing can
    /// chain, as in new BundleData().Parse(d).
    /// </summary>
    public BundleData Parse(Dictionary<string, object> data)
    {
        BundleName = Utils.Get<string>(data, "name");
        // ThumbData is assigned before ParseDetail runs, so if a platform key is missing, the
        // partly filled dictionary stays on the instance.
        ThumbData = new Dictionary<RuntimePlatform, BundleDetail>();
        // Expects "shop" to map platform names to per-platform dictionaries, of which ParseDetail
        // reads five.
        var thumbData = Utils.Get<Dictionary<string, Dictionary<string, object>>>(data, "shop");
        ParseDetail(thumbData, ThumbData);
        ItemData = new Dictionary<RuntimePlatform, BundleDetail>();
        var itemData = Utils.Get<Dictionary<string, Dictionary<string, object>>>(data, "item");
        ParseDetail(itemData, ItemData);
        return this;
    }

    /// <summary>
    /// Requires all five keys: android, ios, web, desktop and wp8. The Dictionary indexer throws
    /// KeyNotFoundException at the first absent key, and any other keys are ignored. Each
    /// BundleDetail is stored under the RuntimePlatform it was built with, so the dictionary key
    /// always equals BundlePlatform.
    /// </summary>
    private void ParseDetail(Dictionary<string, Dictionary<string, object>> data, Dictionary<RuntimePlatform, BundleDetail> holder)
    {
        var ad = new BundleDetail(data["android"], RuntimePlatform.Android);
        holder.Add(ad.BundlePlatform, ad);
        var ip = new BundleDetail(data["ios"], RuntimePlatform.IPhonePlayer);
        holder.Add(ip.BundlePlatform, ip);
        // The "web" entry is stored under WindowsWebPlayer and "desktop" under WindowsPlayer. The
        // getters below route several platforms onto these two keys.
        var wb = new BundleDetail(data["web"], RuntimePlatform.WindowsWebPlayer);
        holder.Add(wb.BundlePlatform, wb);
        var dk = new BundleDetail(data["desktop"], RuntimePlatform.WindowsPlayer);
        holder.Add(dk.BundlePlatform, dk);
        var wp = new BundleDetail(data["wp8"], RuntimePlatform.WP8Player);
        holder.Add(wp.BundlePlatform, wp);
    }

    /// <summary>
    /// Picks the thumbnail entry for the running platform. The Windows editor shares the desktop
    /// entry, and the OSX web player shares the web entry. Anything unlisted, such as OSXEditor or
    /// OSXPlayer, falls to the default branch and also gets the desktop entry.
    /// </summary>
    public BundleDetail GetThumbBundleDetail()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return ThumbData[RuntimePlatform.Android];
            case RuntimePlatform.IPhonePlayer:
                return ThumbData[RuntimePlatform.IPhonePlayer];
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return ThumbData[RuntimePlatform.WindowsPlayer];
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                return ThumbData[RuntimePlatform.WindowsWebPlayer];
            case RuntimePlatform.WP8Player:
                return ThumbData[RuntimePlatform.WP8Player];
            default:
                return ThumbData[RuntimePlatform.WindowsPlayer];
        }
    }

    /// <summary>
    /// Uses the same platform routing as GetThumbBundleDetail but reads ItemData. The two switches
    /// must be kept in step if a platform is added.
    /// </summary>
    public BundleDetail GetItemBundleDetail()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return ItemData[RuntimePlatform.Android];
            case RuntimePlatform.IPhonePlayer:
                return ItemData[RuntimePlatform.IPhonePlayer];
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return ItemData[RuntimePlatform.WindowsPlayer];
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                return ItemData[RuntimePlatform.WindowsWebPlayer];
            case RuntimePlatform.WP8Player:
                return ItemData[RuntimePlatform.WP8Player];
            default:
                return ItemData[RuntimePlatform.WindowsPlayer];
        }
    }

    /// <summary>
    /// Each getter from here on loads a fixed path under a Resources folder on every call, with no
    /// caching in this class. Resources.Load returns null when no asset of the requested type
    /// exists at that path.
    /// </summary>
    public GameObject GetPrefabMyIsland()
    {
        string pathToPrefab = "MyIsland/MyIslandContainer";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabFriendItemInInviteFriend()
    {
        string pathToPrefab = "InviteFriend/FriendItem";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabInviteFriend()
    {
        string pathToPrefab = "InviteFriend/InviteFriend";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabShopItemContainer()
    {
        string pathToPrefab = "ShopItem/CashShop";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabReward7Day()
    {
        string pathToPrefab = "Reward7Day";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabMyIslandArea()
    {
        string pathToPrefab = "MyIsland/Area";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    /// <summary>
    /// Builds the path by appending the number, so flag 3 loads "UI/Flag/f_3".
    /// </summary>
    public Sprite GetFlagSprite(int flag)
    {
        string pathToSprite = "UI/Flag/f_" + flag;
        return Resources.Load<Sprite>(pathToSprite);
    }

    public GameObject GetPrefabCardType()
    {
        string pathToPrefab = "ShopItem/CardType";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    /// <summary>
    /// imagePath is appended unchanged, so "gold" loads "ShopItem/CardType/gold". Like every
    /// Resources path, it is relative to the Resources folder and omits the file extension.
    /// </summary>
    public Sprite GetCardTypeSprite(string imagePath)
    {
        string pathToSprite = "ShopItem/CardType/" + imagePath;
        return Resources.Load<Sprite>(pathToSprite);
    }

    public GameObject GetPrefabCardDescription()
    {
        string pathToPrefab = "ShopItem/CardDescription";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabShopSeedItem()
    {
        string pathToPrefab = "Farm/ShopSeedItem";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabFarmShop()
    {
        string pathToPrefab = "Farm/FarmShop";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabSeed(FieldData fieldData)
    {
        string pathToPrefab = "Farm/tree/g_gun_5";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabFieldChooseSeed()
    {
        string pathToPrefab = "Farm/ChooseSeed";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabFieldBlock()
    {
        string pathToPrefab = "Farm/FieldBlock";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabField()
    {
        string pathToPrefab = "Farm/Field";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabFarm()
    {
        string pathToPrefab = "Farm/Farm";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabSanBoss()
    {
        string pathToPrefab = "SanBoss/SanBoss";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabFarm_FX_GetItem()
    {
        string pathToPrefab = "Farm/FX_GetItem";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabLoadingFarm()
    {
        string pathToPrefab = "Farm/LoadingFarm";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    /// <summary>
    /// Loads from the HunterBoss folder, not the SanBoss folder that GetPrefabSanBoss uses, so the
    /// two getters reach different assets despite the shared file name.
    /// </summary>
    public GameObject GetPrefabSanBossView()
    {
        string pathToPrefab = "HunterBoss/SanBoss";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabLeaderBoardSanBoss()
    {
        string pathToPrefab = "HunterBoss/Panel_XepHangSanBoss";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabRewardBoardSanBoss()
    {
        string pathToPrefab = "HunterBoss/Panel_RewardSanBoss";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabSanBossItemReward()
    {
        string pathToPrefab = "HunterBoss/ItemReward";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabLeaderBoardHunterBossUser()
    {
        string pathToPrefab = "HunterBoss/LeaderBoardHunterBossUser";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabItemRewardInTopHunterBoss()
    {
        string pathToPrefab = "HunterBoss/ItemRewardInTopHunterBoss";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEffectWin()
    {
        string pathToPrefab = "HunterBoss/thangroi";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEffectLose()
    {
        string pathToPrefab = "HunterBoss/thualuon";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEffectBrokenShield()
    {
        string pathToPrefab = "HunterBoss/shield";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEffectBossBad()
    {
        string pathToPrefab = "HunterBoss/Boss_Bad";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEffectBossCool()
    {
        string pathToPrefab = "HunterBoss/Boss_Cool";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEffectBossPerfect()
    {
        string pathToPrefab = "HunterBoss/Boss_Perfect";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabDamageHunterBoss()
    {
        string pathToPrefab = "HunterBoss/DamageHunterBoss";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabNoteButton()
    {
        string pathToPrefab = "HunterBoss/NoteButton";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabItemRewardFlyIntoRewardList()
    {
        string pathToPrefab = "HunterBoss/ItemRewardFlyIntoRewardList";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabItemRewardGacha()
    {
        string pathToPrefab = "Gacha/ItemRewardGacha";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabBoardGachaInfo()
    {
        string pathToPrefab = "Gacha/Panel_GachaRewardInfo";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabBoardGachaVipInfo()
    {
        string pathToPrefab = "Gacha/Panel_GachaVipRewardInfo";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabBoardGachaSpinInfoTicket()
    {
        string pathToPrefab = "Gacha/Panel_GachaSpinInfo";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabRewardBoardGacha()
    {
        string pathToPrefab = "Gacha/Panel_RewardGacha";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabItemHistoryGacha()
    {
        string pathToPrefab = "Gacha/HistoryRewardItemGachaView";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabDailyRewardItem()
    {
        string pathToPrefab = "DailyReward/DailyRewardItem";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabDailyRewardButtonChoose()
    {
        string pathToPrefab = "DailyReward/DailyRewardButtonChoose";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabImageAd()
    {
        string pathToPrefab = "ImageAd";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    /// <summary>
    /// Paths without a folder, like this one, resolve directly at the root of a Resources folder.
    /// </summary>
    public GameObject GetPrefabMailView()
    {
        string pathToPrefab = "MailView";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabGiftCodeView()
    {
        string pathToPrefab = "GiftCodeView";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabEvent7DayView()
    {
        string pathToPrefab = "Reward7Day";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    
    public GameObject GetPrefabEventHappyWeekendView()
    {
        string pathToPrefab = "EventHappyWeekend";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabPetAvatar()
    {
        string pathToPrefab = "Pet/PetAvatar";
        return Resources.Load<GameObject>(pathToPrefab);
    }

    public GameObject GetPrefabPetBonusItem()
    {
        string pathToPrefab = "Pet/PetBonusItem";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabPetBonusManager()
    {
        string pathToPrefab = "Pet/PetBonusManager";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabSystemMessageBox()
    {
        string pathToPrefab = "Pet/SystemMessageBoxManager";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabSystemMessageBoxItem()
    {
        string pathToPrefab = "Pet/SystemMessageBoxItem";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabPlusExpPet()
    {
        string pathToPrefab = "Pet/PetPlusExp";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    /// <summary>
    /// The effect prefabs sit deeper under Pet/FX, each inside a folder of its own name.
    /// </summary>
    public GameObject GetPrefabFxFeedPet()
    {
        string pathToPrefab = "Pet/FX/FeedPet/FeedPet";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabFxBreakEgg()
    {
        string pathToPrefab = "Pet/FX/BreakEgg/BreakEgg";
        return Resources.Load<GameObject>(pathToPrefab);
    }
    public GameObject GetPrefabFxPetLevelUp()
    {
        string pathToPrefab = "Pet/FX/PetLevelup/PetLevelup";
        return Resources.Load<GameObject>(pathToPrefab);
    }
}

/// <summary>
/// Holds one platform's download location and version for a bundle, built from the sub-dictionary
/// that ParseDetail selects.
/// </summary>
public class BundleDetail
{
    public string BundleUrl;
    public int BundleVersion;
    public RuntimePlatform BundlePlatform;

    /// <summary>
    /// Reads "url" and "version" from data. The platform comes from the caller, not from the data,
    /// so ParseDetail decides which platform an entry represents.
    /// </summary>
    public BundleDetail(Dictionary<string, object> data, RuntimePlatform target)
    {
        BundleUrl = Utils.Get<string>(data, "url");
        BundleVersion = Utils.Get<int>(data, "version");
        BundlePlatform = target;
    }
}
