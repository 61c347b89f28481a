/*
 * Compares the stored client version with the API's clientVersion and sets the main button to
 * update or to start.
 */
using Launcher.Properties;
using System;

namespace Launcher
{
    class JobCheckGameVersion : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.CheckingForGameVersion, false));

            // Both strings must be valid System.Version text, such as "1.2.0".
            var nowVersion = new Version(context.ConfigFile.ClientVersion);
            var latestVersion = new Version(context.Response.clientVersion);

            //最終バージョンが現在のバージョンより大きい場合
            if (latestVersion.CompareTo(nowVersion) == 1 || context.IsForceGameDL)
            {
                // CompareTo returns 1 only when the latest version is newer, for example 1.3.0
                // against 1.2.9. Equal or older versions go on to the start button unless a forced
                // download is set.
                EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.GameBeingUpdated, false));
                //更新ボタン
                EventManager.ChangeJobButton(this, JobManager.State.BeforeUpdate);
                return true;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.GameBeingUpdated, false));
            //最新バージョンのままならスタートボタン
            EventManager.ChangeJobButton(this, JobManager.State.BeforeStart);

            return true;
        }
    }
}
