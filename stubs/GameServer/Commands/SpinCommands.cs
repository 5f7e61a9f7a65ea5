// Stand-in for the game's server: the spin wheel, attacks and steals on other players, and the friend/enemy/nearby lists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class SpinCommands
    {
        // gold of the wheel slots Money1K..Money100K (SpinValue 0..5); Steal=6 Spins=7 Defend=8 Attack=9
        static readonly long[] Money = { 1000, 5000, 10000, 25000, 50000, 100000 };
        const int SpinsSlotValue = 5;
        const long AttackGold = 50000;
        const long ShieldedAttackGold = 10000;

        [Command("GSPIN")]
        public static void GSpin(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            p.RegenSpin(session.World);
            if (p.Spin <= 0)
            {
                session.SendError("GSPIN", 1001, "No spins left");
                return;
            }
            p.Spin--;
            int type = data.Int("type");
            int id = data.Int("id");
            int quantity;
            bool used = type != 0 && p.SpecialItems.TryGetValue(id, out quantity) && quantity > 0;
            if (used)
            {
                p.SpecialItems[id]--;
                Pushes.Items(p);
            }
            // a selected Shield/Attack/Steal item forces its slot; X2 doubles the gold and gives a second attack/steal
            int slot = !used ? session.World.Random.Next(10) : type == 2 ? 8 : type == 3 ? 9 : type == 4 ? 6 : session.World.Random.Next(10);
            bool x2 = used && type == 1;
            p.FirstSpin = false;
            var reply = Params.D("spintyp", slot, "firstSpinAttack", 0, "firstSpinSteal", 0);
            if (slot <= 5)
            {
                p.Gold += Money[slot] * (x2 ? 2 : 1);
                reply["gold"] = p.Gold;
            }
            else if (slot == 6)
            {
                Merge(reply, NewSteal(session, x2));
                reply["firstSpinSteal"] = p.FirstSpinSteal ? 1 : 0;
                p.FirstSpinSteal = false;
            }
            else if (slot == 7)
            {
                p.Spin += SpinsSlotValue;
            }
            else if (slot == 8)
            {
                p.Shield = Math.Min(p.MaxShield, p.Shield + 1);
                reply["shield"] = p.Shield;
            }
            else
            {
                Merge(reply, NewAttack(session, x2));
                reply["firstSpinAttack"] = p.FirstSpinAttack ? 1 : 0;
                p.FirstSpinAttack = false;
            }
            reply["current_spin"] = p.Spin;
            session.Send("GSPIN", reply);
        }

        static void Merge(Dictionary<string, object> into, Dictionary<string, object> from)
        {
            foreach (var pair in from)
            {
                into[pair.Key] = pair.Value;
            }
        }

        static Dictionary<string, object> NewSteal(Session session, bool x2)
        {
            Player p = session.Player;
            List<Player> targets = session.World.Players.Where(o => o != p).OrderBy(o => session.World.Random.Next()).Take(3).ToList();
            p.StealTargets = targets.Select(o => o.Id).ToList();
            p.StealHidden = 0;
            p.X2 = x2;
            return Params.D("stealinf", targets.Select(o => (object)o.PlBase()).ToList(), "vipCanRemoveIsland", p.IsVip() ? 1 : 0, "x2", x2 ? 1 : 0);
        }

        static Dictionary<string, object> NewAttack(Session session, bool x2)
        {
            Player p = session.Player;
            List<Player> others = session.World.Players.Where(o => o != p).ToList();
            Player target = others[session.World.Random.Next(others.Count)];
            p.AttackTarget = target.Id;
            p.X2 = x2;
            return Params.D("plbase", target.PlBase(), "x2", x2 ? 1 : 0);
        }

        static void AddEnemy(Player victim, Player attacker)
        {
            victim.Enemies.Remove(attacker.Id);
            victim.Enemies.Insert(0, attacker.Id);
        }

        [Command("SBSTEAL")]
        public static void Steal(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            int plid = data.Int("plid");
            if (!p.StealTargets.Contains(plid) || plid == p.StealHidden)
            {
                session.SendError("SBSTEAL", 1001, "This island cannot be robbed now");
                return;
            }
            List<Player> targets = p.StealTargets.Select(session.World.FindPlayer).ToList();
            // the revealed gold of the three islands, in the stealinf order, before the steal
            var info = targets.Select(o =>
            {
                var row = o.CashKing();
                row["plid"] = o.Id;
                return (object)row;
            }).ToList();
            Player victim = session.World.FindPlayer(plid);
            bool isCashKing = targets.All(o => o.Gold <= victim.Gold);
            long amount = victim.Gold * (isCashKing ? 30 : 10) / 100;
            victim.Gold -= amount;
            p.Gold += amount;
            p.StealTargets = new List<int>();
            AddEnemy(victim, p);
            victim.AddNews(p, "STEAL");
            Pushes.Gold(victim);
            session.Send("SBSTEAL", Params.D("gold", p.Gold, "stealinf", info));
        }

        [Command("VIP_REMOVE_ISLAND_FOR_STEAL")]
        public static void RemoveIslandForSteal(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            if (!p.IsVip() || p.StealTargets.Count == 0 || p.StealHidden != 0)
            {
                session.SendError("VIP_REMOVE_ISLAND_FOR_STEAL", 1001, "Only a VIP can hide one island, once per steal");
                return;
            }
            // hides the poorest island
            p.StealHidden = p.StealTargets.Select(session.World.FindPlayer).OrderBy(o => o.Gold).First().Id;
            session.Send("VIP_REMOVE_ISLAND_FOR_STEAL", Params.D("plid", p.StealHidden));
        }

        [Command("GET_NEXT_STEAL")]
        public static void NextSteal(Session session, Dictionary<string, object> data)
        {
            if (!session.Player.X2)
            {
                session.SendError("GET_NEXT_STEAL", 1001, "No second steal");
                return;
            }
            session.Send("GET_NEXT_STEAL", NewSteal(session, false));
        }

        [Command("SBATTACK")]
        public static void Attack(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            int t = data.Int("itemtyp");
            Player target = session.World.FindPlayer(p.AttackTarget);
            if (target == null || t < 1 || t > 5)
            {
                session.SendError("SBATTACK", 1001, "Nothing to attack");
                return;
            }
            int status;
            string key;
            long pay;
            if (target.ShieldVipEnd > DateTime.UtcNow)
            {
                status = 1;
                key = "ATTACK_SHIELD";
                pay = ShieldedAttackGold;
            }
            else if (target.Shield > 0)
            {
                target.Shield--;
                status = 1;
                key = "ATTACK_SHIELD";
                pay = ShieldedAttackGold;
                Pushes.Shield(target);
            }
            else if (target.ReflectionStatus() == 1)
            {
                status = 2;
                key = "ATTACK_FLECT";
                pay = 0;
            }
            else
            {
                status = 0;
                pay = AttackGold;
                if (target.Statuses[t] == 1 || target.Levels[t] == 0)
                {
                    target.Levels[t] = Math.Max(0, target.Levels[t] - 1);
                    target.Statuses[t] = 2;
                    key = "ATTACK_DESTROY";
                }
                else
                {
                    target.Statuses[t] = 1;
                    key = "ATTACK_BROKEN";
                }
            }
            p.Gold += pay;
            p.AttackTarget = 0;
            AddEnemy(target, p);
            target.AddNews(p, key);
            Pushes.Attacked(target, t, status);
            session.Send("SBATTACK", Params.D("gold", p.Gold, "atkstt", status));
        }

        [Command("GET_NEXT_ATTACK")]
        public static void NextAttack(Session session, Dictionary<string, object> data)
        {
            if (!session.Player.X2)
            {
                session.SendError("GET_NEXT_ATTACK", 1001, "No second attack");
                return;
            }
            session.Send("GET_NEXT_ATTACK", NewAttack(session, false));
        }

        [Command("GATTACK")]
        public static void ChangeAttack(Session session, Dictionary<string, object> data)
        {
            Player target = session.World.FindPlayer(data.Int("plid"));
            if (target == null || target == session.Player || session.Player.AttackTarget == 0)
            {
                session.SendError("GATTACK", 1001, "This player cannot be attacked");
                return;
            }
            session.Player.AttackTarget = target.Id;
            session.Send("GATTACK", Params.D("plbase", target.PlBase()));
        }

        static List<object> Enemies(Session session, List<int> ids)
        {
            return ids.Select(session.World.FindPlayer).Where(o => o != null).Select(o => (object)o.Enemy()).ToList();
        }

        [Command("GET_FRIEND_LIST")]
        public static void FriendList(Session session, Dictionary<string, object> data)
        {
            session.Send("GET_FRIEND_LIST", Params.D("list_friend", Enemies(session, session.Player.Friends)));
        }

        [Command("GET_ENEMY")]
        public static void EnemyList(Session session, Dictionary<string, object> data)
        {
            session.Send("GET_ENEMY", Params.D("list_enemy", Enemies(session, session.Player.Enemies)));
        }

        [Command("GET_USER_NEAR_BY")]
        public static void NearBy(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            p.Longitude = data.Dbl("longitude");
            p.Latitude = data.Dbl("latitude");
            // plain degrees-to-km distance, nearest first
            var list = session.World.Players.Where(o => o != p)
                .Select(o => new { o, km = Math.Sqrt(Math.Pow(o.Longitude - p.Longitude, 2) + Math.Pow(o.Latitude - p.Latitude, 2)) * 111.0 })
                .OrderBy(x => x.km).Select(x => (object)x.o.Enemy(x.km)).ToList();
            session.Send("GET_USER_NEAR_BY", Params.D("list_near_by", list));
        }
    }
}
