/*
 * Loads the saved config into the context, then shows its save directory and the launcher and
 * client versions in the window.
 */
namespace Launcher
{
    /// <summary>
    /// savedat.jsonをロードする
    /// </summary>
    class JobLoadConfig : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Properties.Resources.CheckingForInstalledFiles, false));
            // Must come first, because the two calls after it read context.ConfigFile.
            ConfigFile.Load(context);
            EventManager.InitDirectory(this, context.ConfigFile.saveDirectory);
            //ランチャーのVersion表示を更新してクライアントVersion表示
            string[] version = { context.NowLauncherVersion(), context.ConfigFile.ClientVersion };
            EventManager.SetVersionText(this, version);

            return true;
        }
    }
}
