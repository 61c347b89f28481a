/*
 * Shared helpers: checks for a running game process, administrator rights and an installed game,
 * relaunching elevated, and formatting byte counts. UnitIndex and BYTE_UNITS work as a pair. The
 * index chosen for a size gives both the divisor, 1024 to that power, and the suffix, which
 * CalcByteString and the download progress both use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;

namespace Launcher
{
    static class Util
    {
        /// <summary>
        /// The order must follow powers of 1024. UnitIndex stops at the last entry, so anything
        /// beyond TB is shown in TB.
        /// </summary>
        public static readonly string[] BYTE_UNITS = { "B", "KB", "MB", "GB", "TB" };

        //ゲームのプロセスが起動中か
        public static bool IsGameRunning()
        {
            // Keeps the text after the last backslash; with no backslash, LastIndexOf gives -1 and
            // the whole name is kept. GetProcessesByName matches names without the extension.
            string exeName = CONST.GAMEEXE_NAME.Substring(CONST.GAMEEXE_NAME.LastIndexOf('\\') + 1);
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exeName)).Length > 0;
        }

        public static bool IsAdministrator()
        {
            //管理者権限が不要な設定
            if (DEBUG_FLAG.IS_NOADMIN)
            {
                // Reports administrator rights whatever the real token holds.
                return true;
            }

            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        //同じ引数で管理者として起動し直して終了する
        public static void RestartAdministrator(Context context, bool isForce)
        {
            context.DeleteMutex();
            // Verb runas with UseShellExecute asks Windows for elevation. If the user declines,
            // Process.Start throws Win32Exception, and the exit below is never reached.
            Process.Start(new ProcessStartInfo
            {
                FileName = Environment.ProcessPath,
                Arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1)),
                UseShellExecute = true,
                Verb = "runas",
            });

            context.IsExit = true;
            EventManager.SendExit(context, 0);
        }

        //ゲーム本体がインストールされているか
        public static bool IsLocalGameInstall(string directory)
        {
            // Plain concatenation, so the separator must come from the leading backslash of
            // GAMEEXE_NAME or a trailing one on directory.
            return File.Exists(directory + CONST.GAMEEXE_NAME);
        }

        //バイト数を単位付きの文字列にする
        public static string CalcByteString(double bytes, int digits)
        {
            int unit = UnitIndex(bytes);
            // For 1536 bytes, unit 1 gives 1.5 and so "1.5KB". The invariant culture keeps the dot
            // as the decimal point in every UI culture.
            return Math.Round(bytes / Math.Pow(1024, unit), digits).ToString(System.Globalization.CultureInfo.InvariantCulture) + BYTE_UNITS[unit];
        }

        //1024単位で表せる一番大きい単位
        public static int UnitIndex(double bytes)
        {
            // Divides until below 1024: 1,048,576 becomes 1024 and then 1, giving 2. The values
            // 1023 and anything negative give 0.
            int unit = 0;
            while (bytes >= 1024 && unit < BYTE_UNITS.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            return unit;
        }
    }
}
