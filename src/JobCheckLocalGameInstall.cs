/*
 * Job that chooses between the install button and the version check, depending on whether the game
 * is present in the selected directory.
 */
using Launcher.Properties;

namespace Launcher
{
    class JobCheckLocalGameInstall : Job
    {
        // ローカルにゲーム本体があるか調べる
        // 無ければインストールボタンに設定
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            // When only administrators can write to the chosen folder, the selection is reset to
            // roaming AppData and the window is told, before the install check runs on that
            // folder.
            if (context.IsAdministratorOnlyWrite())
            {
                context.selectDirectory = CONST.DEFAULTDIRECTORY_NAME;
                EventManager.InitDirectory(this, CONST.DEFAULTDIRECTORY_NAME);
            }


            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.CheckingForGameInstallation, false));

            if (Util.IsLocalGameInstall(context.selectDirectory))
            {
                EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.GameCurrentlyInstalled, false));
                // Queues the version check behind this job; the install button is set only on the
                // not-installed path below.
                jobManager.Add(new JobCheckGameVersion());
                return true;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.GameNotCurrentlyInstalled, false));
            EventManager.ChangeJobButton(this, JobManager.State.BeforeInstall);
            return true;
        }
    }
}
