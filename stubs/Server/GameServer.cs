// Stand-in for the game server and CDN: HTTP log-in, shop data and content files on one port, the
// game websocket on another, accounts and each player's data kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
    public class Account
    {
        public string Name;
        public string Password; // lower-case MD5 hex, as the client sends it
        public JsonObject Db;
        public string SpinDay;
        public Session Online;
    }

    public class Session
    {
        public uint Pid;
        public Account Acc;
        public WebSocket Socket;
        public int X;
        public JsonObject PendingFish;
        public bool Closing;
        public readonly List<Room> Rooms = new List<Room>();
        public readonly Channel<byte[]> Out = Channel.CreateUnbounded<byte[]>();

        public void Send(Writer w) { Out.Writer.TryWrite(w.ToArray()); }
    }

    public class Room
    {
        public short No;
        public string Key, Type, Name;
        public readonly List<Session> Members = new List<Session>();
    }

    public partial class GameServer
    {
        public const string BundleName = "game";
        /// <summary>Asset paths of the one content bundle: "null" fallbacks that Library.LoadAsset uses.</summary>
        static readonly string[] BundleAssets = {
            "assets/game/null.prefab", "assets/game/null.png", "assets/game/items/null.prefab",
            "assets/game/popups/null.prefab", "assets/game/effects/null.prefab"
        };

        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        readonly List<Session> sessions = new List<Session>();
        readonly CancellationTokenSource stop = new CancellationTokenSource();
        Random random;
        uint nextPid = 1;
        int wsPort;
        WebApplication app;
        string shopsText;
        JsonObject data;
        string bundleText, bundleHash;
        /// <summary>The bundle list version.txt names ("name_hash" joined by ';'); null names the one content bundle.</summary>
        public string BundleList;

        public static GameServer Start(string host = "127.0.0.1", int httpPort = 6661, int wsPort = 6660, int seed = 1)
        {
            var server = new GameServer();
            server.random = new Random(seed);
            server.wsPort = wsPort;
            server.shopsText = File.ReadAllText(FindDataFile("shops.json"));
            server.data = JsonNode.Parse(server.shopsText).AsObject();
            server.bundleText = "#bundle " + BundleName + "\n" + string.Join("\n", BundleAssets) + "\n";
            server.bundleHash = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(server.bundleText))).ToLowerInvariant();

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(2));
            builder.WebHost.ConfigureKestrel(o =>
            {
                o.Listen(IPAddress.Parse(host), httpPort);
                o.Listen(IPAddress.Parse(host), wsPort);
            });
            server.app = builder.Build();
            server.app.UseWebSockets();
            server.app.Run(server.Handle);
            server.app.StartAsync().GetAwaiter().GetResult();
            return server;
        }

        /// <summary>Blocks until Ctrl+C or SIGTERM stops the server.</summary>
        public void WaitForShutdown() { app.WaitForShutdown(); }

        public void Stop()
        {
            if (app == null) return;
            stop.Cancel();
            lock (gate)
            {
                foreach (var s in sessions) s.Socket.Abort();
            }
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            app = null;
        }

        /// <summary>A copy of the player's data as JSON, or null for an unknown name.</summary>
        public string DbJson(string username)
        {
            lock (gate)
            {
                return accounts.TryGetValue(username, out var a) ? Json(a.Db) : null;
            }
        }

        /// <summary>Drops the player's websocket from the server side, as a lost connection does.</summary>
        public void Drop(string username)
        {
            lock (gate)
            {
                if (accounts.TryGetValue(username, out var a) && a.Online != null) { a.Online.Closing = true; a.Online.Socket.Abort(); }
            }
        }

        static string FindDataFile(string name)
        {
            foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(GameServer).Assembly.Location), Directory.GetCurrentDirectory() })
            {
                if (string.IsNullOrEmpty(dir)) continue;
                string p = Path.Combine(dir, name);
                if (File.Exists(p)) return p;
            }
            throw new FileNotFoundException("server data file not found", name);
        }

        async Task Handle(HttpContext ctx)
        {
            if (ctx.Connection.LocalPort == wsPort)
            {
                if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
                await RunSocket(await ctx.WebSockets.AcceptWebSocketAsync());
                return;
            }
            string path = ctx.Request.Path.Value ?? "/";
            string last = path.Substring(path.LastIndexOf('/') + 1);
            var q = ctx.Request.Query;
            if (last == "version.txt")
            {
                // "<version>&;&;&;<bundle>_<hash>": the version is the client's own, read from the
                // path segment "v<version>", so its version check passes.
                string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                string version = parts.Take(parts.Length - 1).LastOrDefault(p => p.StartsWith("v"));
                await Text(ctx, (version == null ? "" : version.Substring(1)) + "&;&;&;" + (BundleList ?? BundleName + "_" + bundleHash));
            }
            else if (last == BundleName + "_" + bundleHash || last.StartsWith(BundleName + "_"))
            {
                await Text(ctx, bundleText, "application/octet-stream");
            }
            else if (q["cmd"] == "loadShops")
            {
                await Text(ctx, shopsText, "application/json; charset=utf-8");
            }
            else if (q["cmd"] == "login")
            {
                string answer;
                lock (gate) answer = Login(q["type"], q["username"], q["password"]);
                await Text(ctx, answer);
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }

        static Task Text(HttpContext ctx, string text, string type = "text/plain; charset=utf-8")
        {
            ctx.Response.ContentType = type;
            return ctx.Response.WriteAsync(text);
        }

        /// <summary>
        /// Answers as LoginManager reads it: a token holding "|" logs in, "wrong login" shows
        /// "Wrong username/password", any other text is shown as it is.
        /// </summary>
        string Login(string type, string user, string password)
        {
            user = user ?? "";
            password = password ?? "";
            switch (type)
            {
                case "db":
                    if (accounts.TryGetValue(user, out var a) && a.Password == password.ToLowerInvariant())
                        return NewToken(a);
                    return "wrong login";
                case "su":
                    if (user.Trim().Length < 3 || user.Contains('|') || password.Length < 3)
                        return "Username and password need at least 3 characters";
                    if (accounts.ContainsKey(user)) return "Username already taken";
                    var acc = NewAccount(user, Md5(password));
                    accounts[user] = acc;
                    return NewToken(acc);
                case "fb":
                    // The Facebook sign-in stand-in never confirms a token.
                    return "Facebook sign-in refused";
            }
            return "Unknown login type";
        }

        string NewToken(Account a)
        {
            string token = a.Name + "|" + Guid.NewGuid().ToString("N");
            tokens[token] = a;
            return token;
        }

        /// <summary>Same as LoginManager.MD5: ASCII bytes, lower-case hex.</summary>
        static string Md5(string s)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(s))).ToLowerInvariant();
        }

        async Task RunSocket(WebSocket ws)
        {
            var s = new Session { Socket = ws };
            lock (gate)
            {
                s.Pid = nextPid++;
                sessions.Add(s);
            }
            var writer = Task.Run(async () =>
            {
                try
                {
                    await foreach (var m in s.Out.Reader.ReadAllAsync())
                        await ws.SendAsync(m, WebSocketMessageType.Binary, true, CancellationToken.None);
                }
                catch (Exception) { }
            });
            var buf = new byte[1 << 16];
            var ms = new MemoryStream();
            try
            {
                while (ws.State == WebSocketState.Open && !s.Closing)
                {
                    var r = await ws.ReceiveAsync(new ArraySegment<byte>(buf), stop.Token);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    ms.Write(buf, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    byte[] msg = ms.ToArray();
                    ms.SetLength(0);
                    lock (gate)
                    {
                        try { HandleMessage(s, msg); }
                        catch (Exception e) { Log("bad message from " + s.Pid + ": " + e.Message); }
                    }
                }
            }
            catch (Exception) { }
            lock (gate)
            {
                Disconnect(s);
                sessions.Remove(s);
            }
            s.Out.Writer.TryComplete();
            await writer;
            try
            {
                if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
                    await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception) { }
        }

        static void Log(string s)
        {
            if (Environment.GetEnvironmentVariable("SERVER_LOG") == "1") Console.Error.WriteLine("[server] " + s);
        }
    }
}
