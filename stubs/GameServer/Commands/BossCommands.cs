// Stand-in for the game's server: the hunter-boss event (one boss per world, shots, shield, rewards, leaderboard) in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServer
{
    public sealed class BossFight
    {
        public long LifeTotal = 200000;
        public long Life = 200000;
        public DateTime End = DateTime.UtcNow.AddSeconds(900);
        public bool Over;
        public Dictionary<Player, long> Damage = new Dictionary<Player, long>();
        // players on the boss screen, who get the boss pushes
        public HashSet<Player> Present = new HashSet<Player>();
    }

    public partial class Player
    {
        public int BossTargets;
        public int BossShots;
        public List<Reward> BossRewards = new List<Reward>();
        public List<Reward> BossTopRewards = new List<Reward>();
    }

    public static class BossCommands
    {
        private const int CostForShoot = 1000;
        private const int CostForBreakShield = 5;
        private const int ShotsPerShield = 20;
        private const int ShieldSeconds = 30;
        private static readonly Reward[][] TopRewards = { new[] { Reward.Gem(50), Reward.Egg(3) }, new[] { Reward.Gem(30) }, new[] { Reward.Gem(10) } };
        private static readonly ConditionalWeakTable<World, BossFight> Fights = new ConditionalWeakTable<World, BossFight>();

        // The world's boss; time-out is found from the clock whenever a boss request comes.
        private static BossFight Fight(Session session)
        {
            var f = Fights.GetValue(session.World, w => new BossFight());
            if (!f.Over && DateTime.UtcNow >= f.End)
            {
                Finish(f, "BOSS_TIME_OVER");
            }
            return f;
        }

        private static List<Player> Ranked(BossFight f)
        {
            return f.Damage.OrderByDescending(x => x.Value).Select(x => x.Key).ToList();
        }

        private static int Rank(BossFight f, Player p)
        {
            return Ranked(f).IndexOf(p) + 1;
        }

        private static long DamageOf(BossFight f, Player p)
        {
            long d;
            return f.Damage.TryGetValue(p, out d) ? d : 0;
        }

        // Ends the fight: every shooter gets gold for the damage, the top three a rank reward.
        private static void Finish(BossFight f, string push)
        {
            f.Over = true;
            var ranked = Ranked(f);
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i].BossRewards.Add(Reward.Gold((int)(f.Damage[ranked[i]] / 2)));
                if (i < TopRewards.Length)
                {
                    ranked[i].BossTopRewards.AddRange(TopRewards[i]);
                }
            }
            foreach (var p in f.Present)
            {
                p.Session?.Send(push, new Dictionary<string, object>());
            }
            foreach (var p in ranked)
            {
                p.Session?.Send("ALERT_HAS_BOSS_REWARD", new Dictionary<string, object>());
            }
        }

        private static Dictionary<string, object> Info(BossFight f, Player p)
        {
            return Params.D("BossName", "John Hunter", "LifeBossLeft", f.Life, "LifeBossTotal", f.LifeTotal, "TimeBossLeft", Player.Seconds(f.End),
                "CostForShoot", CostForShoot, "CostForBreakShield", CostForBreakShield, "DamUser", DamageOf(f, p), "RankUser", Rank(f, p),
                "MinDelayTarget", 800, "MaxDelayTarget", 2000);
        }

        private static List<object> RewardList(IEnumerable<Reward> rewards)
        {
            return rewards.Select(r => (object)r.ToDict()).ToList();
        }

        // Joining a finished fight starts a new boss; BOSS_EVENT follows the reply.
        [Command("JoinBossEvent")]
        public static void JoinBossEvent(Session session, Dictionary<string, object> data)
        {
            var f = Fight(session);
            if (f.Over)
            {
                f = new BossFight();
                Fights.AddOrUpdate(session.World, f);
            }
            f.Present.Add(session.Player);
            session.Send("JoinBossEvent", Info(f, session.Player));
            session.Send("BOSS_EVENT", Info(f, session.Player));
        }

        [Command("LeaveBossEvent")]
        public static void LeaveBossEvent(Session session, Dictionary<string, object> data)
        {
            Fight(session).Present.Remove(session.Player);
            session.Send("LeaveBossEvent", new Dictionary<string, object>());
        }

        [Command("CreateTargetShootBoss")]
        public static void CreateTargetShootBoss(Session session, Dictionary<string, object> data)
        {
            if (Fight(session).Over)
            {
                session.SendError("CreateTargetShootBoss", 1001, "The boss event is over");
                return;
            }
            session.Player.BossTargets++;
            session.Send("CreateTargetShootBoss", new Dictionary<string, object>());
        }

        // One shot on a target: takes gold, hits the boss (perfect x3, cool x2, bad x1), sometimes pays a reward.
        [Command("ShootBoss")]
        public static void ShootBoss(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var f = Fight(session);
            var random = session.World.Random;
            if (f.Over || p.BossTargets < 1)
            {
                session.SendError("ShootBoss", 1001, f.Over ? "The boss event is over" : "There is no target to shoot");
                return;
            }
            if (p.Gold < CostForShoot)
            {
                session.SendError("ShootBoss", 1004, "Not enough gold");
                return;
            }
            p.BossTargets--;
            p.Gold -= CostForShoot;
            int rs = random.Next(3);
            long damage = Math.Min(f.Life, random.Next(500, 1500) * (3 - rs));
            f.Life -= damage;
            f.Damage[p] = DamageOf(f, p) + damage;
            var reply = Params.D("rs", rs, "grhb", 0, "gemrhb", 0, "damage", f.Damage[p], "currentDamage", damage);
            if (rs == 0)
            {
                reply["grhb"] = 2 * CostForShoot;
                p.Gold += 2 * CostForShoot;
            }
            if (random.Next(10) == 0)
            {
                reply["gemrhb"] = 1;
                Reward.Gem(1).Give(p);
            }
            if (random.Next(20) == 0)
            {
                reply["irhb"] = Params.D("assetNamePrefix", Reward.Banana(1).Prefix);
                Reward.Banana(1).Give(p);
            }
            reply["rank"] = Rank(f, p);
            Pushes.Gold(p);
            session.Send("ShootBoss", reply);
            foreach (var x in f.Present)
            {
                x.Session?.Send("UPDATE_BOSS_HP", Params.D("LifeBossLeft", f.Life, "LifeBossTotal", f.LifeTotal));
            }
            if (f.Life == 0)
            {
                Finish(f, "BOSS_DIE");
            }
            else if (++p.BossShots % ShotsPerShield == 0)
            {
                session.Send("BOSS_SHIELD", Params.D("TimeShield", ShieldSeconds));
            }
        }

        [Command("BREAK_SHIELD")]
        public static void BreakShield(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            if (p.Gem < CostForBreakShield)
            {
                session.SendError("BREAK_SHIELD", 1002, "Not enough gems");
                return;
            }
            p.Gem -= CostForBreakShield;
            Pushes.Gem(p);
            session.Send("BREAK_SHIELD", new Dictionary<string, object>());
        }

        [Command("GET_USER_BOSS_REWARD")]
        public static void GetUserBossReward(Session session, Dictionary<string, object> data)
        {
            var f = Fight(session);
            session.Send("GET_USER_BOSS_REWARD", Params.D("items", RewardList(session.Player.BossRewards),
                "damage", DamageOf(f, session.Player), "rank", Rank(f, session.Player)));
        }

        [Command("CLAIM_USER_BOSS_REWARD")]
        public static void ClaimUserBossReward(Session session, Dictionary<string, object> data)
        {
            Claim(session, "CLAIM_USER_BOSS_REWARD", session.Player.BossRewards);
        }

        [Command("GET_LIST_REWARD_TOP_LIST")]
        public static void GetListRewardTopList(Session session, Dictionary<string, object> data)
        {
            var items = TopRewards.Select((r, i) => (object)Params.D("rank", i + 1, "items", RewardList(r))).ToList();
            session.Send("GET_LIST_REWARD_TOP_LIST", Params.D("items", items));
        }

        [Command("CLAIM_REWARD_TOP_LIST")]
        public static void ClaimRewardTopList(Session session, Dictionary<string, object> data)
        {
            Claim(session, "CLAIM_REWARD_TOP_LIST", session.Player.BossTopRewards);
        }

        private static void Claim(Session session, string cmd, List<Reward> rewards)
        {
            if (rewards.Count == 0)
            {
                session.SendError(cmd, 1001, "No reward to claim");
                return;
            }
            var given = RewardList(rewards);
            foreach (var r in rewards)
            {
                r.Give(session.Player);
            }
            rewards.Clear();
            session.Send(cmd, Params.D("items", given));
        }

        [Command("BOSS_LEADER_BOARD")]
        public static void BossLeaderBoard(Session session, Dictionary<string, object> data)
        {
            var f = Fight(session);
            var items = Ranked(f).Select((x, i) => (object)Params.D("plid", x.Id, "plflag", x.Flag, "nick", x.Name, "facebookId", x.FacebookId,
                "score", f.Damage[x], "rank", i + 1)).ToList();
            session.Send("BOSS_LEADER_BOARD", Params.D("items", items));
        }
    }
}
