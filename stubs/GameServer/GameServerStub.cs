// Stands in for the game's config and download server: /getconf, level and UI bundles, and the release resources, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Listens at the serverUrl of the game's Constant.json. Settings (read per request):
    /// GAMESERVER_VERSION_TYPE (default 0), GAMESERVER_VERSION_FORCED (default 0), GAMESERVER_MIN_APP_VERSION (default "1.0.0"),
    /// GAMESERVER_FAIL_BUNDLES=1 (bundles answer 500).
    /// </summary>
    public class GameServerStub
    {
        /// <summary>
        /// Folder of the bundles: Bundles/&lt;id&gt;/ per level or UI bundle, Bundles/release/&lt;name&gt;/ per release resource.
        /// </summary>
        public static string BundlesDir = Path.Combine(AppContext.BaseDirectory, "Bundles");

        public readonly string ServerUrl;
        readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// constantPath: the game's Constant.json (default: the one beside this program).
        /// </summary>
        public GameServerStub(string constantPath = null)
        {
            string json = File.ReadAllText(constantPath ?? Path.Combine(AppContext.BaseDirectory, "Constant.json"));
            ServerUrl = JsonDocument.Parse(json).RootElement.GetProperty("serverUrl").GetString().TrimEnd('/');
            listener.Prefixes.Add("http://127.0.0.1:" + new Uri(ServerUrl).Port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                    }
                }
                catch (Exception) { } // stopped
            }) { IsBackground = true }.Start();
        }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            Console.WriteLine("server: " + req.HttpMethod + " " + req.RawUrl);
            string path = System.Text.RegularExpressions.Regex.Replace(req.Url.AbsolutePath, "/+", "/");
            int status = 200;
            byte[] body = null;
            try
            {
                if (req.HttpMethod == "POST" && path == "/getconf")
                {
                    body = Encoding.UTF8.GetBytes(GetConf());
                }
                else if (req.HttpMethod == "GET" && path.StartsWith("/bundle/") && int.TryParse(path.Substring(8), out int id) && BundleIds().Contains(id))
                {
                    if (Environment.GetEnvironmentVariable("GAMESERVER_FAIL_BUNDLES") == "1") status = 500;
                    else body = Zip(Path.Combine(BundlesDir, id.ToString()));
                }
                else if (req.HttpMethod == "GET" && path == "/windows/files.txt")
                {
                    body = Encoding.UTF8.GetBytes(string.Concat(Folders(Path.Combine(BundlesDir, "release"))
                        .Select(n => "/resources/" + n + "|" + Md5(Zip(Path.Combine(BundlesDir, "release", n))) + "\n")));
                }
                else if (req.HttpMethod == "GET" && path.StartsWith("/windows/resources/")
                    && Folders(Path.Combine(BundlesDir, "release")).Contains(path.Substring(19)))
                {
                    body = Zip(Path.Combine(BundlesDir, "release", path.Substring(19)));
                }
                else status = 404;
            }
            catch (Exception e)
            {
                Console.WriteLine("server: " + e.Message);
                status = 500;
            }
            ctx.Response.StatusCode = status;
            body = body ?? Encoding.UTF8.GetBytes(status.ToString());
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        /// <summary>
        /// The config that WebApi.Post parses: stages.main lists every bundle folder below 10000 (levels),
        /// ui.main every one from 10000 up (UI bundles).
        /// </summary>
        string GetConf()
        {
            var conf = new Dictionary<string, object>
            {
                ["cversion"] = 1,
                ["general"] = new { download_stage_count = 3, min_stage_reserve = 3 },
                ["version"] = new { type = int.Parse(Env("GAMESERVER_VERSION_TYPE", "0")), forced = int.Parse(Env("GAMESERVER_VERSION_FORCED", "0")), url = ServerUrl + "/app" },
                ["stages"] = new { main = BundleIds().Where(i => i < 10000).Select(Entry).ToArray() },
                ["ui"] = new { main = BundleIds().Where(i => i >= 10000).Select(Entry).ToArray() },
            };
            return JsonSerializer.Serialize(new { rt = 0, cversion = 1, conf });
        }

        object Entry(int id)
        {
            string md5 = Md5(Zip(Path.Combine(BundlesDir, id.ToString())));
            return new
            {
                id,
                min_app_version = Env("GAMESERVER_MIN_APP_VERSION", "1.0.0"),
                resources = new[] { new { url = ServerUrl + "/bundle/" + id, compressed = 0, md5 } },
            };
        }

        static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        /// <summary>The bundle ids served: the Bundles/ folders named by a positive number, in order.</summary>
        static int[] BundleIds()
        {
            return Folders(BundlesDir).Select(n => int.TryParse(n, out int id) ? id : 0).Where(id => id > 0).OrderBy(id => id).ToArray();
        }

        static IEnumerable<string> Folders(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetDirectories(dir).Select(Path.GetFileName) : new string[0];
        }

        /// <summary>
        /// The folder's files zipped in path order with a fixed time, so the same files give the same bytes.
        /// </summary>
        static byte[] Zip(string dir)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0];
                foreach (string file in files.OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry e = zip.CreateEntry(Path.GetRelativePath(dir, file).Replace('\\', '/'));
                    e.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream s = e.Open()) s.Write(File.ReadAllBytes(file));
                }
            }
            return ms.ToArray();
        }

        static string Md5(byte[] data) { return Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant(); }
    }
}
