/*
 * Downloads the latest launcher installer into the temp folder, first restarting the launcher with
 * administrator rights if it lacks them. It returns false when it restarts, and also when the
 * context is marked for exit.
 */
using System.IO;

namespace Launcher
{
    /// <summary>
    /// Launcherインストーラーをダウンロードする
    /// </summary>
    class JobLauncherDL : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }
            if (!Util.IsAdministrator())
            {
                //管理者権限で再起動
                Util.RestartAdministrator(context, false);
                return false;
            }
            //ダウンロード中Window表示
            EventManager.SendUpdateWindow(this, new UpdateWindow(Properties.Resources.DownloadingLauncher, true));

            string url = context.GetLatestLauncherVersion().launcherUrl;
            string fileName = Path.GetFileName(url);
            // JobLauncherInstall builds this same temp path from the same URL to start the
            // installer, so both must derive the name the same way.
            string tempFilePath = Path.GetTempPath() + fileName;

            SubJobDownload subJobDownload = new SubJobDownload();
            subJobDownload.Start(url, tempFilePath);

            return true;
        }
    }
}
