// Stand-in for the game's server: VIP reflection and shield, flag, nickname, sky box, trial-VIP quest and first-charge info.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class ProfileCommands
    {
        const int SkyBoxCount = 3;
        const int ReflectionSeconds = 3600;
        const int TrialVipDays = 3;
        const int MaxNickLength = 20;

        [Command("VIP_ACTIVE_REFLECTION")]
        public static void ActiveReflection(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            if (p.ReflectionStatus() != 2)
            {
                session.SendError("VIP_ACTIVE_REFLECTION", 1001, "Reflection is not available");
                return;
            }
            p.ActiveReflection = 1;
            p.ReflectionEnd = DateTime.UtcNow.AddSeconds(ReflectionSeconds);
            session.Send("VIP_ACTIVE_REFLECTION", Params.D("activeVipReflection", 1, "timeVipReflection", ReflectionSeconds));
            Pushes.Reflection(p);
        }

        [Command("OPEN_SHIELD_IN_SUPER_VIP")]
        public static void OpenShieldSuperVip(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            if (!p.HasShieldVip())
            {
                session.SendError("OPEN_SHIELD_IN_SUPER_VIP", 1001, "The super VIP shield is not available");
                return;
            }
            p.ShieldVipEnd = DateTime.UtcNow.AddSeconds(p.ShieldVipTotal);
            // the reply first: the header's countdown then runs when the push marks the shield used
            session.Send("OPEN_SHIELD_IN_SUPER_VIP", Params.D("TimeShieldVipCurrent", Player.Seconds(p.ShieldVipEnd), "TimeShieldVipTotal", p.ShieldVipTotal));
            Pushes.Vip(p);
        }

        [Command("SET_USER_FLAG")]
        public static void SetFlag(Session session, Dictionary<string, object> data)
        {
            int id = data.Int("id");
            if (id < 1)
            {
                session.SendError("SET_USER_FLAG", 1001, "Unknown flag");
                return;
            }
            session.Player.Flag = id;
            session.Send("SET_USER_FLAG", Params.D("id", id, "plflag", id));
        }

        [Command("CHANGE_NICK")]
        public static void ChangeNick(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            string nick = data.Str("nick").Trim();
            if (nick.Length == 0 || nick.Length > MaxNickLength)
            {
                session.SendError("CHANGE_NICK", 1001, "Invalid name");
                return;
            }
            if (session.World.Players.Any(o => o != p && string.Equals(o.Name, nick, StringComparison.OrdinalIgnoreCase)))
            {
                session.SendError("CHANGE_NICK", 1002, "This name is taken");
                return;
            }
            if (p.NickChanges > 0)
            {
                session.SendError("CHANGE_NICK", 1003, "The name can be changed only once");
                return;
            }
            p.Name = nick;
            p.NickChanges++;
            session.Send("CHANGE_NICK", Params.D("nick", p.Name));
        }

        [Command("GET_RANDOM_NAME")]
        public static void RandomName(Session session, Dictionary<string, object> data)
        {
            World world = session.World;
            List<string> free = Player.RandomNames.Where(n => !world.Players.Any(o => o.Name == n)).ToList();
            string name = free.Count > 0 ? free[world.Random.Next(free.Count)] : Player.RandomNames[world.Random.Next(Player.RandomNames.Length)] + " " + world.Random.Next(100, 1000);
            session.Send("GET_RANDOM_NAME", Params.D("name", name));
        }

        static bool QuestFinished(Player p)
        {
            return p.Likes > 0 && p.Shares > 0 && p.Invites >= Player.RequireInvite;
        }

        [Command("QUEST_TRIAL_VIP")]
        public static void QuestTrialVip(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            session.Send("QUEST_TRIAL_VIP", Params.D("totalLike", p.Likes, "totalShare", p.Shares, "totalInvite", p.Invites,
                "requireInvite", Player.RequireInvite, "finishQuest", p.QuestTrialVip != 0 && QuestFinished(p) ? 1 : 0,
                "questReward", "VIP " + TrialVipDays + " days", "textShare", "Come and build your island with me!"));
        }

        [Command("RECEIVE_TRIAL_VIP")]
        public static void ReceiveTrialVip(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            if (p.QuestTrialVip == 0 || !QuestFinished(p))
            {
                session.SendError("RECEIVE_TRIAL_VIP", 1001, "The quest is not finished");
                return;
            }
            p.QuestTrialVip = 0;
            p.VipId = Math.Max(p.CurrentVipId(), 1);
            p.VipEnd = (p.VipEnd > DateTime.UtcNow ? p.VipEnd : DateTime.UtcNow).AddDays(TrialVipDays);
            p.ActiveReflection = 2;
            Pushes.Vip(p);
            session.Send("RECEIVE_TRIAL_VIP", Params.D("timeVip", p.TimeVip()));
        }

        [Command("GET_FIRST_CHARGE_REWARD_INFO")]
        public static void FirstChargeInfo(Session session, Dictionary<string, object> data)
        {
            var gift = (Dictionary<string, object>)World.ReadOwn("server_shop.json")["firstCharge"];
            session.Send("GET_FIRST_CHARGE_REWARD_INFO", Params.D(
                "vipid", Params.D("name", "VIP", "desc", gift.Int("vipDays") + " day(s) of VIP"),
                "spin", Params.D("name", "Spins", "desc", gift.Int("spin") + " spins"),
                "shield", Params.D("name", "Shields", "desc", gift.Int("shield") + " shields"),
                "gold", Params.D("name", "Gold", "desc", gift.Long("gold") + " gold"),
                "isactive", session.Player.ReceiveFirstCharge));
        }

        [Command("GET_SKY_BOX")]
        public static void GetSkyBox(Session session, Dictionary<string, object> data)
        {
            var list = Enumerable.Range(1, SkyBoxCount).Select(id => (object)Params.D("isactive", id == session.Player.SkyBox, "id", id, "asset", "skybox_" + id)).ToList();
            session.Send("GET_SKY_BOX", Params.D("lnsk", list));
        }

        [Command("SET_SKY_BOX")]
        public static void SetSkyBox(Session session, Dictionary<string, object> data)
        {
            int id = data.Int("id");
            if (id < 1 || id > SkyBoxCount)
            {
                session.SendError("SET_SKY_BOX", 1001, "Unknown sky box");
                return;
            }
            session.Player.SkyBox = id;
            session.Send("SET_SKY_BOX", Params.D("id", id, "decoration", "skybox_" + id));
        }

        [Command("CHANGE_LANGUAGE")]
        public static void ChangeLanguage(Session session, Dictionary<string, object> data)
        {
            // the client sends no language, so the stored one stays
            session.Send("CHANGE_LANGUAGE", Params.D("lang", session.Player.Language));
        }
    }
}
