/*
 * Base type for launcher steps; each step runs against the shared job manager and context.
 */
namespace Launcher
{
    public abstract class Job
    {
        public abstract bool Run(JobManager jobManager, Context context);
    }
}
