// Stand-in for the game's server: pet commands (eggs, active pet, feeding, levels) on in-memory player state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public sealed class PetState
    {
        public int Id;
        public int Kind;
        // 0 while it is an egg
        public int Level;
        public long Exp;
        public DateTime ExpFrom;
        public bool Active;
    }

    public partial class Player
    {
        public List<PetState> Pets = new List<PetState> { new PetState { Id = 1, Kind = 1, Active = true } };
    }

    public static class PetCommands
    {
        private const int MaxLevel = 5;
        private const int BananaExp = 50;
        private const int Banana = 6;
        private static readonly string[] Names = { "", "Minion", "Dragon", "Unicorn" };
        private static readonly long[] EggPrices = { 0, 2000, 20000, 50000 };

        private static long ExpPerSecond(PetState pet)
        {
            return pet.Level;
        }

        private static long ExpNextLevel(PetState pet)
        {
            return 60L * pet.Level * pet.Level;
        }

        // Exp grows with time from ExpFrom up to the next level's exp; eggs and max-level pets do not grow.
        private static long CurrentExp(PetState pet)
        {
            if (pet.Level == 0 || pet.Level >= MaxLevel)
            {
                return pet.Exp;
            }
            return Math.Min(ExpNextLevel(pet), pet.Exp + ExpPerSecond(pet) * (long)(DateTime.UtcNow - pet.ExpFrom).TotalSeconds);
        }

        private static Dictionary<string, object> Detail(PetState pet)
        {
            var bonus = Enumerable.Range(1, MaxLevel).Select(lv => (object)Params.D("name", "Level " + lv,
                "desc", "+" + lv + " exp per second", "isactive", pet.Level >= lv ? 1 : 0)).ToList();
            return Params.D("id", pet.Id, "exp_per_second", ExpPerSecond(pet), "current_exp", CurrentExp(pet), "exp_next_level", ExpNextLevel(pet),
                "name", Names[pet.Kind], "desc", "A level " + pet.Level + " " + Names[pet.Kind], "maxLevel", MaxLevel, "level", pet.Level, "items", bonus);
        }

        private static PetState Find(Session session, string cmd, Dictionary<string, object> data, bool hatched)
        {
            var pet = session.Player.Pets.Find(x => x.Id == data.Int("id"));
            if (pet == null || (pet.Level > 0) != hatched)
            {
                session.SendError(cmd, 1001, hatched ? "This pet is not hatched" : "This pet is already hatched");
                return null;
            }
            return pet;
        }

        [Command("GET_USER_PET")]
        public static void GetUserPet(Session session, Dictionary<string, object> data)
        {
            var pets = session.Player.Pets.Select(x => (object)Params.D("id", x.Id, "assetNamePrefix", x.Kind.ToString(), "isactive", x.Active ? 1 : 0,
                "type", x.Level > 0 ? 1 : 0, "maxLevel", MaxLevel, "gold", EggPrices[x.Kind], "name", Names[x.Kind], "level", x.Level)).ToList();
            session.Send("GET_USER_PET", Params.D("pets", pets));
        }

        [Command("GET_PET_DETAIL")]
        public static void GetPetDetail(Session session, Dictionary<string, object> data)
        {
            var pet = Find(session, "GET_PET_DETAIL", data, true);
            if (pet != null)
            {
                session.Send("GET_PET_DETAIL", Detail(pet));
            }
        }

        [Command("BREAK_EGG")]
        public static void BreakEgg(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var pet = Find(session, "BREAK_EGG", data, false);
            if (pet == null)
            {
                return;
            }
            if (p.Gold < EggPrices[pet.Kind])
            {
                session.SendError("BREAK_EGG", 1004, "Not enough gold");
                return;
            }
            p.Gold -= EggPrices[pet.Kind];
            pet.Level = 1;
            pet.ExpFrom = DateTime.UtcNow;
            if (pet.Active)
            {
                p.PetType = 1;
            }
            Pushes.Gold(p);
            session.Send("BREAK_EGG", Detail(pet));
        }

        [Command("ACTIVE_PET")]
        public static void ActivePet(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var pet = Find(session, "ACTIVE_PET", data, true);
            if (pet == null)
            {
                return;
            }
            foreach (var x in p.Pets)
            {
                x.Active = x == pet;
            }
            p.PetAsset = pet.Kind.ToString();
            p.PetType = 1;
            session.Send("ACTIVE_PET", Detail(pet));
        }

        [Command("FEED_PET")]
        public static void FeedPet(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var pet = Find(session, "FEED_PET", data, true);
            if (pet == null)
            {
                return;
            }
            if (pet.Level >= MaxLevel)
            {
                session.SendError("FEED_PET", 1001, "This pet is at its highest level");
                return;
            }
            if (!p.UseSpecial(Banana))
            {
                session.SendError("FEED_PET", 1003, "You have no banana");
                return;
            }
            pet.Exp = Math.Min(ExpNextLevel(pet), CurrentExp(pet) + BananaExp);
            pet.ExpFrom = DateTime.UtcNow;
            var reply = Detail(pet);
            reply["exp"] = BananaExp;
            session.Send("FEED_PET", reply);
        }

        [Command("SUBMIT_PET_LEVEL_UP")]
        public static void SubmitPetLevelUp(Session session, Dictionary<string, object> data)
        {
            var pet = Find(session, "SUBMIT_PET_LEVEL_UP", data, true);
            if (pet == null)
            {
                return;
            }
            if (pet.Level >= MaxLevel || CurrentExp(pet) < ExpNextLevel(pet))
            {
                session.SendError("SUBMIT_PET_LEVEL_UP", 1001, "Not enough exp to level up");
                return;
            }
            pet.Level++;
            pet.Exp = 0;
            pet.ExpFrom = DateTime.UtcNow;
            session.Send("SUBMIT_PET_LEVEL_UP", Detail(pet));
        }
    }
}
