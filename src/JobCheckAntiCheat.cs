/*
 * Exception type that JobManager handles, plus a job whose Run returns true without checking
 * anything.
 */
using System;

namespace Launcher
{
    //アンチチートの起動、終了チェック
    public class CheckAntiCheatException : Exception
    {
    }


    class JobCheckAntiCheat : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            return true;
        }
    }
}
