// Starts the stand-in of the version/news API: dotnet run --project stubs/LobbyApi -- [port]
using System;
using System.Threading;

namespace LobbyApi
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            using var server = new LobbyApiServer(port);
            server.Start();
            Console.WriteLine("Listening on " + server.BaseUrl + " (LOBBY_API_URL=" + server.BaseUrl + ")");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
