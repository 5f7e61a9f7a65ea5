/*
 * Reads a seed the player owns from a decoded dictionary, with seedId taken from the "id" key.
 * Unlike ShopSeedItemData, no default icon is applied.
 */
using System.Collections.Generic;

public class UserSeedData
{
    public int seedId;
    public int type;
    public string name;
    public string description;
    public int currentQuantity; // so luong trong rung
    public string icon;

    public void ParseData(Dictionary<string,object> data)
    {
        seedId = Utils.Get<int>(data, "id");
        type = Utils.Get<int>(data, "type");
        name = Utils.Get<string>(data, "name");
        description = Utils.Get<string>(data, "desc");
        currentQuantity = Utils.Get<int>(data, "currentQuantity");
        icon = Utils.Get<string>(data, "icon");
    }
}
