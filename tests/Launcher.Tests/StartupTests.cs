/*
 * Runs the start-up jobs in the window's order against the LobbyApiServer, giving each test a
 * fresh local app-data folder. The tests cover a first start with no game, an installed game whose
 * saved version is compared, a running game process that ends the launcher before the API is
 * asked, and launcher.xml written once and read back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The start-up chain as MainWindow.Window_Loaded queues it, against the API stand-in.
    /// </summary>
    public class StartupTests
    {
        // launcher.xml lies under the local app data: a new one for each test
        static string NewLocalAppData()
        {
            string folder = StandIn.NewFolder();
            // On Linux, .NET resolves the local application data folder from XDG_DATA_HOME, so
            // this redirects where the config is read and written.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            return folder;
        }

        static void Startup(Context context)
        {
            var jobManager = new JobManager(context);
            jobManager.Add(new JobLoadConfig());
            jobManager.Add(new JobCheckAntiCheat());
            jobManager.Add(new JobCheckGameRunning());
            jobManager.Add(new JobConnectionAPIVersion());
            jobManager.Add(new JobCheckVersion());
            jobManager.SetEvent();
            jobManager.Start();
        }

        [Fact]
        public void WithNoGameInstalledItOffersInstallAndShowsTheNews()
        {
            NewLocalAppData();
            using var window = new WindowEvents();

            Startup(new Context());

            // Ids 1 and 2 come from the news.json that the server reads from its data folder.
            Assert.Equal(JobManager.State.BeforeInstall, window.States.Last());
            Assert.Equal(new[] { 1, 2 }, window.News!.Select(n => n.id));
            Assert.Equal(new[] { 1, 2 }, window.Banners!.Select(b => b.id));
            // The server's NewsJson rewrites each banner's imgUrl under its own /files/ path.
            Assert.All(window.Banners!, b => Assert.StartsWith(StandIn.Server.BaseUrl + "/files/", b.imgUrl));
        }

        /// <summary>
        /// Saved 1.0.0 is expected to need an update and 1.0.1 to be current, which ties these
        /// cases to the version in the server's version.json.
        /// </summary>
        [Theory]
        [InlineData("1.0.0", JobManager.State.BeforeUpdate)]
        [InlineData("1.0.1", JobManager.State.BeforeStart)]
        public void WithTheGameInstalledItComparesTheSavedVersion(string clientVersion, JobManager.State expected)
        {
            NewLocalAppData();
            string gameDirectory = StandIn.NewFolder();
            // An empty file is enough, because Util.IsLocalGameInstall only checks that the file
            // exists.
            File.WriteAllText(gameDirectory + CONST.GAMEEXE_NAME, "");
            // Saved after XDG_DATA_HOME is redirected, so the start-up run reads this config.
            ConfigFile.Save(new Context { ConfigFile = new ConfigFile { ClientVersion = clientVersion, saveDirectory = gameDirectory } });
            using var window = new WindowEvents();

            Startup(new Context());

            Assert.Equal(expected, window.States.Last());
        }

        [Fact]
        public void WhileTheGameRunsTheLauncherEndsWithoutAskingTheApi()
        {
            NewLocalAppData();
            string exeName = CONST.GAMEEXE_NAME.Split('\\').Last();
            // Named without the extension, because Util.IsGameRunning looks processes up by that
            // name.
            string game = Path.Combine(StandIn.NewFolder(), Path.GetFileNameWithoutExtension(exeName));
            // Copying /bin/sleep gives a real process under the game's name; Linux only.
            File.Copy("/bin/sleep", game);
            // Thirty seconds outlasts the start-up run. The finally block kills it even if Startup
            // throws.
            using var running = Process.Start(game, "30");
            using var window = new WindowEvents();
            var context = new Context();
            try
            {
                Startup(context);
            }
            finally
            {
                running.Kill();
                running.WaitForExit();
            }

            Assert.True(window.Exited);
            // A null Response shows the API was never queried.
            Assert.Null(context.Response);
            Assert.Null(window.News);
        }

        [Fact]
        public void TheFirstStartWritesLauncherXmlWithANewGuidThatTheNextStartReads()
        {
            string localAppData = NewLocalAppData();
            using var window = new WindowEvents();

            var first = new Context();
            Startup(first);
            var second = new Context();
            Startup(second);

            // on Linux the backslashes of its path stay in the file name beside the folder
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(localAppData)!, Path.GetFileName(localAppData) + "*" + CONST.CONFIGFILE_NAME, SearchOption.AllDirectories));
            // The first start generates a non-empty GUID, and the second start reads the same one
            // back.
            Assert.NotEqual(Guid.Empty, first.ConfigFile.LauncherGuid);
            Assert.Equal(first.ConfigFile.LauncherGuid, second.ConfigFile.LauncherGuid);
        }
    }
}
