// Stand-in for the game's servers (SmartFox game server and web service): plain in-memory state on 127.0.0.1, not the real servers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace GameServer
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandAttribute : Attribute
    {
        public CommandAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }

    public partial class Player
    {
        public int Id;
        public string UserName = "";
        public string Password = "";
        public string Token = "";
        public string Name = "";
        public string FacebookId = "";
        // the OneSignal id of the push registration (web rpn)
        public string PushId = "";
        public bool IsGuest;
        public bool IsBot;
        public Session Session;
    }

    public class Session
    {
        public Player Player;
        public World World;
        private readonly Action<string> writeLine;

        public Session(World world, Action<string> writeLine)
        {
            this.World = world;
            this.writeLine = writeLine;
        }

        public void Send(string cmd, Dictionary<string, object> data)
        {
            var line = Json.Write(new Dictionary<string, object> { { "t", "ext" }, { "cmd", cmd }, { "params", data ?? new Dictionary<string, object>() } });
            StandInServer.Log?.Invoke("game server -> " + line);
            lock (this)
            {
                try
                {
                    this.writeLine(line);
                }
                catch (Exception)
                {
                    // the connection is gone; its reader marks the player offline
                }
            }
        }

        public void SendError(string cmd, int ec, string erorrString)
        {
            this.Send(cmd, Params.D("ec", ec, "erorrString", erorrString));
        }

        // Runs the [Command] handler for cmd under World.Lock; an unknown command gets no answer.
        public void Dispatch(string cmd, Dictionary<string, object> data)
        {
            Action<Session, Dictionary<string, object>> handler;
            StandInServer.Log?.Invoke("game server <- " + cmd + " " + Json.Write(data));
            lock (this.World.Lock)
            {
                if (!Handlers.TryGetValue(cmd, out handler))
                {
                    return;
                }
                try
                {
                    handler(this, data ?? new Dictionary<string, object>());
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + cmd + " failed: " + e);
                }
            }
        }

        private static readonly Dictionary<string, Action<Session, Dictionary<string, object>>> Handlers = FindHandlers();

        private static Dictionary<string, Action<Session, Dictionary<string, object>>> FindHandlers()
        {
            var result = new Dictionary<string, Action<Session, Dictionary<string, object>>>();
            foreach (var type in typeof(Session).Assembly.GetTypes().Where(t => t.IsAbstract && t.IsSealed))
            {
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    foreach (var attribute in method.GetCustomAttributes<CommandAttribute>())
                    {
                        result[attribute.Name] = (Action<Session, Dictionary<string, object>>)method.CreateDelegate(typeof(Action<Session, Dictionary<string, object>>));
                    }
                }
            }
            return result;
        }
    }

    public class World
    {
        public readonly object Lock = new object();
        public string DataDir;
        public Random Random = new Random();
        public List<Player> Players = new List<Player>();
        public string BaseUrl;

        public World(string dataDir = null)
        {
            this.DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
            for (int i = 1; i <= 5; i++)
            {
                var bot = this.NewPlayer();
                bot.IsBot = true;
                bot.Name = "Bot " + i;
                bot.UserName = "bot" + i;
            }
        }

        public Player FindPlayer(int id)
        {
            return this.Players.Find(p => p.Id == id);
        }

        public Player NewPlayer()
        {
            var player = new Player();
            player.Id = this.Players.Count == 0 ? 1 : this.Players.Max(p => p.Id) + 1;
            this.Players.Add(player);
            return player;
        }

        public Dictionary<string, object> ReadData(string relativePath)
        {
            return (Dictionary<string, object>)Json.Parse(File.ReadAllText(Path.Combine(this.DataDir, relativePath)));
        }

        // The stand-in's own data (codes.json, server_shop.json): copied beside its assembly, outside the served data/.
        public static Dictionary<string, object> ReadOwn(string name)
        {
            return (Dictionary<string, object>)Json.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, name)));
        }
    }

    public static class Json
    {
        public static object Parse(string text)
        {
            using (var document = JsonDocument.Parse(text))
            {
                return Convert(document.RootElement);
            }
        }

        public static string Write(object value)
        {
            return JsonSerializer.Serialize(value);
        }

        private static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dict[property.Name] = Convert(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long l;
                    return element.TryGetInt64(out l) ? (object)l : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }

    public static class Params
    {
        public static int Int(this Dictionary<string, object> data, string key)
        {
            return (int)data.Long(key);
        }

        public static long Long(this Dictionary<string, object> data, string key)
        {
            object value;
            if (!data.TryGetValue(key, out value) || value == null)
            {
                return 0;
            }
            if (value is string)
            {
                long l;
                return long.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : 0;
            }
            return System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public static double Dbl(this Dictionary<string, object> data, string key)
        {
            object value;
            if (!data.TryGetValue(key, out value) || value == null)
            {
                return 0;
            }
            if (value is string)
            {
                double d;
                return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            return System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public static string Str(this Dictionary<string, object> data, string key)
        {
            object value;
            if (!data.TryGetValue(key, out value) || value == null)
            {
                return "";
            }
            return value as string ?? System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static Dictionary<string, object> D(params object[] keyValues)
        {
            var result = new Dictionary<string, object>();
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                result[(string)keyValues[i]] = keyValues[i + 1];
            }
            return result;
        }
    }
}
