// Stand-in for the game's server: daily reward, gacha, video ad, mail, happy-weekend and tutorial commands on in-memory player state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    // One reward: Type 1 gold, 2 gems, 3 spins, 4 tickets, 5 special item (Id = shop item id), 6 pet egg (Id = pet kind).
    public sealed class Reward
    {
        public int Type;
        public int Id;
        public int Quantity;
        public string Name;
        public string Prefix;

        public static Reward Gold(int quantity)
        {
            return new Reward { Type = 1, Quantity = quantity, Name = "Gold", Prefix = "item_gold" };
        }

        public static Reward Gem(int quantity)
        {
            return new Reward { Type = 2, Quantity = quantity, Name = "Gem", Prefix = "item_gem" };
        }

        public static Reward Spin(int quantity)
        {
            return new Reward { Type = 3, Quantity = quantity, Name = "Spin", Prefix = "item_spin" };
        }

        public static Reward Ticket(int quantity)
        {
            return new Reward { Type = 4, Quantity = quantity, Name = "Ticket", Prefix = "item_ticket" };
        }

        public static Reward Banana(int quantity)
        {
            return new Reward { Type = 5, Id = 6, Quantity = quantity, Name = "Banana", Prefix = "item_banana" };
        }

        public static Reward Egg(int kind)
        {
            return new Reward { Type = 6, Id = kind, Quantity = 1, Name = "Pet egg", Prefix = kind + "_eggavatar" };
        }

        public Dictionary<string, object> ToDict()
        {
            return Params.D("id", this.Id, "type", this.Type, "name", this.Name, "desc", this.Quantity + " " + this.Name,
                "assetNamePrefix", this.Prefix, "quantity", this.Quantity);
        }

        // Reply keys of SPIN_GACHA and WATCH_VIDEO_AD_COMPLETE: gold, gem, spin amounts, or an item's assetNamePrefix ("" otherwise).
        public Dictionary<string, object> ReplyDict()
        {
            return Params.D("gold", this.Type == 1 ? this.Quantity : 0, "gem", this.Type == 2 ? this.Quantity : 0,
                "spin", this.Type == 3 ? this.Quantity : 0, "assetNamePrefix", this.Type > 3 ? this.Prefix : "", "quantity", this.Quantity);
        }

        public void Give(Player p)
        {
            switch (this.Type)
            {
                case 1:
                    p.Gold += this.Quantity;
                    Pushes.Gold(p);
                    break;
                case 2:
                    p.Gem += this.Quantity;
                    Pushes.Gem(p);
                    break;
                case 3:
                    p.Spin += this.Quantity;
                    Pushes.Spin(p);
                    break;
                case 4:
                    p.Ticket += this.Quantity;
                    Pushes.Ticket(p);
                    if (p.Ticket == this.Quantity)
                    {
                        // none before: the spin screen turns to the ticket wheel
                        p.Session?.Send("OPEN_SPIN_HAVE_TICKET", new Dictionary<string, object>());
                    }
                    break;
                case 5:
                    int owned;
                    p.SpecialItems.TryGetValue(this.Id, out owned);
                    p.SpecialItems[this.Id] = owned + this.Quantity;
                    Pushes.Items(p);
                    break;
                case 6:
                    p.Pets.Add(new PetState { Id = p.Pets.Max(x => x.Id) + 1, Kind = this.Id });
                    break;
            }
        }
    }

    public sealed class MailEntry
    {
        public int Id;
        public string TitleKey;
        public string DescKey;
        public List<Reward> Items = new List<Reward>();
    }

    public partial class Player
    {
        public int DailyRewardDay;
        public DateTime DailyRewardClaimed;
        public List<Dictionary<string, object>> GachaHistory = new List<Dictionary<string, object>>();
        public int AdsWatched;
        public DateTime AdsDay;
        public DateTime AdsNext;
        public List<MailEntry> Mails = new List<MailEntry>
        {
            new MailEntry { Id = 1, TitleKey = "ID_MAIL_WELCOME_TITLE", DescKey = "ID_MAIL_WELCOME_DESC", Items = new List<Reward> { Reward.Gold(10000), Reward.Spin(10) } },
        };
        public HashSet<int> WeekendClaimed = new HashSet<int>();
        public Dictionary<int, int> Tutorials = new Dictionary<int, int>();
    }

    public static class RewardCommands
    {
        private const int AdsMax = 5;
        private const int AdsCooldown = 300;

        private static readonly Reward[][] DailyRewards =
        {
            new[] { Reward.Gold(2000) },
            new[] { Reward.Spin(10) },
            new[] { Reward.Gem(5) },
            new[] { Reward.Banana(3) },
            new[] { Reward.Gold(10000) },
            new[] { Reward.Spin(20) },
            new[] { Reward.Gem(20), Reward.Ticket(3) },
        };

        private static readonly Reward[] GachaRewards = { Reward.Gold(5000), Reward.Gold(10000), Reward.Gold(20000), Reward.Gem(5), Reward.Banana(2), Reward.Ticket(1) };
        private static readonly Reward[] GachaVipRewards = { Reward.Gold(50000), Reward.Gold(100000), Reward.Gem(30), Reward.Ticket(2), Reward.Egg(2), Reward.Egg(3) };
        // the ticket wheel, slot 0..9
        private static readonly Reward[] WheelRewards =
        {
            Reward.Gold(10000), Reward.Spin(5), Reward.Gem(5), Reward.Banana(3), Reward.Gold(50000),
            Reward.Spin(20), Reward.Gem(20), Reward.Banana(10), Reward.Gold(200000), Reward.Egg(3),
        };
        private static readonly Reward[] AdRewards = { Reward.Gold(5000), Reward.Spin(5), Reward.Gem(2), Reward.Banana(1) };
        // happy weekend goals: stars reached -> reward
        private static readonly int[] WeekendGoals = { 5, 15, 30, 50 };
        private static readonly Reward[] WeekendRewards = { Reward.Gold(20000), Reward.Spin(20), Reward.Gem(20), Reward.Banana(5) };

        private static bool CanClaimDaily(Player p)
        {
            return p.DailyRewardClaimed.Date < DateTime.UtcNow.Date;
        }

        [Command("OPEN_DAILY_REWARD")]
        public static void OpenDailyReward(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var days = new List<object>();
            for (int i = 0; i < DailyRewards.Length; i++)
            {
                bool claimable = i == p.DailyRewardDay % DailyRewards.Length && CanClaimDaily(p);
                days.Add(Params.D("name", "Day " + (i + 1), "isactive", claimable ? 1 : 0,
                    "items", DailyRewards[i].Select(r => (object)r.ToDict()).ToList()));
            }
            session.Send("OPEN_DAILY_REWARD", Params.D("items", days));
        }

        [Command("CLAIM_DAILY_REWARD")]
        public static void ClaimDailyReward(Session session, Dictionary<string, object> data)
        {
            if (!GiveDailyReward(session.Player))
            {
                session.SendError("CLAIM_DAILY_REWARD", 1001, "Today's reward is already claimed");
                return;
            }
            session.Send("CLAIM_DAILY_REWARD", new Dictionary<string, object>());
        }

        // The day's reward of the seven-day round, once a day (also the web service's receiveSevenDayReward).
        public static bool GiveDailyReward(Player p)
        {
            if (!CanClaimDaily(p))
            {
                return false;
            }
            foreach (var r in DailyRewards[p.DailyRewardDay % DailyRewards.Length])
            {
                r.Give(p);
            }
            p.DailyRewardDay++;
            p.DailyRewardClaimed = DateTime.UtcNow;
            return true;
        }

        [Command("OPEN_GACHA")]
        public static void OpenGacha(Session session, Dictionary<string, object> data)
        {
            Gacha(session, "OPEN_GACHA", false, GachaRewards);
        }

        [Command("OPEN_GACHA_VIP")]
        public static void OpenGachaVip(Session session, Dictionary<string, object> data)
        {
            Gacha(session, "OPEN_GACHA_VIP", true, GachaVipRewards);
        }

        // Takes the current cost in gems and gives one reward; the reply carries the next cost (cog / cogv).
        private static void Gacha(Session session, string cmd, bool vip, Reward[] rewards)
        {
            var p = session.Player;
            int cost = vip ? p.GachaVipCost : p.GachaCost;
            if (p.Gem < cost)
            {
                session.SendError(cmd, 1002, "Not enough gems");
                return;
            }
            p.Gem -= cost;
            Pushes.Gem(p);
            var r = rewards[session.World.Random.Next(rewards.Length)];
            r.Give(p);
            var reply = Params.D("gold", r.Type == 1 ? r.Quantity : 0, "gem", r.Type == 2 ? r.Quantity : 0, "cog", p.GachaCost, "cogv", p.GachaVipCost);
            if (r.Type > 2)
            {
                reply["irog"] = Params.D("assetNamePrefix", r.Prefix, "quantity", r.Quantity);
            }
            session.Send(cmd, reply);
        }

        // One ticket turns the wheel; the slot and its reward go to the history.
        [Command("SPIN_GACHA")]
        public static void SpinGacha(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            if (p.Ticket < 1)
            {
                session.SendError("SPIN_GACHA", 1001, "You have no ticket");
                return;
            }
            p.Ticket--;
            Pushes.Ticket(p);
            int slot = session.World.Random.Next(WheelRewards.Length);
            var r = WheelRewards[slot];
            r.Give(p);
            p.GachaHistory.Insert(0, Params.D("assetNamePrefix", r.Prefix, "name", r.Name, "desc", r.Quantity + " " + r.Name));
            if (p.GachaHistory.Count > 20)
            {
                p.GachaHistory.RemoveAt(20);
            }
            var reply = r.ReplyDict();
            reply["id"] = slot;
            session.Send("SPIN_GACHA", reply);
        }

        [Command("SPIN_GACHA_HISTORY_REWARD")]
        public static void SpinGachaHistory(Session session, Dictionary<string, object> data)
        {
            session.Send("SPIN_GACHA_HISTORY_REWARD", Params.D("gshr", session.Player.GachaHistory.Cast<object>().ToList()));
        }

        [Command("TICKET_INFO_EARN")]
        public static void TicketInfoEarn(Session session, Dictionary<string, object> data)
        {
            session.Send("TICKET_INFO_EARN", Params.D("ticket", session.Player.Ticket));
        }

        // Sends the ad timing: time 0 means an ad may open now.
        public static void PushTimeAds(Player p)
        {
            DateTime now = DateTime.UtcNow;
            if (p.AdsDay != now.Date)
            {
                p.AdsDay = now.Date;
                p.AdsWatched = 0;
            }
            int time = p.AdsWatched >= AdsMax ? Player.Seconds(now.Date.AddDays(1)) : Player.Seconds(p.AdsNext);
            p.Session?.Send("UPDATE_TIME_ADS", Params.D("time", time, "timeAdsShow", p.AdsWatched, "timeAdsShowMax", AdsMax));
        }

        [Command("WATCH_VIDEO_AD_COMPLETE")]
        public static void WatchVideoAdComplete(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            DateTime now = DateTime.UtcNow;
            if (p.AdsDay != now.Date)
            {
                p.AdsDay = now.Date;
                p.AdsWatched = 0;
            }
            if (p.AdsWatched >= AdsMax || p.AdsNext > now)
            {
                session.SendError("WATCH_VIDEO_AD_COMPLETE", 1001, "No ad reward now, come back later");
                return;
            }
            p.AdsWatched++;
            p.AdsNext = now.AddSeconds(AdsCooldown);
            var r = AdRewards[session.World.Random.Next(AdRewards.Length)];
            r.Give(p);
            session.Send("WATCH_VIDEO_AD_COMPLETE", r.ReplyDict());
            PushTimeAds(p);
        }

        [Command("GET_MAIL_BOX")]
        public static void GetMailBox(Session session, Dictionary<string, object> data)
        {
            var mails = session.Player.Mails.Select(m => (object)Params.D("id", m.Id, "title_loc_id", m.TitleKey, "title_loc_param", new List<object>(),
                "desc_loc_id", m.DescKey, "desc_loc_param", new List<object>(), "items", m.Items.Select(r => (object)r.ToDict()).ToList())).ToList();
            session.Send("GET_MAIL_BOX", Params.D("mails", mails));
        }

        // Gives the mail's items and removes the mail, so they come only once.
        [Command("RECEIVE_MAIL")]
        public static void ReceiveMail(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var mail = p.Mails.Find(m => m.Id == data.Int("id"));
            if (mail == null)
            {
                session.SendError("RECEIVE_MAIL", 1001, "This mail is already received");
                return;
            }
            p.Mails.Remove(mail);
            foreach (var r in mail.Items)
            {
                r.Give(p);
            }
            session.Send("RECEIVE_MAIL", new Dictionary<string, object>());
        }

        // The happy-weekend event counts the player's stars against the goals; status 1 marks a claimed goal.
        [Command("OPEN_EVENT_HAPPY_WEEKEND")]
        public static void OpenEventHappyWeekend(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var items = new List<object>();
            for (int i = 0; i < WeekendGoals.Length; i++)
            {
                var r = WeekendRewards[i];
                items.Add(Params.D("id", i + 1, "name", r.Name, "assetNamePrefix", r.Prefix, "title_loc_id", "ID_HAPPY_WEEKEND_GOAL",
                    "title_loc_param", WeekendGoals[i].ToString(), "desc_loc_id", "ID_HAPPY_WEEKEND_GOAL_DESC",
                    "status", p.WeekendClaimed.Contains(i + 1) ? 1 : 0, "conditionValue", WeekendGoals[i], "quantity", r.Quantity));
            }
            session.Send("OPEN_EVENT_HAPPY_WEEKEND", Params.D("title_loc_id", "ID_HAPPY_WEEKEND_TITLE", "title_loc_param", new List<object>(),
                "desc_loc_id", "ID_HAPPY_WEEKEND_DESC", "desc_loc_param", new List<object>(), "value", p.Star, "eventType", 1, "items", items));
        }

        [Command("CLAIM_REAWARD_EVENT_HAPPY_WEEKEND")]
        public static void ClaimHappyWeekend(Session session, Dictionary<string, object> data)
        {
            var p = session.Player;
            var reached = Enumerable.Range(0, WeekendGoals.Length).Where(i => p.Star >= WeekendGoals[i] && !p.WeekendClaimed.Contains(i + 1)).ToList();
            if (reached.Count == 0)
            {
                session.SendError("CLAIM_REAWARD_EVENT_HAPPY_WEEKEND", 1001, "No reward to claim yet");
                return;
            }
            foreach (int i in reached)
            {
                p.WeekendClaimed.Add(i + 1);
                WeekendRewards[i].Give(p);
            }
            session.Send("CLAIM_REAWARD_EVENT_HAPPY_WEEKEND", new Dictionary<string, object>());
        }

        [Command("OPEN_TOP_HAPPY_WEEKEND")]
        public static void OpenTopHappyWeekend(Session session, Dictionary<string, object> data)
        {
            var top = session.World.Players.OrderByDescending(x => x.Star).Take(20)
                .Select((x, i) => (object)Params.D("plname", x.Name, "score", x.Star, "rank", i + 1, "facebookId", x.FacebookId)).ToList();
            session.Send("OPEN_TOP_HAPPY_WEEKEND", Params.D("leaderboard", top));
        }

        [Command("FINISH_TUTORIAL")]
        public static void FinishTutorial(Session session, Dictionary<string, object> data)
        {
            session.Player.FirstTimeEnterGame = 0;
            session.Send("FINISH_TUTORIAL", new Dictionary<string, object>());
        }

        [Command("SUBMIT_TUTORIAL")]
        public static void SubmitTutorial(Session session, Dictionary<string, object> data)
        {
            session.Player.Tutorials[data.Int("tutorialId")] = data.Int("tutorialStep");
            session.Send("SUBMIT_TUTORIAL", new Dictionary<string, object>());
        }
    }
}
