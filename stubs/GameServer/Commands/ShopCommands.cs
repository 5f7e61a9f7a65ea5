// Stand-in for the game's server: the gem shop of support items and spin packs (server_shop.json), gold and VIP packs (data/shop_item_config.json).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class ShopCommands
    {
        static Dictionary<string, object> Find(Dictionary<string, object> shop, string list, int id)
        {
            return ((List<object>)shop[list]).Cast<Dictionary<string, object>>().FirstOrDefault(i => i.Int("id") == id);
        }

        [Command("LOAD_SHOP_ITEM")]
        public static void LoadShopItem(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            var rows = new List<object>();
            foreach (Dictionary<string, object> item in (List<object>)World.ReadOwn("server_shop.json")["items"])
            {
                int owned;
                p.SpecialItems.TryGetValue(item.Int("id"), out owned);
                var row = new Dictionary<string, object>(item);
                row["isactive"] = 1;
                row["remaintime"] = 0;
                row["currentQuantity"] = owned;
                rows.Add(row);
            }
            session.Send("LOAD_SHOP_ITEM", Params.D("MessageNotify", "", "shop", rows));
        }

        [Command("LOAD_SHOP_SPIN")]
        public static void LoadShopSpin(Session session, Dictionary<string, object> data)
        {
            session.Send("LOAD_SHOP_SPIN", Params.D("shop", World.ReadOwn("server_shop.json")["spin"]));
        }

        [Command("BUY_SHOP_ITEM")]
        public static void BuyShopItem(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            var shop = World.ReadOwn("server_shop.json");
            int id = data.Int("id");
            int quantity = Math.Max(1, data.Int("quantity"));
            Dictionary<string, object> item = Find(shop, "items", id);
            Dictionary<string, object> spin = Find(shop, "spin", id);
            // gold and VIP packs are the client's own list: priceDisplay gems for valueDisplay gold / VIP days (v_6 is super VIP)
            var packs = session.World.ReadData("shop_item_config.json");
            Dictionary<string, object> gold = Find(packs, "gold", id);
            Dictionary<string, object> vip = Find(packs, "vip", id);
            long cost = item != null ? item.Long("cost") * quantity : spin != null ? spin.Long("priceDisplay") : gold != null ? gold.Long("priceDisplay") : vip != null ? vip.Long("priceDisplay") : -1;
            if (cost < 0 || quantity > 1000)
            {
                session.SendError("BUY_SHOP_ITEM", 1003, "This item is not sold");
                return;
            }
            if (p.Gem < cost)
            {
                session.SendError("BUY_SHOP_ITEM", 1002, "Not enough gems");
                return;
            }
            p.Gem -= cost;
            Pushes.Gem(p);
            if (item != null)
            {
                int owned;
                p.SpecialItems.TryGetValue(id, out owned);
                p.SpecialItems[id] = owned + item.Int("quantity") * quantity;
                Pushes.Items(p);
            }
            else if (spin != null)
            {
                p.Spin += spin.Int("valueDisplay");
                Pushes.Spin(p);
            }
            else if (gold != null)
            {
                p.Gold += gold.Long("valueDisplay");
                Pushes.Gold(p);
            }
            else
            {
                p.VipId = vip.Str("iconPath") == "v_6" ? 2 : 1;
                p.VipEnd = (p.VipEnd > DateTime.UtcNow ? p.VipEnd : DateTime.UtcNow).AddDays(vip.Int("valueDisplay"));
                p.ActiveReflection = 2;
                Pushes.Vip(p);
            }
            session.Send("BUY_SHOP_ITEM", Params.D("id", id, "isactive", 1, "remaintime", 0, "gold", p.Gold, "gem", p.Gem,
                "current_spin", p.Spin));
        }
    }
}
