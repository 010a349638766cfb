// Stand-in for the game's server (not rebuilt): HTTP version check, blank images, an APK file and the WebSocket game channel, all on this machine.
//
// Hosted in-process (launcher, tests): new GameServer().Start("127.0.0.1", 80, 2500, 2501).
// HTTP on httpPort; WebSocket path "/" on racePort (race screens) and shopPort (shop screens).
// The app itself always calls port 80 / 2500 / 2501; other ports (when 80 is busy) only suit
// clients that are told them. The three ports must differ.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GameServerStandIn
{
    public class GameServer : IDisposable
    {
        static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly int[] EchoCmds = { 17, 18, 25, 19, 20, 21, 22, 23, 24, 11, 12 };

        class Client { public WebSocket Socket; public int Port; public SemaphoreSlim SendLock = new SemaphoreSlim(1, 1); }
        class Best { public int Ms; public DateTime At; }

        readonly object gate = new object();
        readonly List<Client> clients = new List<Client>();
        readonly List<(int Port, string Json)> received = new List<(int Port, string Json)>();
        readonly Dictionary<string, (string Name, string Team)> players = new Dictionary<string, (string Name, string Team)>();
        readonly Dictionary<string, Best> bests = new Dictionary<string, Best>();
        bool newBest;
        int qrCount;
        WebApplication app;
        CancellationTokenSource stopping;

        /// <summary>Version the check answers "1" (up to date) for; any other posted version gets "0".</summary>
        public string LatestVersion { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVER_LATEST_VERSION") ?? "1.0";
        public int HttpPort { get; private set; }
        public int RacePort { get; private set; }
        public int ShopPort { get; private set; }
        /// <summary>The server's own log lines.</summary>
        public event Action<string> Log;

        /// <summary>Every WebSocket packet received so far: (port, json), in arrival order (a snapshot).</summary>
        public (int Port, string Json)[] Received { get { lock (gate) return received.ToArray(); } }

        /// <summary>Number of WebSocket clients connected now (both ports).</summary>
        public int ClientCount { get { lock (gate) return clients.Count; } }

        public void Start(string host = "127.0.0.1", int httpPort = 80, int racePort = 2500, int shopPort = 2501)
        {
            HttpPort = httpPort; RacePort = racePort; ShopPort = shopPort;
            stopping = new CancellationTokenSource();
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrelCore();
            builder.WebHost.UseUrls($"http://{host}:{httpPort}", $"http://{host}:{racePort}", $"http://{host}:{shopPort}");
            var web = builder.Build();
            web.UseWebSockets();
            web.Run(Handle);
            web.StartAsync().GetAwaiter().GetResult(); // throws (IOException) when a port is taken
            app = web;
            Write($"listening on {host}: HTTP {httpPort}, WebSocket {racePort} (race) and {shopPort} (shop)");
        }

        public void Stop()
        {
            if (app == null) return;
            stopping.Cancel();
            Client[] all;
            lock (gate) all = clients.ToArray();
            foreach (var c in all) c.Socket.Abort();
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
            app = null;
            Write("stopped");
        }

        public void Dispose() { Stop(); }

        /// <summary>Sends a text packet to every connected client; returns how many got it. Player lists (Cmd 50/51) are remembered for the ranks.</summary>
        public int Broadcast(string json)
        {
            try
            {
                var node = JsonNode.Parse(json);
                int cmd = CmdOf(node);
                if (cmd == 50 || cmd == 51) RememberPlayers(node["Msg"]?.ToString() ?? "");
            }
            catch (Exception e) { Write("broadcast of a packet that is not JSON: " + e.Message); }
            Client[] all;
            lock (gate) all = clients.ToArray();
            int sent = 0;
            foreach (var c in all)
                try { SendAsync(c, json).GetAwaiter().GetResult(); sent++; } catch (Exception) { }
            Write($"broadcast to {sent} client(s): {json}");
            return sent;
        }

        void Write(string line) { Log?.Invoke("[server] " + line); }

        async Task Handle(HttpContext ctx)
        {
            int port = ctx.Connection.LocalPort;
            string path = ctx.Request.Path.Value ?? "";
            if (port == RacePort || port == ShopPort)
            {
                if (path == "/" && ctx.WebSockets.IsWebSocketRequest) await RunSocket(ctx, port);
                else ctx.Response.StatusCode = 400;
                return;
            }
            if (HttpMethods.IsPost(ctx.Request.Method) && (path == "/race/index.php/Bisai/Jiekou/get_version" || path == "/app/index.php/Bisai/Jiekou/get_version1"))
            {
                string version = null;
                if (ctx.Request.HasFormContentType)
                {
                    var form = await ctx.Request.ReadFormAsync();
                    if (form.ContainsKey("version")) version = form["version"].ToString();
                }
                string cmd = version == null ? "2" : version == LatestVersion ? "1" : "0";
                string msg = JsonSerializer.Serialize(new Dictionary<string, string> { ["load_url"] = $"http://{ctx.Request.Host}/apk/game.apk" }, JsonOpts);
                string body = JsonSerializer.Serialize(new Dictionary<string, string> { ["Cmd"] = cmd, ["Msg"] = msg }, JsonOpts);
                Write($"POST {path} version={version ?? "(missing)"} -> Cmd {cmd}");
                ctx.Response.ContentType = "application/json; charset=utf-8";
                await ctx.Response.Body.WriteAsync(new byte[] { 0xEF, 0xBB, 0xBF }.Concat(Encoding.UTF8.GetBytes(body)).ToArray());
            }
            else if (HttpMethods.IsGet(ctx.Request.Method) && Regex.IsMatch(path, @"^/(qr|head)/[^/]+\.png$"))
            {
                ctx.Response.ContentType = "image/png";
                ctx.Response.ContentLength = BlankPng.Length;
                await ctx.Response.Body.WriteAsync(BlankPng);
            }
            else if (HttpMethods.IsGet(ctx.Request.Method) && Regex.IsMatch(path, @"^/apk/[^/]+$"))
            {
                byte[] file = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("stand-in package " + path.Substring(5) + "\n", 128)));
                Write($"GET {path} ({file.Length} bytes)");
                ctx.Response.ContentType = "application/vnd.android.package-archive";
                ctx.Response.ContentLength = file.Length;
                await ctx.Response.Body.WriteAsync(file);
            }
            else ctx.Response.StatusCode = 404;
        }

        async Task RunSocket(HttpContext ctx, int port)
        {
            var client = new Client { Socket = await ctx.WebSockets.AcceptWebSocketAsync(), Port = port };
            int n;
            lock (gate) { clients.Add(client); n = ++qrCount; }
            Write($"client connected on {port}");
            try
            {
                string qr = $"http://{ctx.Request.Host.Host}{(HttpPort == 80 ? "" : ":" + HttpPort)}/qr/{n}.png";
                await SendAsync(client, Packet(101, qr));
                Write("sent " + Packet(101, qr));
                var buffer = new byte[8192];
                var text = new MemoryStream();
                while (client.Socket.State == WebSocketState.Open)
                {
                    var r = await client.Socket.ReceiveAsync(buffer, stopping.Token);
                    if (r.MessageType == WebSocketMessageType.Close) break;
                    text.Write(buffer, 0, r.Count);
                    if (!r.EndOfMessage) continue;
                    string json = Encoding.UTF8.GetString(text.ToArray());
                    text.SetLength(0);
                    lock (gate) received.Add((port, json));
                    string answer = Answer(json);
                    if (answer == null) continue;
                    await SendAsync(client, answer);
                    if (!answer.StartsWith("{\"Cmd\":100,")) Write("sent " + answer);
                }
                if (client.Socket.State == WebSocketState.CloseReceived)
                    await client.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
            }
            catch (Exception) { }
            lock (gate) clients.Remove(client);
            Write($"client left {port}");
        }

        async Task SendAsync(Client c, string json)
        {
            await c.SendLock.WaitAsync();
            try { await c.Socket.SendAsync(Encoding.UTF8.GetBytes(json), WebSocketMessageType.Text, true, CancellationToken.None); }
            finally { c.SendLock.Release(); }
        }

        static int CmdOf(JsonNode node)
        {
            var v = node?["Cmd"];
            return v == null ? -1 : int.TryParse(v.ToString(), out int cmd) ? cmd : -1;
        }

        static string Packet(int cmd, string msg) { return JsonSerializer.Serialize(new Dictionary<string, object> { ["Cmd"] = cmd, ["Msg"] = msg }, JsonOpts); }

        static string Error(string text) { return JsonSerializer.Serialize(new Dictionary<string, object> { ["Cmd"] = 999, ["Msg"] = "", ["error"] = text }, JsonOpts); }

        /// <summary>The answer to one packet from the app, or null when none is due.</summary>
        string Answer(string json)
        {
            JsonNode node;
            try { node = JsonNode.Parse(json); } catch (Exception) { Write("received text that is not JSON: " + json); return Error("not json"); }
            int cmd = CmdOf(node);
            string msg = node?["Msg"]?.ToString() ?? "";
            if (cmd != 100) Write("received " + json);
            if (cmd == 100) return Packet(100, "");
            if (EchoCmds.Contains(cmd)) return Packet(cmd, msg);
            lock (gate)
            {
                switch (cmd)
                {
                    case 53: Write("free handles: " + msg); return null;
                    case 55:
                        int cut = msg.LastIndexOf('_');
                        if (cut <= 0 || !int.TryParse(msg.Substring(cut + 1), out int ms) || ms <= 0) return Error("bad best time");
                        string id = msg.Substring(0, cut);
                        if (!bests.TryGetValue(id, out var old) || ms < old.Ms) { bests[id] = new Best { Ms = ms, At = DateTime.Now }; newBest = true; }
                        return Packet(55, JsonSerializer.Serialize(new[] { PlayerRanks(id) }, JsonOpts));
                    case 56: return Packet(56, Boards(false));
                    case 57: return Packet(57, Boards(true));
                    case 60:
                        string state = newBest ? "1" : "0";
                        newBest = false;
                        return Packet(60, JsonSerializer.Serialize(new[] { new Dictionary<string, string> { ["shuaxin"] = state } }, JsonOpts));
                }
            }
            return Error("unknown cmd");
        }

        // Periods of the boards: day, week (from Monday), month, year; JSON keys and FirstPlayerCurrentRank suffixes.
        static readonly string[] PeriodKeys = { "day", "zhou", "yue", "nian" };
        static readonly string[] PeriodSuffixes = { "r", "z", "y", "n" };

        static DateTime PeriodStart(int period)
        {
            var today = DateTime.Today;
            switch (period)
            {
                case 0: return today;
                case 1: return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
                case 2: return new DateTime(today.Year, today.Month, 1);
                default: return new DateTime(today.Year, 1, 1);
            }
        }

        // Kept bests set within the period, best first (callers hold the lock).
        List<KeyValuePair<string, Best>> Ranked(int period)
        {
            var from = PeriodStart(period);
            return bests.Where(b => b.Value.At >= from).OrderBy(b => b.Value.Ms).ThenBy(b => b.Value.At).ToList();
        }

        string NameOf(string id) { return players.TryGetValue(id, out var p) ? p.Name : id; }
        string TeamOf(string id) { return players.TryGetValue(id, out var p) ? p.Team : ""; }
        static string Stamp(DateTime at) { return at.ToString("yyyy-MM-dd HH:mm:ss"); }

        // ShopRankClassify (national: NationalRankClassify, with team): the first ten of each period.
        string Boards(bool national)
        {
            var result = new Dictionary<string, object>();
            for (int p = 0; p < 4; p++)
                result[PeriodKeys[p]] = Ranked(p).Take(10).Select((b, i) =>
                {
                    var row = new Dictionary<string, object> { ["name"] = NameOf(b.Key), ["best_time"] = b.Value.Ms, ["add_time"] = Stamp(b.Value.At), ["rank"] = i + 1 };
                    if (national) row["team"] = TeamOf(b.Key);
                    return row;
                }).ToList();
            return JsonSerializer.Serialize(result, JsonOpts);
        }

        // FirstPlayerCurrentRank of one player: d_ (shop) and q_ (national) rank, best and time for each period.
        Dictionary<string, object> PlayerRanks(string id)
        {
            var best = bests[id];
            var row = new Dictionary<string, object> { ["name"] = NameOf(id), ["team"] = TeamOf(id), ["best_time"] = best.Ms };
            for (int p = 0; p < 4; p++)
            {
                int rank = Ranked(p).FindIndex(b => b.Key == id) + 1;
                foreach (string side in new[] { "d", "q" })
                {
                    row[$"{side}_rank_{PeriodSuffixes[p]}"] = rank;
                    row[$"{side}_best_time1_{PeriodSuffixes[p]}"] = best.Ms;
                    row[$"{side}_{PeriodSuffixes[p]}_t"] = Stamp(best.At);
                }
            }
            return row;
        }

        // Player lists the host sent (Cmd 50 race, 51 shop): a JSON array of {id, name, team?, ...} in Msg.
        void RememberPlayers(string msg)
        {
            JsonNode list;
            try { list = JsonNode.Parse(msg); } catch (Exception) { try { list = JsonNode.Parse(Regex.Unescape(msg)); } catch (Exception) { return; } }
            if (list is not JsonArray array) return;
            lock (gate)
                foreach (var p in array)
                {
                    string id = p?["id"]?.ToString();
                    if (id != null) players[id] = (p["name"]?.ToString() ?? "", p["team"]?.ToString() ?? "");
                }
        }

        /// <summary>A blank (white) 64x64 RGB PNG built in code.</summary>
        public static readonly byte[] BlankPng = MakePng(64, 64);

        static byte[] MakePng(int width, int height)
        {
            var raw = new byte[height * (1 + width * 3)];
            for (int y = 0; y < height; y++)
                Array.Fill(raw, (byte)0xFF, y * (1 + width * 3) + 1, width * 3); // filter byte 0, then white pixels
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, (uint)width); BigEndian(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 2; // 8 bits, RGB; compression, filter, interlace 0
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            var crc = new byte[4];
            BigEndian(crc, 0, Crc32(head.Skip(4).Concat(data)));
            s.Write(crc);
        }

        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static uint Crc32(IEnumerable<byte> bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }
}
