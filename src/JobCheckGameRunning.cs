/*
 * Job that stops when exit was requested and throws GameRunningException if the game process is
 * found. JobManager answers that exception by exiting the launcher.
 */
using System;

namespace Launcher
{
    //ゲームの起動と終了チェック
    public class GameRunningException : Exception
    {
    }


    class JobCheckGameRunning : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }

            //プロセスが存在してたら起動しない
            if (Util.IsGameRunning())
            {
                throw new GameRunningException();
            }

            return true;
        }
    }
}
