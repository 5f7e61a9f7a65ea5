// Stand-in for the game's servers (SmartFox game server and web service): plain in-memory state on 127.0.0.1, not the real servers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// HTTP (data/ files and the web service at BaseUrl + "/ws") and the game server (JSON lines over TCP),
    /// each on a free 127.0.0.1 port, sharing one World.
    /// </summary>
    public sealed partial class StandInServer : IDisposable
    {
        public const string Zone = "IslandZone";
        public const string Room = "Island";
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>Where the servers say what they serve and answer (the host and the console program print it); null: silent.</summary>
        public static Action<string> Log;

        public string BaseUrl;
        public int GamePort;
        public World World;
        // card/QR codes (and gift codes per player) already redeemed; used under World.Lock
        internal readonly HashSet<string> UsedCodes = new HashSet<string>();
        private TcpListener game;
        private readonly List<TcpClient> clients = new List<TcpClient>();

        public static StandInServer Start(string dataDir = null)
        {
            var server = new StandInServer();
            server.World = new World(dataDir);
            server.game = new TcpListener(IPAddress.Loopback, 0);
            server.game.Start();
            server.GamePort = ((IPEndPoint)server.game.LocalEndpoint).Port;
            server.StartHttp();
            server.World.BaseUrl = server.BaseUrl;
            Run(server.AcceptGame);
            return server;
        }

        public void Dispose()
        {
            this.game.Stop();
            this.http.Close();
            lock (this.clients)
            {
                this.clients.ForEach(c => c.Close());
            }
        }

        /// <summary>Closes every game-server connection, as a lost network or a server restart does.</summary>
        public void DropConnections()
        {
            lock (this.clients)
            {
                this.clients.ForEach(c => c.Close());
            }
        }

        private static void Run(ThreadStart loop)
        {
            new Thread(loop) { IsBackground = true }.Start();
        }

        private void AcceptGame()
        {
            try
            {
                while (true)
                {
                    var client = this.game.AcceptTcpClient();
                    lock (this.clients)
                    {
                        this.clients.Add(client);
                    }
                    Run(() => this.Serve(client));
                }
            }
            catch (SocketException)
            {
                // stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // One connection: login to the zone, join the room (then GPI), ext requests to the [Command] handlers.
        private void Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Utf8);
            var writer = new StreamWriter(stream, Utf8) { AutoFlush = true, NewLine = "\n" };
            var session = new Session(this.World, writer.WriteLine);
            Action<object[]> reply = keyValues =>
            {
                lock (session)
                {
                    writer.WriteLine(Json.Write(Params.D(keyValues)));
                }
            };
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = (Dictionary<string, object>)Json.Parse(line);
                    switch (message.Str("t"))
                    {
                        case "login":
                            lock (this.World.Lock)
                            {
                                var player = message.Str("zone") == Zone ? this.World.Players.Find(p => !p.IsBot && p.UserName == message.Str("user") && p.Password == message.Str("pass")) : null;
                                if (player == null)
                                {
                                    reply(new object[] { "t", "login", "ok", false, "error", "Wrong zone, user or password" });
                                    break;
                                }
                                session.Player = player;
                                player.Session = session;
                                reply(new object[] { "t", "login", "ok", true });
                            }
                            break;
                        case "join":
                            if (session.Player == null || message.Str("room") != Room)
                            {
                                reply(new object[] { "t", "join", "ok", false, "error", "Not logged in or no such room" });
                                break;
                            }
                            reply(new object[] { "t", "join", "ok", true, "room", Room });
                            session.Dispatch("GPI", new Dictionary<string, object>());
                            break;
                        case "ext":
                            if (session.Player != null)
                            {
                                session.Dispatch(message.Str("cmd"), message["params"] as Dictionary<string, object>);
                            }
                            break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                lock (this.World.Lock)
                {
                    if (session.Player != null && session.Player.Session == session)
                    {
                        session.Player.Session = null;
                    }
                }
                lock (this.clients)
                {
                    this.clients.Remove(client);
                }
                client.Close();
            }
        }
    }
}
