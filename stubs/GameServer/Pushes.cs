// Stand-in for the game's server: the UPDATE_* and other pushes sent to a player's session after a state change.
using System.Collections.Generic;

namespace GameServer
{
    public static class Pushes
    {
        public static void Gold(Player p)
        {
            p.Session?.Send("UPDATE_GOLD", Params.D("gold", p.Gold));
        }

        public static void Gem(Player p, string desc = "")
        {
            p.Session?.Send("UPDATE_GEM", Params.D("gem", p.Gem, "desc", desc));
        }

        public static void Spin(Player p)
        {
            p.Session?.Send("UPDATE_SPIN", Params.D("current_spin", p.Spin));
        }

        public static void Ticket(Player p)
        {
            p.Session?.Send("UPDATE_TICKET", Params.D("ticket", p.Ticket));
        }

        public static void Vip(Player p, string desc = "")
        {
            p.Session?.Send("UPDATE_VIP", Params.D("timeVip", p.TimeVip(), "timeVipReflection", Player.Seconds(p.ReflectionEnd),
                "activeVipReflection", p.ReflectionStatus(), "max_shield", p.MaxShield, "vipid", p.CurrentVipId(),
                "IsHaveShieldVip", p.HasShieldVip() ? 1 : 0, "desc", desc));
        }

        public static void Shield(Player p, string desc = "")
        {
            p.Session?.Send("UPDATE_SHIELD", Params.D("shield", p.Shield, "max_shield", p.MaxShield, "desc", desc));
        }

        public static void Items(Player p, string desc = "")
        {
            p.Session?.Send("UPDATE_ITEM", Params.D("items", p.Specials(), "desc", desc));
        }

        public static void FreeCard(Player p, string desc = "")
        {
            p.Session?.Send("UPDATE_FREE_MINI_GAME_CARD", Params.D("fmgcr", p.FreeCard, "desc", desc));
        }

        public static void News(Player p, NewsEntry entry)
        {
            p.Session?.Send("UPDATE_NEWS", Params.D("news", entry.ToDict()));
        }

        public static void Reflection(Player p)
        {
            p.Session?.Send("UPDATE_ACTIVE_REFLECTION", Params.D("activeVipReflection", p.ReflectionStatus(), "timeVipReflection", Player.Seconds(p.ReflectionEnd)));
        }

        // UINF to the attacked player: the hit item after the attack and how the attack went.
        public static void Attacked(Player p, int itemType, int attackStatus)
        {
            p.Session?.Send("UINF", Params.D("itemtyp", itemType, "itemlvl", p.Levels[itemType], "ifix", p.Statuses[itemType], "atkstt", attackStatus));
        }
    }
}
