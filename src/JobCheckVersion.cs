/*
 * Job that parses the running launcher version and the API's launcher version, reports the
 * launcher as up to date and queues the local install check.
 */
using System;
using Launcher.Properties;

namespace Launcher
{
    class JobCheckVersion : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            //現在のランチャーのバージョン
            var nowVersion = new Version(context.NowLauncherVersion());
            // Requires Response from the version API job; with no response, this dereference
            // throws.
            var latestVersion = new Version(context.GetLatestLauncherVersion().launcherVersion);

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.LatestVersionInstalled, false));
            jobManager.Add(new JobCheckLocalGameInstall());

            return true;
        }
    }
}
