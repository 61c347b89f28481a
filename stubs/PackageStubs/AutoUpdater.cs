// Stand-in for the AutoUpdater of the package Autoupdater.NET.Official, which NuGet does not serve.
// Only what the launcher calls: it reads the update XML, and when it names a newer version it
// downloads that installer to the temp folder, starts it and ends the launcher without asking.
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public enum Mode
    {
        Normal,
        Forced,
    }

    public static class AutoUpdater
    {
        public static bool Mandatory { get; set; }

        public static Mode UpdateMode { get; set; }

        public static bool Synchronous { get; set; }

        public static void Start(string url)
        {
            if (Synchronous)
            {
                CheckForUpdate(url);
            }
            else
            {
                Task.Run(() => CheckForUpdate(url));
            }
        }

        private static void CheckForUpdate(string url)
        {
            using var client = new HttpClient();
            XElement item;
            try
            {
                item = XDocument.Parse(client.GetStringAsync(url).GetAwaiter().GetResult()).Root!;
            }
            catch (Exception)
            {
                // 更新情報が読めないときは更新なしとして続行する
                return;
            }

            var latest = new Version((string)item.Element("version")!);
            var current = Assembly.GetEntryAssembly()!.GetName().Version!;
            if (latest <= current)
            {
                return;
            }

            var installerUrl = new Uri(new Uri(url), (string)item.Element("url")!);
            string installerPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(installerUrl.LocalPath));
            File.WriteAllBytes(installerPath, client.GetByteArrayAsync(installerUrl).GetAwaiter().GetResult());

            Process.Start(new ProcessStartInfo { FileName = installerPath, UseShellExecute = true });
            Environment.Exit(0);
        }
    }
}
