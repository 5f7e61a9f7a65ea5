/*
 * Builds the shop catalogue as lists of ShopItemData grouped by ShopItemDataType. The string
 * overload of Parse fills the gold and vip lists from top-level JSON keys of those names. The
 * object[] overload reads the "shop" list of the first element and stores it under a single given
 * type. Both overloads put lists into Data with Add, so each type can be filled only once per
 * instance, and a second fill throws ArgumentException.
 */
using System.Collections.Generic;

public class ShopItemConfig
{
    public Dictionary<ShopItemDataType, List<ShopItemData>> Data;
    
    public ShopItemConfig()
    {
        Data = new Dictionary<ShopItemDataType, List<ShopItemData>>();
    }
    
    /// <summary>
    /// Gold is parsed before vip, so if the gold step throws, vip is never reached.
    /// </summary>
    public void Parse(string json)
    {       
        Parse(json, ShopItemDataType.gold, "gold");
        Parse(json, ShopItemDataType.vip, "vip");
    }

    /// <summary>
    /// Reads only data[0], which must be a dictionary holding a "shop" list of dictionaries. Each
    /// entry goes through ParseDataSpin, which reads numeric prices and turns them into strings.
    /// The as cast yields null if data[0] is some other type.
    /// </summary>
    public void Parse(object[] data, ShopItemDataType dataType, string jsonKeyForDataType)
    {
        var shopData = data[0] as Dictionary<string, object>;
        var shopList = Utils.Get<List<object>>(shopData, "shop");

        var newItemList = new List<ShopItemData>();
        // The foreach casts each element to Dictionary<string, object>, so any other element type
        // throws InvalidCastException.
        foreach (Dictionary<string, object> jsonItem in shopList)
        {
            ShopItemData item = new ShopItemData();
            item.ParseDataSpin(dataType, jsonItem);
            newItemList.Add(item);
        }
        Data.Add(dataType, newItemList);
    }
    
    private void Parse(string json, ShopItemDataType dataType, string jsonKeyForDataType)
    {
        // Decodes the whole JSON text on each call, once per type, and takes the list under
        // jsonKeyForDataType.
        List<welralia.Json> jsonItems = welralia.JsonUtils.ToJson(json)[jsonKeyForDataType].AsList<welralia.Json>();
        List<ShopItemData> newItemList =new List<ShopItemData>();
        foreach (Dictionary<string,object> jsonItem in jsonItems)
        {
            ShopItemData item = new ShopItemData();
            item.ParseData(dataType, jsonItem);
            newItemList.Add(item);
        }
        Data.Add(dataType, newItemList);
        
    }

    /// <summary>
    /// Throws KeyNotFoundException for a type that was never parsed. After Parse(string), only gold
    /// and vip are present.
    /// </summary>
    public List<ShopItemData> GetShopItemDataList(ShopItemDataType type)
    {
        return Data[type];
    }
}

/// <summary>
/// Describes one shop entry. ParseData reads prices as strings, while ParseDataSpin reads them as
/// integers and converts them to text.
/// </summary>
public class ShopItemData
{
    public int id;
    public int discoundPercent;
    public string priceDisplay;
    public string valueDisplay;
    // used for vip item only
    public string priceDisplayVIP;
    public string iconPath;
    public string localizeId;
    public string localizeValueId;
    public bool Issaleoff;
    public ShopItemDataType shopItemDataType;
    public int iapItemIdx;
    public string ProductId;

    public void ParseData(ShopItemDataType shopItemDataType, Dictionary<string, object> data)
    {
        this.shopItemDataType = shopItemDataType;
        id = Utils.Get<int>(data, "id");
        priceDisplay = Utils.Get<string>(data, "priceDisplay");
        valueDisplay = Utils.Get<string>(data, "valueDisplay");
        // Only the value 1 marks a sale, so 0, 2 or any other number leaves Issaleoff false.
        Issaleoff = Utils.Get<int>(data, "issaleoff") == 1;
        discoundPercent = Utils.Get<int>(data, "discount");

        // When the VIP price key is absent, the normal price is reused.
        if (!data.ContainsKey("priceDisplayVIP"))
        {
            priceDisplayVIP = priceDisplay;
        }
        else
        {
            priceDisplayVIP = Utils.Get<string>(data, "priceDisplayVIP");
        }
        
        iconPath = Utils.Get<string>(data, "iconPath");

        if (data.ContainsKey("iapItemIdx"))
        {
            iapItemIdx = Utils.Get<int>(data, "iapItemIdx");
        }
        else
        {
            iapItemIdx = 0;
        }

        // localizeId is the same for every type, and only localizeValueId varies. For gem, and for
        // any type not listed, localizeValueId keeps its previous value, which is null on a new
        // instance.
        localizeId = "ID_N_GEM";
        switch (shopItemDataType)
        {
            case ShopItemDataType.gem:
                break;
            case ShopItemDataType.gold:
                localizeValueId = "ID_N_GOLD";
                break;
            case ShopItemDataType.item:
                localizeValueId = "ID_N_DAY";
                break;
            case ShopItemDataType.spin:
                localizeValueId = "ID_N_VONG";
                break;
            case ShopItemDataType.vip:
                localizeValueId = "ID_N_DAY";
                break;
        }

    }

    public void ParseDataSpin(ShopItemDataType shopItemDataType, Dictionary<string, object> data)
    {
        this.shopItemDataType = shopItemDataType;
        id = Utils.Get<int>(data, "id");
        // Prices arrive as integers here, so 50 becomes the string "50". A VIP price, if present,
        // is still read as a string.
        priceDisplay = Utils.Get<int>(data, "priceDisplay").ToString();
        valueDisplay = Utils.Get<int>(data, "valueDisplay").ToString();
        Issaleoff = Utils.Get<int>(data, "issaleoff") == 1;
        discoundPercent = Utils.Get<int>(data, "discount");

        if (!data.ContainsKey("priceDisplayVIP"))
        {
            priceDisplayVIP = priceDisplay;
        }
        else
        {
            priceDisplayVIP = Utils.Get<string>(data, "priceDisplayVIP");
        }

        iconPath = Utils.Get<string>(data, "iconPath");

        if (data.ContainsKey("iapItemIdx"))
        {
            iapItemIdx = Utils.Get<int>(data, "iapItemIdx");
        }
        else
        {
            iapItemIdx = 0;
        }

        localizeId = "ID_N_GEM";
        switch (shopItemDataType)
        {
            case ShopItemDataType.gem:
                break;
            case ShopItemDataType.gold:
                localizeValueId = "ID_N_GOLD";
                break;
            case ShopItemDataType.item:
                localizeValueId = "ID_N_DAY";
                break;
            case ShopItemDataType.spin:
                localizeValueId = "ID_N_VONG";
                break;
            case ShopItemDataType.vip:
                localizeValueId = "ID_N_DAY";
                break;
        }

    }
}
