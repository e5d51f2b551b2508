// Stand-in for the game's web server (the PHP endpoints at the fixed address that the game's
// scripts post to). A small program on 127.0.0.1 that keeps its data in memory and computes every
// answer from what it is sent; it checks no pass or key. The game reaches it as an HTTP proxy: its
// requests arrive in absolute form (POST http://203.0.113.10/Registration.php) and are routed by
// path only.
//
// Command line: GameServer PORT [--bundle-version N] [--bundle-md5 HEX]
//   PORT              port on 127.0.0.1 (0: any free port; the address is in app.Urls)
//   --bundle-version  the voice bundle's version that ReturnVoiceBundleInfo.php states (default 1)
//   --bundle-md5      the MD5 that ReturnVoiceBundleInfo.php states, as the server's admin recorded
//                     it (default: the served bundle's real MD5)
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public static class ServerHost
    {
        public const string AdPath = "Ads/ad_1.mp4";
        public const string BundlePath = "VoiceBundle/bundle";
        public const int VoiceLocations = 52;   // voice locations 0..51
        public const int PageSize = 9;

        /// <summary>
        /// Builds the server from a command line (PORT [--bundle-version N] [--bundle-md5 HEX]),
        /// starts it and returns it; the caller stops it (StopAsync) and disposes it.
        /// </summary>
        public static WebApplication Start(string[] args)
        {
            Options options = Options.Parse(args);

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
            {
                Args = new string[0],
                ContentRootPath = AppContext.BaseDirectory,
            });
            builder.Logging.ClearProviders();
            builder.Logging.AddSimpleConsole();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, options.Port));

            WebApplication app = builder.Build();
            Map(app, new GameData(), Bundle.Build(), options);
            try
            {
                app.StartAsync().GetAwaiter().GetResult();
            }
            catch
            {
                ((IDisposable)app).Dispose();
                throw;
            }
            return app;
        }

        public static int Main(string[] args)
        {
            WebApplication app;
            try
            {
                app = Start(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: GameServer PORT [--bundle-version N] [--bundle-md5 HEX]");
                return 2;
            }
            catch (IOException e)   // e.g. the port is taken
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            Console.WriteLine("game server stand-in listening on " + string.Join(", ", app.Urls));
            app.WaitForShutdownAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
            return 0;
        }

        static void Map(WebApplication app, GameData data, byte[] bundle, Options options)
        {
            string bundleMd5 = options.BundleMd5 ?? Md5Hex(bundle);
            byte[] adFile = new byte[16];   // a blank placeholder for the video ad

            app.MapPost("/Registration.php", async (HttpContext ctx) =>
            {
                IFormCollection form = await ReadForm(ctx);
                await Text(ctx, data.Register(form["Username"].ToString()));
            });

            app.MapPost("/LeaderboardUpdate.php", async (HttpContext ctx) =>
            {
                IFormCollection form = await ReadForm(ctx);
                int distance, score;
                string answer;
                if (!int.TryParse(form["Distance"].ToString(), out distance) ||
                    !int.TryParse(form["Score"].ToString(), out score))
                    answer = "Invalid";
                else
                    answer = data.Update(form["Username"].ToString(), distance, score);
                await Text(ctx, answer);
            });

            app.MapPost("/LeaderboardFetch.php", async (HttpContext ctx) =>
            {
                IFormCollection form = await ReadForm(ctx);
                int page;
                string answer = int.TryParse(form["PageNum"].ToString(), out page) ? data.Fetch(page) : "fail";
                await Text(ctx, answer);
            });

            app.MapPost("/ReturnAdsFrequencies.php", (HttpContext ctx) => Text(ctx, "1;1"));
            app.MapPost("/ReturnRandAdUrl.php", (HttpContext ctx) => Text(ctx, AdPath));
            app.MapPost("/ReturnVoiceBundleInfo.php", (HttpContext ctx) => Text(ctx, options.BundleVersion + ";" + bundleMd5));

            app.MapGet("/" + AdPath, (HttpContext ctx) => Bytes(ctx, adFile, "video/mp4"));
            app.MapGet("/" + BundlePath, (HttpContext ctx) => Bytes(ctx, bundle, "application/octet-stream"));
        }

        static async Task<IFormCollection> ReadForm(HttpContext ctx)
        {
            return ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
        }

        static Task Text(HttpContext ctx, string text)
        {
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            return ctx.Response.WriteAsync(text, Encoding.UTF8);
        }

        static Task Bytes(HttpContext ctx, byte[] bytes, string contentType)
        {
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength = bytes.Length;
            return ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
        }

        public static string Md5Hex(byte[] data)
        {
            return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
        }
    }

    /// <summary>The command line after the program's name.</summary>
    sealed class Options
    {
        public int Port;
        public int BundleVersion = 1;
        public string BundleMd5;   // null: the bundle's real MD5

        public static Options Parse(string[] args)
        {
            if (args == null || args.Length == 0)
                throw new ArgumentException("missing PORT");
            Options o = new Options();
            if (!int.TryParse(args[0], out o.Port) || o.Port < 0 || o.Port > 65535)
                throw new ArgumentException("bad PORT: " + args[0]);
            for (int i = 1; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--bundle-version":
                        if (!int.TryParse(value, out o.BundleVersion))
                            throw new ArgumentException("bad --bundle-version: " + value);
                        i++;
                        break;
                    case "--bundle-md5":
                        if (string.IsNullOrEmpty(value))
                            throw new ArgumentException("missing --bundle-md5 value");
                        o.BundleMd5 = value;
                        i++;
                        break;
                    default:
                        throw new ArgumentException("unknown option: " + args[i]);
                }
            }
            return o;
        }
    }

    /// <summary>The registered players and their best results, in memory.</summary>
    sealed class GameData
    {
        sealed class Player
        {
            public string Name;
            public int Distance;
            public int Score;
        }

        readonly object _lock = new object();
        readonly List<Player> _players = new List<Player>();   // in order of registration
        readonly Dictionary<string, Player> _byName = new Dictionary<string, Player>(StringComparer.Ordinal);

        public string Register(string username)
        {
            if (string.IsNullOrWhiteSpace(username))
                return "Empty";
            lock (_lock)
            {
                if (_byName.ContainsKey(username))
                    return "AlreadyUsed";
                Player p = new Player { Name = username };
                _byName.Add(username, p);
                _players.Add(p);
                return "Success";
            }
        }

        public string Update(string username, int distance, int score)
        {
            lock (_lock)
            {
                Player p;
                if (username == null || !_byName.TryGetValue(username, out p))
                    return "NotRegistered";
                p.Distance = Math.Max(p.Distance, distance);
                p.Score = Math.Max(p.Score, score);
                return "Success";
            }
        }

        /// <summary>Page p: the records 9p..9p+8 by score, highest first (ties: longer distance, then earlier registration).</summary>
        public string Fetch(int page)
        {
            if (page < 0)
                return "underpage";
            lock (_lock)
            {
                long first = (long)page * ServerHost.PageSize;
                if (page > 0 && first >= _players.Count)
                    return "overpage";
                List<Player> rows = _players
                    .OrderByDescending(p => p.Score)
                    .ThenByDescending(p => p.Distance)
                    .Skip((int)first)
                    .Take(ServerHost.PageSize)
                    .ToList();
                StringBuilder sb = new StringBuilder();
                foreach (Player p in rows)
                    sb.Append(p.Name).Append(',').Append(p.Distance).Append(',').Append(p.Score).Append(';');
                return sb.ToString();
            }
        }
    }

    /// <summary>The voice bundle: a zip of one blank WAV per voice location.</summary>
    static class Bundle
    {
        public static byte[] Build()
        {
            byte[] wav = SilentWav(8000, 8000);
            DateTimeOffset stamp = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero);   // same bytes every start
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                {
                    for (int location = 0; location < ServerHost.VoiceLocations; location++)
                    {
                        // "assets/voices/line_12_1.wav" split on '/' and '_': the fourth part is 12.
                        ZipArchiveEntry entry = zip.CreateEntry("assets/voices/line_" + location + "_1.wav", CompressionLevel.Optimal);
                        entry.LastWriteTime = stamp;
                        using (Stream s = entry.Open())
                            s.Write(wav, 0, wav.Length);
                    }
                }
                return ms.ToArray();
            }
        }

        /// <summary>A RIFF/WAVE file of silent 16-bit mono PCM.</summary>
        static byte[] SilentWav(int sampleRate, int samples)
        {
            int dataBytes = samples * 2;
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(ms))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + dataBytes);
                w.Write(Encoding.ASCII.GetBytes("WAVE"));
                w.Write(Encoding.ASCII.GetBytes("fmt "));
                w.Write(16);                 // fmt chunk size
                w.Write((short)1);           // PCM
                w.Write((short)1);           // mono
                w.Write(sampleRate);
                w.Write(sampleRate * 2);     // byte rate
                w.Write((short)2);           // block align
                w.Write((short)16);          // bits per sample
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(dataBytes);
                w.Write(new byte[dataBytes]);
                w.Flush();
                return ms.ToArray();
            }
        }
    }
}
