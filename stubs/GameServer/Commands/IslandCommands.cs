// Stand-in for the game's server: building and repairing island items (prices from data/island_config.json) and the My-island gold production.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class IslandCommands
    {
        const long GoldPerWorkerPerSecond = 5;
        const int ProductionHours = 8;

        public static List<Dictionary<string, object>> Islands(Dictionary<string, object> config)
        {
            return ((List<object>)config["islands"]).Cast<Dictionary<string, object>>().ToList();
        }

        [Command("BUILD")]
        public static void Build(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            int t = data.Int("itemtyp");
            var config = session.World.ReadData("island_config.json");
            List<Dictionary<string, object>> islands = Islands(config);
            int index = islands.FindIndex(i => i.Int("id") == p.IslandId);
            if (t < 1 || t > 5 || index < 0 || (p.Statuses[t] != 1 && p.Levels[t] >= 5))
            {
                session.SendError("BUILD", 1003, "This item cannot be built further");
                return;
            }
            var prices = (List<object>)islands[index][Player.ItemNames[t]];
            bool repair = p.Statuses[t] == 1;
            // a broken item at level L is repaired for price[L-1] * repairPercent / 100
            long price = repair ? Convert.ToInt64(prices[p.Levels[t] - 1]) * config.Long("repairPercent") / 100 : Convert.ToInt64(prices[p.Levels[t]]);
            if (p.Gold < price)
            {
                session.SendError("BUILD", 1004, "Not enough gold");
                return;
            }
            p.Gold -= price;
            if (!repair)
            {
                p.Levels[t]++;
                p.Star++;
            }
            p.Statuses[t] = 0;
            int level = p.Levels[t];
            bool full = Enumerable.Range(1, 5).All(i => p.Levels[i] >= 5 && p.Statuses[i] == 0);
            if (full && index + 1 < islands.Count)
            {
                p.IslandId = islands[index + 1].Int("id");
                p.Levels = new int[6];
                p.Statuses = new int[6];
            }
            session.Send("BUILD", Params.D("gold", p.Gold, "star", p.Star, "itemtyp", t, "itemlvl", level, "islid", p.IslandId,
                "status", 0, "MessageNotify", ""));
        }

        static long Rate(Player p)
        {
            return p.Workers.Values.Sum() * GoldPerWorkerPerSecond;
        }

        static long Collectable(Player p)
        {
            long rate = Rate(p);
            return Math.Min(rate * 3600 * ProductionHours, p.GoldBanked + (long)((DateTime.UtcNow - p.GoldFrom).TotalSeconds * rate));
        }

        // GMYISLANDINFO and ADD_WORKER reply: production figures and, per island of the config, its worker count and state
        static Dictionary<string, object> MyIslandInfo(Session session)
        {
            Player p = session.Player;
            List<Dictionary<string, object>> islands = Islands(session.World.ReadData("island_config.json"));
            int current = islands.FindIndex(i => i.Int("id") == p.IslandId);
            var list = new List<object>();
            for (int n = 0; n < islands.Count; n++)
            {
                int id = islands[n].Int("id");
                int workers;
                p.Workers.TryGetValue(id, out workers);
                list.Add(Params.D("id", id, "totalWorker", workers, "isUnlocked", n <= current, "isFullBuilding", n < current));
            }
            return Params.D("gold", p.Gold, "goldProductPerSecond", Rate(p), "maximumGoldCanProduce", Rate(p) * 3600 * ProductionHours,
                "totalGoldCanCollect", Collectable(p), "islands", list);
        }

        [Command("GMYISLANDINFO")]
        public static void MyIsland(Session session, Dictionary<string, object> data)
        {
            session.Send("GMYISLANDINFO", MyIslandInfo(session));
        }

        [Command("CLAIM_GOLD")]
        public static void ClaimGold(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            long gold = Collectable(p);
            if (gold < 1)
            {
                session.SendError("CLAIM_GOLD", 1000, "Nothing to claim");
                return;
            }
            p.Gold += gold;
            p.GoldBanked = 0;
            p.GoldFrom = DateTime.UtcNow;
            session.Send("CLAIM_GOLD", Params.D("gold", p.Gold));
        }

        [Command("ADD_WORKER")]
        public static void AddWorker(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            int id = data.Int("islid");
            List<Dictionary<string, object>> islands = Islands(session.World.ReadData("island_config.json"));
            int index = islands.FindIndex(i => i.Int("id") == id);
            int workers;
            p.Workers.TryGetValue(id, out workers);
            if (index < 0 || index > islands.FindIndex(i => i.Int("id") == p.IslandId) || workers >= ((List<object>)islands[index]["workers"]).Count)
            {
                session.SendError("ADD_WORKER", 1003, "No worker can be added here");
                return;
            }
            long price = Convert.ToInt64(((List<object>)islands[index]["workers"])[workers]);
            if (p.Gold < price)
            {
                session.SendError("ADD_WORKER", 1004, "Not enough gold");
                return;
            }
            // gold made so far is kept before the rate changes
            p.GoldBanked = Collectable(p);
            p.GoldFrom = DateTime.UtcNow;
            p.Gold -= price;
            p.Workers[id] = workers + 1;
            session.Send("ADD_WORKER", MyIslandInfo(session));
        }
    }
}
