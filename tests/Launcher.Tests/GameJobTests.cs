/*
 * Runs the download and game-start jobs through JobManager against the LobbyApiServer that StandIn
 * starts. The first test checks that the archive arrives in the game folder byte for byte with
 * valid progress reports. The second checks that a size above the free space throws before any
 * folder or progress appears. The third checks that the game runs in its own folder with the
 * expected arguments and that the launcher then ends.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using LobbyApi;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Install and Start as MainWindow queues them, against the API stand-in.
    /// </summary>
    public class GameJobTests
    {
        [Fact]
        public void InstallDownloadsTheArchiveWhereTheUnzipReadsIt()
        {
            // The game subfolder does not exist yet, so the job has to create it.
            string gameDirectory = Path.Combine(StandIn.NewFolder(), "game");
            using var window = new WindowEvents();
            var context = new Context { selectDirectory = gameDirectory };
            var jobManager = new JobManager(context);
            // This job fills context.Response, which the test reads below for clientUrl.
            jobManager.Add(new JobConnectionAPIVersion());
            jobManager.Add(new JobGameDL());
            jobManager.SetEvent();
            // The assertions that follow rely on Start returning only after the queued jobs
            // finish.
            jobManager.Start();

            using var client = new HttpClient();
            byte[] served = client.GetByteArrayAsync(context.Response.clientUrl).Result;
            Assert.Equal(served, File.ReadAllBytes(gameDirectory + "\\" + LobbyApiServer.ARCHIVE_NAME));
            // Holds even for a tiny archive, because SubJobDownload floors Mbs at 1.
            Assert.All(window.Progress, p => Assert.True(p.Mbs > 0));
            // The server sets ContentLength, so the final chunk brings the read total to the
            // length and the percent to 100.
            Assert.Equal(100, window.Progress.Last().Per);
        }

        [Fact]
        public void AnArchiveLargerThanTheFreeSpaceIsNotDownloaded()
        {
            string gameDirectory = Path.Combine(StandIn.NewFolder(), "game");
            using var window = new WindowEvents();
            // Response is set directly instead of running JobConnectionAPIVersion, with a size one
            // byte above the free space on that drive.
            var context = new Context
            {
                selectDirectory = gameDirectory,
                Response = new ResponseVersionJson
                {
                    clientUrl = StandIn.Server.BaseUrl + "/files/" + LobbyApiServer.ARCHIVE_NAME,
                    size = new DriveInfo(Path.GetPathRoot(gameDirectory)!).AvailableFreeSpace + 1,
                },
            };

            // Calls Run directly, without Start, so the exception reaches the test rather than any
            // handling in JobManager.
            Assert.Throws<AvailableFreeSpaceException>(() => new JobGameDL().Run(new JobManager(context), context));

            Assert.False(Directory.Exists(gameDirectory));
            Assert.Empty(window.Progress);
        }

        [Fact]
        public void StartRunsTheGameInItsFolderAndEndsTheLauncher()
        {
            string gameDirectory = StandIn.NewFolder();
            // the path JobRunGame builds from CONST.GAMEEXE_NAME
            string gamePath = Path.GetFullPath(Path.Combine(gameDirectory,
                CONST.GAMEEXE_NAME.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
            string started = Path.Combine(gameDirectory, "started.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(gamePath)!);
            // A shell script that writes its working directory, then its arguments, into
            // started.txt. SetUnixFileMode is not supported on Windows, so this test needs a
            // Unix-like system.
            File.WriteAllText(gamePath, "#!/bin/sh\n{ pwd; echo \"$@\"; } > '" + started + "'\n");
            File.SetUnixFileMode(gamePath, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            using var window = new WindowEvents();
            var context = new Context { selectDirectory = gameDirectory };
            var jobManager = new JobManager(context);
            jobManager.Add(new JobRunGame());
            jobManager.SetEvent();
            jobManager.Start();

            Assert.True(window.Exited);
            // Exactly one state change is expected: Start.
            Assert.Equal(JobManager.State.Start, window.States.Single());
            // JobRunGame waits three seconds after the start, so the stand-in has written by now
            Assert.Equal(new[] { Path.GetDirectoryName(gamePath), "-screen-fullscreen 0" }, File.ReadAllLines(started));
        }
    }
}
