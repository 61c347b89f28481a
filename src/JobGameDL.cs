/*
 * Downloads the game archive into the selected directory, then hashes it. Before downloading it
 * checks that the game is not running, that the process is elevated and that the drive has room. A
 * non-elevated run restarts as administrator and returns false, which stops JobManager's loop.
 * Failures are raised as the exception types declared here, so JobManager can map them to user
 * messages.
 */
using Launcher.Properties;
using System;
using System.IO;

namespace Launcher
{
    //「DLするのに必要な空き容量がありません。」
    public class AvailableFreeSpaceException:Exception
    {
        
    }

    //「DLしたベリファイがおかしいです。」
    public class MD5Exception : Exception
    {

    }

    class JobGameDL : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {

            if (context.IsExit)
            {
                return false;
            }


            if(Util.IsGameRunning())
            {
                throw new GameRunningException();
            }

            if (!Util.IsAdministrator())
            {
                Util.RestartAdministrator(context, false);
                return false;
            }

            EventManager.SendUpdateWindow(this, new UpdateWindow(Resources.DownloadingGameFiles, true));


            var url = context.GetClientVersion().clientUrl;
            // Takes the last URL segment; for a URL like .../game.7z?sig=abc, the query is
            // stripped below to give game.7z.
            var fileName = Path.GetFileName(url);

            int index = fileName.IndexOf("?");
            if (index > 0)
            {
                fileName = fileName.Substring(0, index);
            }



            //DLのみ(7ZのDL時に125%DLの読み取りになるので無意味
            {
                //空き容量を調べる
                //ドライブを取る
                var d = new DriveInfo(Path.GetPathRoot(context.selectDirectory));

                //ドライブが在る
                if (!d.IsReady)
                {
                    //「DLするのに必要な空き容量がありません。」
                    throw new AvailableFreeSpaceException();
                }

                //容量不足
                if (context.GetClientVersion().size > d.AvailableFreeSpace)
                {
                    //「DLするのに必要な空き容量がありません。」
                    throw new AvailableFreeSpaceException();
                }
            }

            //DLフォルダを作成
            System.IO.Directory.CreateDirectory(context.selectDirectory);

            var sjd = new SubJobDownload();
            // The downloaded file is expected at this exact path, because the hash is computed on
            // it as soon as Start returns.
            sjd.Start(url, context.selectDirectory + "\\" + fileName);

            // The hash is always computed, even when IS_NOMD5CHECK turns off the comparison below.
            string md5 = FileHash.CalcMD5(context.selectDirectory + "\\" + fileName);
            
            //ファイルチェック
            if (!DEBUG_FLAG.IS_NOMD5CHECK && !md5.Equals(context.GetClientVersion().md5))
            {
                //DLしたファイル削除
                File.Delete(context.selectDirectory + "\\" + fileName);

                throw new MD5Exception();
            }

            return true;
        }
    }
}
