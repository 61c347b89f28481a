namespace Launcher
{
    class JobCheckIntegrity : Job
    {
        /// <summary>
        /// Always succeeds without checking anything, so the queue continues.
        /// </summary>
        public override bool Run(JobManager jobManager, Context context)
        {
            return true;
        }
    }
}
