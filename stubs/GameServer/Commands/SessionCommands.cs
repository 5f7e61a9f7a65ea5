// Stand-in for the game's server: GPI (the player's whole state, also sent after the room join) and NOTIFY_READY.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class SessionCommands
    {
        [Command("GPI")]
        public static void Gpi(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            World world = session.World;
            if (!p.Started)
            {
                // a new player befriends the bots and is announced to everyone else
                p.Started = true;
                p.Friends.AddRange(world.Players.Where(o => o.IsBot && o != p && !p.Friends.Contains(o.Id)).Select(o => o.Id));
                foreach (Player other in world.Players.Where(o => !o.IsBot && o != p))
                {
                    other.AddNews(p, "NEW_LOGIN_USER");
                }
            }
            p.RegenSpin(world);
            Player king = world.Players.Where(o => o != p).OrderByDescending(o => o.Gold).FirstOrDefault() ?? p;
            session.Send("GPI", Params.D(
                "status", 0,
                "gold", p.Gold,
                "gem", p.Gem,
                "shield", p.Shield,
                "max_spin", p.MaxSpin,
                "current_spin", p.Spin,
                "remaining_time_regen_spin", p.RemainingRegenSpin(),
                "time_regen_spin", Player.TimeRegenSpin,
                "timedb", Player.Seconds(p.NextDailyBonus),
                "timetrs", p.TreasureLocks,
                "fmgcr", p.FreeCard,
                "plbase", p.PlBase(),
                "IsHaveShieldVip", p.HasShieldVip(),
                "timeVip", p.TimeVip(),
                "timeVipReflection", Player.Seconds(p.ReflectionEnd),
                "activeVipReflection", p.ReflectionStatus(),
                "QuestTrialVip", p.QuestTrialVip,
                "max_shield", p.MaxShield,
                "vipDailyBonusSpin", p.IsVip() ? 20 : 0,
                "IsFirstTimeEnterGame", p.FirstTimeEnterGame,
                "firstSpin", p.FirstSpin ? 1 : 0,
                "receiveFirstCharge", p.ReceiveFirstCharge,
                "items", p.Specials(),
                "gemRequirePlayMiniGameCard", p.GemCardCost,
                "cog", p.GachaCost,
                "cogv", p.GachaVipCost,
                "cash_king", king.CashKing(),
                "news", p.News.Select(n => (object)n.ToDict()).ToList()));
            RewardCommands.PushTimeAds(p);
        }

        [Command("NOTIFY_READY")]
        public static void NotifyReady(Session session, Dictionary<string, object> data)
        {
            session.Send("NOTIFY_READY", new Dictionary<string, object>());
        }
    }
}
