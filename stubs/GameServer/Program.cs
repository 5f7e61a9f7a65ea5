// Stand-in for the game's servers (SmartFox game server and web service): plain in-memory state on 127.0.0.1, not the real servers.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // Runs until Ctrl+C or the end of standard input.
        public static void Main(string[] args)
        {
            StandInServer.Log = Console.WriteLine;
            using (var server = StandInServer.Start())
            {
                Console.WriteLine("Stand-in game servers (not the real servers)");
                Console.WriteLine("Base URL (GAME_BASE_URL): " + server.BaseUrl);
                Console.WriteLine("Web service: " + server.BaseUrl + "/ws");
                Console.WriteLine("Game server: 127.0.0.1:" + server.GamePort + " zone " + StandInServer.Zone + " room " + StandInServer.Room);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    stop.Set();
                }) { IsBackground = true }.Start();
                stop.WaitOne();
            }
        }
    }
}
