using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remote game configuration (GameModel.Api.Config). GameModel.ParseGameConfig fills every public
/// field whose name is a key of the game config file; the account choice lives in PlayerPrefs so
/// it survives a restart.
/// </summary>
public class GameModelConfig
{
    public string WebserviceUrl;
    public string UrlAvatarFacebook;
    public string UrlFacebookShare;
    public string facebookLikeUrl;
    public string UrlBundleResouceConfig;
    public string UrlBundleConfig;
    public string UrlFlagInfo;
    public string UrlGemVndExchangeRate;
    public string UrlCardType;
    public string UrlIslandConfig;
    public string UrlLimitConfig;
    public string UrlImageAd;
    public string UrlShopItemConfig;
    public string UrlAndroid;
    public string UrlIos;
    public string UrlWp8;

    public string tutorialFileLocation;
    public string tutorialFileExtension;
    /// <summary>
    /// Not in the file: LoadingView stores the downloaded tutorial text here.
    /// </summary>
    public string tutorialData;
    public string tutorialIdInputName;
    public string tutorialIdWellcome;
    public string tutorialIdShowShop;
    public string tutorialIdBuild;
    public string tutorialIdPetManager;
    public string tutorialIdSpinAttack;
    public string tutorialIdSpinSteal;

    public bool IsMaintenance;
    public string MaintenanceMessage;
    public bool IsUpdate;
    public bool IsPreview;

    public int DefaultOpenTabBuyGem;
    public bool IsOpenIAP;
    public bool IsOpenChargeCard;
    public bool IsOpenQRCode;
    public bool IsCloseShop;
    public bool IsOpenBuyGold;
    public bool IsShowImageMectel;
    public bool IsOpenFlipCard;
    public bool IsOpenHunterBoss;
    public bool IsOpenGarden;
    public bool IsOpenSuportItem;
    public bool IsOpenAdModVer3;
    public bool IsOpenEventHappy;
    public bool IsOpenGachaSpin;

    public int FreeSpin;
    public int QuantityIslandOpen;
    public int islandNumberToAllowShowMyIsland;
    public string islandNumberToAllowShowMyIslandMessage;
    public string lockFarmMessageShowFarm;

    public List<FlagInfo> lstFlagInfo = new List<FlagInfo>();
    public List<GemVndExchangeRate> lstGemVNDExchangeRate = new List<GemVndExchangeRate>();

    /// <summary>
    /// Set once the first-run login box has been answered (Play now or Facebook).
    /// </summary>
    public bool HasChooseAccountType
    {
        get { return PlayerPrefs.GetInt("HasChooseAccountType", 0) == 1; }
        set { PlayerPrefs.SetInt("HasChooseAccountType", value ? 1 : 0); }
    }

    public bool isPlayAsGuest
    {
        get { return PlayerPrefs.GetInt("isPlayAsGuest", 0) == 1; }
        set { PlayerPrefs.SetInt("isPlayAsGuest", value ? 1 : 0); }
    }

    /// <summary>
    /// Guest id given by the login reply and sent back as "ui" on the next guest login.
    /// </summary>
    public string IdUser
    {
        get { return PlayerPrefs.GetString("IdUser", string.Empty); }
        set { PlayerPrefs.SetString("IdUser", value); }
    }

    /// <summary>
    /// For a stored account choice: both choices of the login box (guest and Facebook) go through
    /// WebService.Api.Login, where isPlayAsGuest tells them apart.
    /// </summary>
    public void GetAcc()
    {
        GameConfig.IsLogin = false;
        GameConfig.IsUserFacebookAcc = true;
    }

    /// <summary>
    /// {"data":[{"id":1,"iconPath":"f_1"},...]}
    /// </summary>
    public void ParseFlagInfo(string text)
    {
        lstFlagInfo = new List<FlagInfo>();
        var data = (Dictionary<string, object>)welralia.JsonUtils.ToJson(text);
        foreach (Dictionary<string, object> item in Utils.Get<List<object>>(data, "data"))
        {
            lstFlagInfo.Add(new FlagInfo
            {
                id = Utils.Get<int>(item, "id"),
                iconPath = Utils.Get<string>(item, "iconPath")
            });
        }
    }

    /// <summary>
    /// {"data":[{"id":1,"type":1,"vnd":"10000","gem":"10","ProductId":""},...]}; type 1 charge
    /// card, 2 QR code, 3 store (IAP) gem pack.
    /// </summary>
    public void ParseCardType(string text)
    {
        lstGemVNDExchangeRate = new List<GemVndExchangeRate>();
        var data = (Dictionary<string, object>)welralia.JsonUtils.ToJson(text);
        foreach (Dictionary<string, object> item in Utils.Get<List<object>>(data, "data"))
        {
            lstGemVNDExchangeRate.Add(new GemVndExchangeRate
            {
                id = Utils.Get<int>(item, "id"),
                type = Utils.Get<int>(item, "type"),
                vnd = Utils.Get<string>(item, "vnd"),
                gem = Utils.Get<string>(item, "gem"),
                ProductId = Utils.Get<string>(item, "ProductId")
            });
        }
    }
}

public class FlagInfo
{
    public int id;
    public string iconPath;
}

public class GemVndExchangeRate
{
    public int id;
    public int type;
    public string vnd;
    public string gem;
    public string ProductId;
}
