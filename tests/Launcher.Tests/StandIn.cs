using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using LobbyApi;

namespace Launcher.Tests
{
    /// <summary>
    /// Before any test runs: the API stand-in on a free port of 127.0.0.1, LOBBY_API_URL pointing
    /// CONST at it, and the launcher's app-data folders in a temp folder.
    /// </summary>
    static class StandIn
    {
        public static LobbyApiServer Server = null!;

        [ModuleInitializer]
        internal static void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Server = new LobbyApiServer(port);
            Server.Start();
            Environment.SetEnvironmentVariable("LOBBY_API_URL", Server.BaseUrl);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewFolder());
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "launcher-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
