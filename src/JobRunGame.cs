/*
 * Starts the installed game and then closes the launcher. The exe path is built from the selected
 * directory plus CONST.GAMEEXE_NAME. If the folder or the exe is missing, the job throws before
 * anything starts. After the game starts, it waits 3 s, sets the exit flag and sends the exit
 * event.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Launcher
{
    /// <summary>
    /// Gameを起動する
    /// </summary>
    class JobRunGame : Job
    {
        public override bool Run(JobManager jobManager, Context context)
        {
            if (context.IsExit)
            {
                return false;
            }
            //アップデート中Window表示
            EventManager.SendUpdateWindow(this, new UpdateWindow(Properties.Resources.CheckingForGameVersion, false));
            EventManager.ChangeJobButton(this, JobManager.State.Start);
            // selectDirectory を安全にnull処理
            string baseDir = context.selectDirectory ?? "";

            // Windows のサブパス（区切りが混在していても後で正規化される）
            string subPath = CONST.GAMEEXE_NAME;

            // 左の余分な区切りを削除して Path.Combine に渡す
            string gamePath = System.IO.Path.GetFullPath(
                System.IO.Path.Combine(baseDir,
                    subPath.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));

            // The game's own folder, not the launcher's, becomes the working directory.
            string workDir = Path.GetDirectoryName(gamePath)!;

            // A missing folder is reported separately from a missing exe, so the two cases can be
            // told apart.
            if (!Directory.Exists(workDir))
                throw new DirectoryNotFoundException(workDir);
            if (!File.Exists(gamePath))
                throw new FileNotFoundException("Game exe not found", gamePath);

            // Passes the argument "-screen-fullscreen 0" and starts the exe through the shell.
            var psi = new ProcessStartInfo
            {
                FileName = gamePath,
                WorkingDirectory = workDir,
                Arguments = "-screen-fullscreen 0",
                UseShellExecute = true
            };

            Process.Start(psi);

            Thread.Sleep(3000);

            //終了処理
            context.IsExit = true;
            EventManager.SendExit(this, 0);

            return true;
        }
    }
}
