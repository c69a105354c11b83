// Stand-in for the game server and CDN: `dotnet run --project stubs/Server` starts it on 127.0.0.1
// (HTTP 6661, websocket 6660) and keeps it running until Ctrl+C.
using System;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = GameServer.Start();
            Console.WriteLine("Server stand-in: http://127.0.0.1:6661 (log-in, shops, CDN), ws://127.0.0.1:6660 (game). Ctrl+C stops.");
            server.WaitForShutdown();
        }
    }
}
