// Stand-in for the game's server: the world and friend leaderboards (by star, then gold) and the news list.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class BoardCommands
    {
        const int BoardSize = 50;

        static List<object> Board(IEnumerable<Player> players)
        {
            return players.OrderByDescending(o => o.Star).ThenByDescending(o => o.Gold).Take(BoardSize).Select((o, i) =>
            {
                var row = o.PlBase();
                row["rank"] = i + 1;
                return (object)row;
            }).ToList();
        }

        [Command("GET_LEADER_BOARD_WORLD")]
        public static void WorldBoard(Session session, Dictionary<string, object> data)
        {
            session.Send("GET_LEADER_BOARD_WORLD", Params.D("leaderboard", Board(session.World.Players)));
        }

        [Command("GET_LEADER_BOARD_FRIEND")]
        public static void FriendBoard(Session session, Dictionary<string, object> data)
        {
            Player p = session.Player;
            var players = session.World.Players.Where(o => o == p || p.Friends.Contains(o.Id));
            session.Send("GET_LEADER_BOARD_FRIEND", Params.D("leaderboard", Board(players)));
        }

        [Command("GET_NEWS")]
        public static void News(Session session, Dictionary<string, object> data)
        {
            session.Send("GET_NEWS", Params.D("news", session.Player.News.Select(n => (object)n.ToDict()).ToList()));
        }
    }
}
