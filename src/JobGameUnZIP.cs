/*
 * After the game client archive has been downloaded into the selected directory, this job installs
 * it. It checks that the game is not running and that the drive has room for the size advertised
 * in the client version. It then extracts the archive, reporting progress to the shared progress
 * bar through Report. Next it deletes the archive, moves the extracted "_temp" folder onto the
 * archive's top-level folder name, and records the install location in the registry. Last, it
 * saves the config and refreshes the window, the job button and the version text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace Launcher
{
    /// <summary>
    /// Gameアーカイブファイルを解凍する
    /// </summary>
    class JobGameUnZIP : Job
    {

        /// <summary>
        /// アーカイブファイルを進捗状況を指定して展開します。
        /// </summary>
        /// <param name="sourceArchiveFileName">入力ファイル名</param>
        /// <param name="destinationDirectoryName">出力先ディレクトリ名</param>
        public static void ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName)
        {
            // Each progress report is passed to Report, which turns it into a DownloadProgress so
            // extraction reuses the download progress bar.
            var progress = new Progress<ZipProgress>();
            progress.ProgressChanged += Report;

            Directory.CreateDirectory(destinationDirectoryName);

            string zip_dir = "";
            using (var stream = new FileStream(sourceArchiveFileName, FileMode.Open, FileAccess.Read))
            using (var sourceArchive = new ZipArchive(stream))
            {
                var fileEntries = sourceArchive.Entries;
                // Takes the first path segment of each entry, so "Game/bin/a.dll" gives "Game";
                // only the first distinct name, in entry order, becomes zip_dir.
                List<String> dirs = fileEntries.Select(e => e.FullName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault())
               .Where(name => !string.IsNullOrEmpty(name))
               .Distinct()
               .ToList();
                if (dirs.Count > 0)
                {
                    zip_dir = dirs[0];
                }
                sourceArchive.ExtractToDirectory(destinationDirectoryName, progress, true, true);
            }

            // The archive is deleted only after the using blocks have closed its stream; deleting
            // it while it is still open would fail.
            File.Delete(sourceArchiveFileName);
            if (Directory.Exists(destinationDirectoryName + "/" + zip_dir))
            {
                Directory.Delete(destinationDirectoryName + "/" + zip_dir, recursive: true);
            }
            // Any existing folder named zip_dir was removed just above, so the "_temp" folder can
            // take that name; Directory.Move throws if the "_temp" source does not exist.
            Directory.Move(destinationDirectoryName + "/" + zip_dir + "_temp", destinationDirectoryName + "/" + zip_dir);

            // CreateSubKey opens the key under the current user, or creates it if missing, so the
            // location value can always be written.
            RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{1E76E77C-6DEA-48AE-9A6D-989764A9DEV}}_is1");
            reg.SetValue("ApplicationDataInstallLocation", destinationDirectoryName + CONST.GAME_DIR);
            reg.Close();
        }

        public override bool Run(JobManager jobManager, Context context)
        {
            // Once the context is marked for exit, the job returns false without touching any
            // files.
            if (context.IsExit)
            {
                return false;
            }
            if (Util.IsGameRunning())
            {
                throw new GameRunningException();
            }

            // Removes a query string from the URL file name, e.g. "client.zip?t=1" becomes
            // "client.zip"; a "?" at position 0 is not stripped, because index must be above 0.
            string fileName = Path.GetFileName(context.GetClientVersion().clientUrl);
            int index = fileName.IndexOf("?");
            if (index > 0)
            {
                fileName = fileName.Substring(0, index);
            }
            // Free space is checked on the drive that holds the selected directory; a drive that
            // is not ready is reported the same way as a full drive.
            DriveInfo d = new DriveInfo(Path.GetPathRoot(context.selectDirectory));
            if (!d.IsReady)
            {
                throw new AvailableFreeSpaceException();
            }
            // The advertised client size is compared directly with the drive's available bytes.
            if (context.GetClientVersion().size > d.AvailableFreeSpace)
            {
                throw new AvailableFreeSpaceException();
            }
            // The archive is expected as selectDirectory + "\" + the file name worked out above.
            ExtractToDirectory(context.selectDirectory + "\\" + fileName, context.selectDirectory ?? "");

            //ダウンロード完了Window表示
            EventManager.SendUpdateWindow(this, new UpdateWindow(Properties.Resources.InstalledSuccessfully, true));
            //クライアント更新ボタンを表示
            EventManager.ChangeJobButton(this, JobManager.State.BeforeStart);
            //状態を保存
            ConfigFile.Save(context);

            //ランチャーのVersion表示を更新してクライアントVersion表示
            string[] version = { context.NowLauncherVersion(), context.ConfigFile.ClientVersion };
            // The array holds the launcher version first, then the client version just saved.
            EventManager.SetVersionText(this, version);

            return true;
        }

        private static void Report(object? sender, ZipProgress zipProgress)
        {
            DownloadProgress downloadProgress = new DownloadProgress();
            // Processed over Total as a fraction, e.g. 250 of 1000 gives 0.25, which becomes Per
            // 25; the long cast truncates, so 0.999 gives 99.
            double zipProgressPer = (double)zipProgress.Processed / zipProgress.Total;
            downloadProgress.ContentLength = zipProgress.Total;
            downloadProgress.ReadByte = zipProgress.Processed;
            downloadProgress.Per = (long)(zipProgressPer * 100);
            // Extraction has no transfer speed or time estimate, so both fields stay at zero.
            downloadProgress.RemainingSec = 0;
            downloadProgress.Mbs = 0;

            EventManager.SendUpdateProgressBar(null, downloadProgress);
        }
    }
}
