// Stand-in for the game's server: a player's state in memory (economy, island, VIP, special items, friends, news), not the real server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Player
    {
        public const int TimeRegenSpin = 300;
        public const int RequireInvite = 5;
        // lvl*/ifix* key suffixes and island config price keys, indexed by ItemType (House=1 Ship=2 Tree=3 Pet=4 Icon=5)
        public static readonly string[] ItemKeys = { "", "ho", "sh", "tr", "pe", "ic" };
        public static readonly string[] ItemNames = { "", "House", "Ship", "Tree", "Pet", "Icon" };

        public long Gold = 5000;
        public long Gem = 50;
        public int Spin = 50;
        public int MaxSpin = 50;
        public DateTime SpinRegenFrom = DateTime.UtcNow;
        public int Shield;
        public int MaxShield = 3;
        public int Ticket;
        public int VipId;
        public DateTime VipEnd;
        public int ActiveReflection;
        public DateTime ReflectionEnd;
        public DateTime ShieldVipEnd;
        public int ShieldVipTotal = 28800;
        public int Flag = 1;
        public int IslandId = 1;
        public int Star;
        public int FreeCard;
        public DateTime NextDailyBonus;
        public int TreasureLocks = 3;
        public int GemCardCost = 5;
        public int GachaCost = 10;
        public int GachaVipCost = 50;
        // level (0..5) and ItemStatus (Normal=0 Broken=1 Destroy=2) by ItemType
        public int[] Levels = new int[6];
        public int[] Statuses = new int[6];
        public Dictionary<int, int> Workers = new Dictionary<int, int>();
        public long GoldBanked;
        public DateTime GoldFrom = DateTime.UtcNow;
        public string PetAsset = "1";
        public int PetType;
        // shop item id (server_shop.json "items") -> quantity owned
        public Dictionary<int, int> SpecialItems = new Dictionary<int, int>();
        public List<int> Friends = new List<int>();
        public List<int> Enemies = new List<int>();
        public List<NewsEntry> News = new List<NewsEntry>();
        public int SkyBox = 1;
        public string Language = "my";
        public int NickChanges;
        public int FirstTimeEnterGame = 1;
        public bool FirstSpin = true;
        public bool FirstSpinAttack = true;
        public bool FirstSpinSteal = true;
        public int ReceiveFirstCharge;
        public int QuestTrialVip = 1;
        public int Likes;
        public int Shares;
        public int Invites;
        public bool Started;
        public double Longitude;
        public double Latitude;
        public int AttackTarget;
        public List<int> StealTargets = new List<int>();
        public int StealHidden;
        public bool X2;
        public static readonly string[] RandomNames = { "Captain Coral", "Lucky Gull", "Island Fox", "Sea Breeze", "Golden Crab", "Palm Rider", "Wave Hopper", "Sandy Star" };

        public bool IsVip()
        {
            return this.VipId != 0 && this.VipEnd > DateTime.UtcNow;
        }

        public int CurrentVipId()
        {
            return this.IsVip() ? this.VipId : 0;
        }

        public int TimeVip()
        {
            return Seconds(this.VipEnd);
        }

        // 0 off, 1 on, 2 available (VIP only)
        public int ReflectionStatus()
        {
            if (!this.IsVip())
            {
                return 0;
            }
            return this.ActiveReflection == 1 && this.ReflectionEnd > DateTime.UtcNow ? 1 : 2;
        }

        public bool HasShieldVip()
        {
            return this.CurrentVipId() == 2 && this.ShieldVipEnd <= DateTime.UtcNow;
        }

        public static int Seconds(DateTime end)
        {
            return Math.Max(0, (int)(end - DateTime.UtcNow).TotalSeconds);
        }

        // Spins come back Config's FreeSpin (data/gameconfig_v14.json) per TimeRegenSpin seconds up to MaxSpin, as the client
        // adds them, counted from the time, not a timer.
        public void RegenSpin(World world)
        {
            DateTime now = DateTime.UtcNow;
            if (this.Spin >= this.MaxSpin)
            {
                this.SpinRegenFrom = now;
                return;
            }
            int n = (int)((now - this.SpinRegenFrom).TotalSeconds / TimeRegenSpin);
            this.Spin = Math.Min(this.MaxSpin, this.Spin + n * world.ReadData("gameconfig_v14.json").Int("FreeSpin"));
            this.SpinRegenFrom = this.Spin >= this.MaxSpin ? now : this.SpinRegenFrom.AddSeconds(n * TimeRegenSpin);
        }

        // seconds to the next refill, once RegenSpin has run
        public int RemainingRegenSpin()
        {
            return TimeRegenSpin - (int)(DateTime.UtcNow - this.SpinRegenFrom).TotalSeconds;
        }

        public Dictionary<string, object> PlBase()
        {
            var d = Params.D("plid", this.Id, "plflag", this.Flag, "plname", this.Name, "facebookId", this.FacebookId,
                "decoration", "skybox_" + this.SkyBox, "islid", this.IslandId, "star", this.Star, "vipid", this.CurrentVipId(),
                "TimeShieldVipCurrent", Seconds(this.ShieldVipEnd), "TimeShieldVipTotal", this.ShieldVipTotal,
                "assetNamePrefix", this.PetAsset, "petType", this.PetType);
            for (int t = 1; t <= 5; t++)
            {
                d["lvl" + ItemKeys[t]] = this.Levels[t];
                d["ifix" + ItemKeys[t]] = this.Statuses[t];
            }
            return d;
        }

        public Dictionary<string, object> Enemy(double distance = 0)
        {
            return Params.D("plid", this.Id, "facebookId", this.FacebookId, "plname", this.Name, "distance", distance, "vipid", this.CurrentVipId());
        }

        public Dictionary<string, object> CashKing()
        {
            return Params.D("avatarId", this.Id, "facebookId", this.FacebookId, "plname", this.Name, "gold", this.Gold);
        }

        // R-special rows of the items this player owns, from the shop catalogue
        public List<object> Specials()
        {
            var result = new List<object>();
            foreach (Dictionary<string, object> item in (List<object>)World.ReadOwn("server_shop.json")["items"])
            {
                int quantity;
                if (this.SpecialItems.TryGetValue(item.Int("id"), out quantity) && quantity > 0)
                {
                    var row = new Dictionary<string, object>(item);
                    row["quantity"] = quantity;
                    row["currentQuantity"] = quantity;
                    row["isactive"] = 1;
                    row["remaintime"] = 0;
                    row["erorrString"] = "No " + item.Str("name") + " left";
                    result.Add(row);
                }
            }
            return result;
        }

        // Uses one special item of this type (any pack of it); false when none is left.
        public bool UseSpecial(int type)
        {
            foreach (Dictionary<string, object> item in this.Specials())
            {
                if (item.Int("type") == type)
                {
                    this.SpecialItems[item.Int("id")]--;
                    Pushes.Items(this);
                    return true;
                }
            }
            return false;
        }

        public void AddNews(Player from, string key)
        {
            var entry = new NewsEntry { From = from.Id, Name = from.Name, FacebookId = from.FacebookId, Key = key, At = DateTime.UtcNow };
            this.News.Insert(0, entry);
            if (this.News.Count > 30)
            {
                this.News.RemoveAt(30);
            }
            Pushes.News(this, entry);
        }
    }

    public class NewsEntry
    {
        public int From;
        public string Name;
        public string FacebookId;
        public string Key;
        public DateTime At;

        public Dictionary<string, object> ToDict()
        {
            return Params.D("plid", this.From, "plname", this.Name, "facebookId", this.FacebookId, "newsKey", this.Key,
                "time", (int)(DateTime.UtcNow - this.At).TotalSeconds);
        }
    }
}
