/*
 * Job that only shows the debug status message, and returns false to stop the queue when exit was
 * requested.
 */
using Launcher.Properties;

namespace Launcher
{
    class JobDebugWindow : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.StatusDebugWindow, false));
            return true;
        }
    }
}
