/*
 * Reads one seed offer from a decoded dictionary into public fields, and falls back to a fixed
 * icon name when the "icon" key is absent.
 */
using System.Collections.Generic;

public class ShopSeedItemData
{
    public int id;
    public int type;
    public string name;
    public string description;
    public int currentQuantity; // so luong trong rung
    public int buyQuantity; // so luong mua dc
    public int gem;
    public bool issaleoff;
    public string icon;
    
    public void ParseData(Dictionary<string, object> data)
    {
        id = Utils.Get<int>(data, "id");
        type = Utils.Get<int>(data, "type");
        name = Utils.Get<string>(data, "name");
        description = Utils.Get<string>(data, "desc");
        currentQuantity = Utils.Get<int>(data, "currentQuantity");
        // buyQuantity comes from the "quantity" key.
        buyQuantity = Utils.Get<int>(data, "quantity");
        gem = Utils.Get<int>(data, "gem");

        if (data.ContainsKey("icon"))
        {
            icon = Utils.Get<string>(data, "icon");
        }
        else
        {
            icon = "s_gun_bong_sung";
        }
        // Unlike ShopItemData, any nonzero value counts as on sale, so 2 gives true and only 0
        // gives false.
        if (Utils.Get<int>(data, "issaleoff") == 0)
        {
            issaleoff = false;
        }
        else
        {
            issaleoff = true;
        }
    }
}
