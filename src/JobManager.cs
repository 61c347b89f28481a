using System;





using Launcher.Properties;
using System.Windows.Threading;
using System.Text.Json;
using System.IO.Compression;
using System.Security.Principal;
using System.Security.Cryptography;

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
