/*
 * Starts the downloaded launcher installer from the temp folder and then shuts the launcher down.
 * It releases the context mutex first, and after a 3 s pause sets the exit flag and sends the exit
 * event.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Launcher
{
    /// <summary>
    /// Launcherインストーラーのstart
    /// 終了処理
    /// </summary>
    class JobLauncherInstall : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            context.DeleteMutex();

            //アップデート中Window表示
            EventManager.SendUpdateWindow(this, new UpdateWindow(Properties.Resources.InstallingLauncher, true));

            //インストーラーのstart
            string fileName = Path.GetFileName(context.GetLatestLauncherVersion().launcherUrl);
            // The path must match the one JobLauncherDL downloaded to: the temp folder plus the
            // URL's file name.
            Process.Start(Path.GetTempPath() + fileName);

            Thread.Sleep(3000);

            //終了処理
            context.IsExit = true;
            EventManager.SendExit(this, 0);

            return true;
        }
    }

}
