// Stand-in for the game's server: farm commands (fields, seeds, seed shop) on in-memory player state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class FarmField
    {
        public int Id;
        public int SeedId;
        public int Phase;
        public DateTime ReadyAt;
    }

    public partial class Player
    {
        public List<FarmField> FarmFields = new List<FarmField> { new FarmField { Id = 1 }, new FarmField { Id = 2 }, new FarmField { Id = 3 } };
        public Dictionary<int, int> FarmSeeds = new Dictionary<int, int> { { 1, 3 } };
    }

    public static class FarmCommands
    {
        private const int MaxPhase = 3;
        private const int MaxFields = 9;
        private const int SecondSpeedUpPerGem = 60;

        private sealed record Seed(int Id, string Name, string Desc, string Icon, string Prefix, int Gem, int Seconds, int Gold);

        private static readonly Seed[] Seeds =
        {
            new Seed(1, "Sunflower", "Grows a phase a minute, 1000 gold", "s_gun_bong_sung", "tree1", 1, 60, 1000),
            new Seed(2, "Pumpkin", "Grows a phase in 5 minutes, 5000 gold", "s_bi_ngo", "tree2", 3, 300, 5000),
            new Seed(3, "Apple tree", "Grows a phase in 30 minutes, 30000 gold", "s_tao", "tree3", 10, 1800, 30000),
        };

        private static Seed FindSeed(int id)
        {
            return Seeds.FirstOrDefault(s => s.Id == id);
        }

        private static int Remain(FarmField f)
        {
            return Math.Max(0, (int)Math.Ceiling((f.ReadyAt - DateTime.UtcNow).TotalSeconds));
        }

        private static Dictionary<string, object> FieldDict(FarmField f)
        {
            var seed = FindSeed(f.SeedId);
            return Params.D("fieldId", f.Id, "seedId", f.SeedId, "phase", f.Phase, "remaintime", seed == null ? 0 : Remain(f),
                "secondSpeedUpPerGem", SecondSpeedUpPerGem, "star", 0, "gold", 0, "gem", 0, "maxPhase", MaxPhase,
                "assetNamePrefix", seed == null ? "" : seed.Prefix);
        }

        // The slot a player can buy next: fieldId 0, with its star and gold requirement.
        private static Dictionary<string, object> SlotDict(Player p)
        {
            int n = p.FarmFields.Count;
            return Params.D("fieldId", 0, "seedId", 0, "phase", 0, "remaintime", 0, "secondSpeedUpPerGem", SecondSpeedUpPerGem,
                "star", (n - 2) * 5, "gold", n * 5000, "gem", 0, "maxPhase", MaxPhase, "assetNamePrefix", "");
        }

        private static Dictionary<string, object> SeedDict(Seed s, int quantity)
        {
            return Params.D("id", s.Id, "type", 1, "name", s.Name, "desc", s.Desc, "currentQuantity", quantity, "icon", s.Icon);
        }

        private static int Owned(Player p, int seedId)
        {
            int n;
            return p.FarmSeeds.TryGetValue(seedId, out n) ? n : 0;
        }

        [Command("GET_USER_SEED")]
        public static void GetUserSeed(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var items = Seeds.Where(s => Owned(p, s.Id) > 0).Select(s => (object)SeedDict(s, Owned(p, s.Id))).ToList();
            session.Send("GET_USER_SEED", Params.D("items", items));
        }

        [Command("GET_USER_FIELD")]
        public static void GetUserField(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var items = p.FarmFields.Select(f => (object)FieldDict(f)).ToList();
            if (p.FarmFields.Count < MaxFields)
            {
                items.Add(SlotDict(p));
            }
            session.Send("GET_USER_FIELD", Params.D("items", items));
        }

        [Command("LOAD_SHOP_SEED")]
        public static void LoadShopSeed(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var shop = Seeds.Select(s => (object)Params.D("id", s.Id, "type", 1, "name", s.Name, "desc", s.Desc,
                "currentQuantity", Owned(p, s.Id), "quantity", 1, "gem", s.Gem, "issaleoff", 0, "icon", s.Icon)).ToList();
            session.Send("LOAD_SHOP_SEED", Params.D("shop", shop));
        }

        [Command("BUY_SEED")]
        public static void BuySeed(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var seed = FindSeed(data.Int("id"));
            int quantity = data.Int("quantity");
            if (seed == null || quantity < 1 || quantity > 1000)
            {
                session.SendError("BUY_SEED", 1001, "Invalid seed");
                return;
            }
            if (p.Gem < (long)seed.Gem * quantity)
            {
                session.SendError("BUY_SEED", 1002, "Not enough gems");
                return;
            }
            p.Gem -= (long)seed.Gem * quantity;
            p.FarmSeeds[seed.Id] = Owned(p, seed.Id) + quantity;
            Pushes.Gem(p);
            session.Send("BUY_SEED", Params.D("id", seed.Id, "currentQuantity", p.FarmSeeds[seed.Id]));
        }

        [Command("PLANT_SEED")]
        public static void PlantSeed(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var field = p.FarmFields.Find(f => f.Id == data.Int("fieldId"));
            var seed = FindSeed(data.Int("seedId"));
            if (field == null || field.SeedId > 0)
            {
                session.SendError("PLANT_SEED", 1001, "This field cannot be planted");
                return;
            }
            if (seed == null || Owned(p, seed.Id) < 1)
            {
                session.SendError("PLANT_SEED", 1003, "You have no such seed");
                return;
            }
            p.FarmSeeds[seed.Id]--;
            if (p.FarmSeeds[seed.Id] == 0)
            {
                p.FarmSeeds.Remove(seed.Id);
            }
            field.SeedId = seed.Id;
            field.Phase = 0;
            field.ReadyAt = DateTime.UtcNow.AddSeconds(seed.Seconds);
            session.Send("PLANT_SEED", Params.D("field", FieldDict(field)));
        }

        // Waters a grown phase into the next one, or harvests the last phase for the seed's gold.
        [Command("ACTION_ON_FIELD")]
        public static void ActionOnField(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var field = p.FarmFields.Find(f => f.Id == data.Int("fieldId"));
            var seed = field == null ? null : FindSeed(field.SeedId);
            if (seed == null || Remain(field) > 0)
            {
                session.SendError("ACTION_ON_FIELD", 1001, "Nothing to do on this field yet");
                return;
            }
            string icon = "";
            if (field.Phase >= MaxPhase - 1)
            {
                p.Gold += seed.Gold;
                Pushes.Gold(p);
                icon = "item_gold";
                field.SeedId = 0;
                field.Phase = 0;
            }
            else
            {
                field.Phase++;
                field.ReadyAt = DateTime.UtcNow.AddSeconds(seed.Seconds);
            }
            session.Send("ACTION_ON_FIELD", Params.D("field", FieldDict(field), "icon", icon));
        }

        [Command("SPEED_UP_FIELD")]
        public static void SpeedUpField(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var field = p.FarmFields.Find(f => f.Id == data.Int("fieldId"));
            if (field == null || field.SeedId < 1 || Remain(field) < 1)
            {
                session.SendError("SPEED_UP_FIELD", 1001, "Nothing to speed up");
                return;
            }
            int gems = (Remain(field) + SecondSpeedUpPerGem - 1) / SecondSpeedUpPerGem;
            if (p.Gem < gems)
            {
                session.SendError("SPEED_UP_FIELD", 1002, "Not enough gems");
                return;
            }
            p.Gem -= gems;
            field.ReadyAt = DateTime.UtcNow;
            Pushes.Gem(p);
            session.Send("SPEED_UP_FIELD", Params.D("field", FieldDict(field)));
        }

        [Command("BUY_FIELD")]
        public static void BuyField(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            if (p.FarmFields.Count >= MaxFields)
            {
                session.SendError("BUY_FIELD", 1001, "No more fields to buy");
                return;
            }
            var slot = SlotDict(p);
            if (p.Star < slot.Int("star"))
            {
                session.SendError("BUY_FIELD", 1003, "Not enough stars");
                return;
            }
            if (p.Gold < slot.Int("gold"))
            {
                session.SendError("BUY_FIELD", 1004, "Not enough gold");
                return;
            }
            p.Gold -= slot.Int("gold");
            var field = new FarmField { Id = p.FarmFields.Max(f => f.Id) + 1 };
            p.FarmFields.Add(field);
            Pushes.Gold(p);
            var items = new List<object> { FieldDict(field) };
            if (p.FarmFields.Count < MaxFields)
            {
                items.Add(SlotDict(p));
            }
            session.Send("BUY_FIELD", Params.D("items", items));
        }
    }
}
