// Stand-in for the game's version/news API and its download host, which can't be reached here.
// It answers /v1/launcher and /v1/news from the data files beside it, and serves under /files/
// the game archive it zips at start and the banner placeholders. It binds to 127.0.0.1 only.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Launcher;

namespace LobbyApi
{
    public class LobbyApiServer : IDisposable
    {
        public const string ARCHIVE_NAME = "game.zip";

        readonly HttpListener listener = new HttpListener();
        readonly string dataDirectory = Path.Combine(AppContext.BaseDirectory, "data");
        readonly byte[] archive = CreateArchive();

        public string BaseUrl { get; }

        public LobbyApiServer(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        public void Dispose()
        {
            listener.Close();
        }

        async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url!.AbsolutePath;
            byte[]? body = path switch
            {
                "/v1/launcher" => Encoding.UTF8.GetBytes(VersionJson()),
                "/v1/news" => Encoding.UTF8.GetBytes(NewsJson()),
                _ when path.StartsWith("/files/") => FileBytes(path.Substring("/files/".Length)),
                _ => null,
            };

            using var response = context.Response;
            if (body == null)
            {
                response.StatusCode = 404;
                return;
            }
            response.ContentLength64 = body.Length;
            try
            {
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (HttpListenerException)
            {
                // the client went away
            }
        }

        string VersionJson()
        {
            var json = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDirectory, "version.json")))!;
            json["clientUrl"] = BaseUrl + "/files/" + ARCHIVE_NAME;
            json["launcherUrl"] = BaseUrl + "/files/LauncherSetup.exe";
            json["md5"] = Convert.ToHexString(MD5.HashData(archive)).ToLowerInvariant();
            json["NextSize"] = archive.Length;
            return json.ToJsonString();
        }

        string NewsJson()
        {
            var json = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDirectory, "news.json")))!;
            foreach (var banner in json["banner"]!.AsArray())
            {
                banner!["imgUrl"] = BaseUrl + "/files/" + (string)banner["imgUrl"]!;
            }
            return json.ToJsonString();
        }

        byte[]? FileBytes(string name)
        {
            if (name == ARCHIVE_NAME)
            {
                return archive;
            }
            string path = Path.Combine(dataDirectory, name);
            return Path.GetFileName(name) == name && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        // The game's folder with a placeholder at the exe path the launcher installs and starts.
        static byte[] CreateArchive()
        {
            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                var entry = zip.CreateEntry(CONST.GAMEEXE_NAME.TrimStart('\\').Replace('\\', '/'));
                using var writer = new StreamWriter(entry.Open());
                writer.Write("placeholder of the game's exe");
            }
            return stream.ToArray();
        }
    }
}
