// Stand-in for the game's servers (SmartFox game server and web service): plain in-memory state on 127.0.0.1, not the real servers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    /// <summary>
    /// The web service's sm= calls. A reply is {"res","msg","data"}: res "0" is a refusal whose msg the
    /// client shows or checks; otherwise data is handed to the caller, and an empty msg means success.
    /// </summary>
    internal static class WebService
    {
        // PlayType sent as pmgct
        private const int PlayDaily = 0;
        private const int PlayItem = 1;
        private const int TreasureLocks = 3;
        private const long TreasureGold = 100000;
        private static readonly long[] CardGold = { 50000, 150000, 500000, 1000000, 5000000 };

        public static Dictionary<string, object> Call(StandInServer server, NameValueCollection form)
        {
            var world = server.World;
            string sm = form["sm"] ?? "";
            lock (world.Lock)
            {
                switch (sm)
                {
                    case "loginGuest":
                        return LoginGuest(server, form["ui"] ?? "");
                    case "l":
                        return LoginFacebook(server, form["ft"] ?? "");
                    case "lbunap":
                        var account = world.Players.Find(p => !p.IsBot && !p.IsGuest && p.UserName == form["un"] && p.Password == form["ps"]);
                        return account == null ? Fail("Wrong user name or password") : Login(server, account);
                    case "r":
                        return Register(world, form["un"] ?? "", form["ps"] ?? "");
                    case "bgii":
                        // the web page's parameters (rp), sent once; nothing reads them, so the stand-in keeps none
                        return Ok(null);
                    case "gtf":
                        string user = FacebookUser(form["ft"] ?? "");
                        var invited = world.Players.Find(p => p.FacebookId != "" && p.FacebookId == user);
                        return invited == null ? Fail("ID_LOGIN_FAIL") : Ok(Params.D("total", invited.Invites));
                }
                var player = world.Players.Find(p => p.Token != "" && p.Token == form["wst"]);
                if (player == null)
                {
                    return Fail("ID_LOGIN_FAIL");
                }
                switch (sm)
                {
                    case "pmgc":
                        return PlayCard(world, player, int.Parse(form["pmgct"] ?? "0"));
                    case "ocdb":
                        if (player.TreasureLocks > 0)
                        {
                            return Fail("The treasure is still locked");
                        }
                        player.Gold += TreasureGold;
                        player.TreasureLocks = TreasureLocks;
                        return Ok(Params.D("gold", TreasureGold, "ttpmg", player.TreasureLocks));
                    case "rpn":
                        player.PushId = form["nid"] ?? "";
                        return Ok(null);
                    case "if":
                        player.Invites += CountInvited(form["ifd"] ?? "");
                        return Ok(Params.D("hiafr", form["isInviteAllFriend"] == "1" ? "1" : "0", "msg", form["isInviteAllFriend"] == "1" ? "All your friends are invited" : ""));
                    case "fivf":
                        string last = form["ltgif"] ?? "";
                        return Ok(Params.D("irif", last == "" ? "1" : "0", "ltgif", last == "" ? DateTime.UtcNow.ToString("yyyyMMddHHmmss") : last));
                    case "bg":
                        int cardGems = Redeem(server, "card", form["cc"] ?? "", "");
                        if (cardGems == 0)
                        {
                            return Ok(Params.D("res", "3", "msg", "Invalid or used card code"), "3");
                        }
                        player.Gem += cardGems;
                        Pushes.Gem(player);
                        FirstCharge(player);
                        return Ok(Params.D("res", "2", "msg", "You received " + cardGems + " gems", "g", cardGems), "2");
                    case "bgbr":
                        return Gems(player, Redeem(server, "qr", form["cc"] ?? "", ""), "Invalid or used code", true);
                    case "uuc":
                        return Gems(player, Redeem(server, "gift", form["gc"] ?? "", "#" + player.Id), "ID_WARNING_DU_LIEU_KHONG_HOP_LE");
                    case "iapIos":
                        return Fail("The purchase could not be verified");
                    case "sf":
                        player.Shares++;
                        return Ok(null);
                    case "lf":
                        player.Likes++;
                        return Ok(null);
                    case "receiveSevenDayReward":
                        return RewardCommands.GiveDailyReward(player) ? Ok(null) : Fail("Today's reward is already claimed");
                    case "linkAccount":
                        string token = FacebookUser(form["ft"] ?? "");
                        if (world.Players.Any(p => p != player && p.FacebookId != "" && p.FacebookId == token))
                        {
                            return Ok(Params.D("status", 2));
                        }
                        player.FacebookId = token;
                        player.IsGuest = false;
                        return Ok(Params.D("status", 1));
                }
                return Fail("Unknown method " + sm);
            }
        }

        private static Dictionary<string, object> Ok(Dictionary<string, object> data, string res = "1")
        {
            return Params.D("res", res, "msg", "", "data", data ?? new Dictionary<string, object>());
        }

        private static Dictionary<string, object> Fail(string msg)
        {
            return Params.D("res", "0", "msg", msg);
        }

        private static Dictionary<string, object> LoginGuest(StandInServer server, string uid)
        {
            var player = uid == "" ? null : server.World.Players.Find(p => p.IsGuest && p.UserName == uid);
            if (player == null)
            {
                player = server.World.NewPlayer();
                player.IsGuest = true;
                player.UserName = uid != "" ? uid : "guest" + player.Id;
                player.Password = Guid.NewGuid().ToString("N");
            }
            return Login(server, player);
        }

        // The Facebook stand-in's access token ("userId|random") names the user.
        private static string FacebookUser(string token)
        {
            return token.Split('|')[0];
        }

        private static Dictionary<string, object> LoginFacebook(StandInServer server, string token)
        {
            token = FacebookUser(token);
            if (token == "")
            {
                return Fail("ID_LOGIN_FAIL");
            }
            var player = server.World.Players.Find(p => p.FacebookId == token);
            if (player == null)
            {
                player = server.World.NewPlayer();
                player.FacebookId = token;
                player.UserName = "fb" + player.Id;
                player.Password = Guid.NewGuid().ToString("N");
            }
            return Login(server, player);
        }

        private static Dictionary<string, object> Register(World world, string userName, string password)
        {
            if (userName == "" || password == "")
            {
                return Fail("ID_WARNING_DU_LIEU_KHONG_HOP_LE");
            }
            if (world.Players.Any(p => p.UserName == userName))
            {
                return Fail("This user name is taken");
            }
            var player = world.NewPlayer();
            player.UserName = userName;
            player.Password = password;
            return Ok(Params.D("un", userName));
        }

        // Login reply data: the game server's address, zone, room, user and password, and the token (wst) of later calls.
        private static Dictionary<string, object> Login(StandInServer server, Player player)
        {
            player.Token = Guid.NewGuid().ToString("N");
            var islands = (List<object>)server.World.ReadData("island_config.json")["islands"];
            int maximumWorker = islands.Max(i => ((List<object>)((Dictionary<string, object>)i)["workers"]).Count);
            return Ok(Params.D("wst", player.Token, "ip", "127.0.0.1", "port", server.GamePort, "zone", StandInServer.Zone,
                "room", StandInServer.Room, "un", player.UserName, "ps", player.Password, "ui", player.IsGuest ? player.UserName : "",
                "nai", "stand-in-onesignal-app", "npn", "0", "DiscountIAP", "", "DiscountMectel", "", "DiscountReddot", "",
                "maximumWorker", maximumWorker));
        }

        // A card flip: slot 1..5 pays CardGold; a paid flip (Item) uses a free card, else gems; each flip takes a treasure lock.
        private static Dictionary<string, object> PlayCard(World world, Player player, int playType)
        {
            if (playType == PlayDaily && player.NextDailyBonus > DateTime.UtcNow)
            {
                return Fail("The daily card is not ready yet");
            }
            if (playType == PlayItem)
            {
                if (player.FreeCard > 0)
                {
                    player.FreeCard--;
                }
                else if (player.Gem >= player.GemCardCost)
                {
                    player.Gem -= player.GemCardCost;
                }
                else
                {
                    return Fail("Not enough gems");
                }
            }
            int slot = world.Random.Next(1, 6);
            player.Gold += CardGold[slot - 1];
            player.TreasureLocks = Math.Max(0, player.TreasureLocks - 1);
            if (playType == PlayDaily)
            {
                player.NextDailyBonus = DateTime.UtcNow.AddDays(1);
                return Ok(Params.D("slot", slot, "gold", CardGold[slot - 1], "cdpmgc", Player.Seconds(player.NextDailyBonus), "ttpmg", player.TreasureLocks));
            }
            Pushes.Gem(player);
            Pushes.FreeCard(player);
            return Ok(Params.D("slot", slot, "gold", CardGold[slot - 1], "g", player.Gem, "fmgcr", player.FreeCard,
                "grpmgc", player.GemCardCost, "ttpmg", player.TreasureLocks));
        }

        // The gems of a code in codes.json (section card, qr or gift), once per code (+ owner); 0 when invalid or used.
        private static int Redeem(StandInServer server, string section, string code, string owner)
        {
            var codes = (Dictionary<string, object>)World.ReadOwn("codes.json")[section];
            if (!codes.ContainsKey(code) || !server.UsedCodes.Add(section + ":" + code + owner))
            {
                return 0;
            }
            return codes.Int(code);
        }

        // QR codes (bgbr) are payments, gift codes (uuc) are not.
        private static Dictionary<string, object> Gems(Player player, int gems, string error, bool payment = false)
        {
            if (gems == 0)
            {
                return Fail(error);
            }
            player.Gem += gems;
            Pushes.Gem(player);
            if (payment)
            {
                FirstCharge(player);
            }
            return Ok(null);
        }

        // The first payment (card or QR) gives the first-charge gift of server_shop.json once, and tells the game session.
        private static void FirstCharge(Player p)
        {
            if (p.ReceiveFirstCharge == 1)
            {
                return;
            }
            var gift = (Dictionary<string, object>)World.ReadOwn("server_shop.json")["firstCharge"];
            p.ReceiveFirstCharge = 1;
            p.VipId = Math.Max(p.CurrentVipId(), 1);
            p.VipEnd = (p.VipEnd > DateTime.UtcNow ? p.VipEnd : DateTime.UtcNow).AddDays(gift.Int("vipDays"));
            p.ActiveReflection = 2;
            Pushes.Vip(p);
            p.Shield = Math.Min(p.MaxShield, p.Shield + gift.Int("shield"));
            Pushes.Shield(p);
            Reward.Spin(gift.Int("spin")).Give(p);
            Reward.Gold(gift.Int("gold")).Give(p);
            p.Session?.Send("CONFIRM_RECEIVE_FIRST_CHARGE", new Dictionary<string, object>());
        }

        // ifd is the Facebook app-request result: {"request":..., "to":[ids] or "id,id"}.
        private static int CountInvited(string ifd)
        {
            var result = ifd.StartsWith("{") ? (Dictionary<string, object>)Json.Parse(ifd) : new Dictionary<string, object>();
            object to;
            result.TryGetValue("to", out to);
            return to is List<object> ? ((List<object>)to).Count : to is string ? ((string)to).Split(',').Length : 0;
        }
    }
}
