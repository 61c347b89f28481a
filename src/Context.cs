/*
 * Shared state passed to every job: the loaded config, the version API response, the chosen
 * install directory, the exit and debug flags, and a mutex. Several getters just return Response,
 * so callers must run after the version API job has filled it. IsAdministratorOnlyWrite reads the
 * directory ACL to decide whether only administrators may write there.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace Launcher
{
    public class Context
    {
        #region//lib
        /// <summary>
        /// Each job checks this at the start of Run; once it is true, jobs return false and
        /// JobManager stops its loop.
        /// </summary>
        public bool IsExit = false;
        //コンフィグファイル内容
        public ConfigFile ConfigFile = null;
        //APIのレスポンス
        public ResponseVersionJson Response = null;
        #endregion

        //ダウンロードしたインデックス
        protected int downloadClientVersionIndex;
        protected int downloadLauncherVersionIndex;

        //デバッグモード
        public bool IsDebugWindow = false;
        public bool IsForceGameDL = false;
        public bool IsForceLauncherDL = false;

        public System.Threading.Mutex mutex = null;

        //保存するディレクトリ
        public string selectDirectory;

        //コンフィグファイルからパスワードを読み込む
        public string NowPassCode()
        {
            // Returns empty rather than null before the config has been loaded.
            if (ConfigFile == null)
            {
                return string.Empty;
            }

            return ConfigFile.PassCodeOverWrite;
        }
        
        //現在上書きされているランチャーのバージョン取得
        //アセンブリの値から取る
        public string NowLauncherVersion()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            return ver.Major + "." + ver.Minor + "." + ver.Build;
        }

        //最新のランチャーバージョンを取得
        public ResponseVersionJson GetLatestLauncherVersion()
        {
            // Returns the whole response; callers read launcherVersion from it.
            return Response;
        }

        public LauncherVersion GetLauncherVersion()
        {
            return new LauncherVersion();
        }

        //必要なゲームのバージョン
        public ResponseVersionJson GetClientVersion()
        {
            // The same object as GetLatestLauncherVersion, and null until the version API job
            // succeeds.
            return Response;
        }

        //次にダウンロードするゲームのバージョンを変更
        public void ChangeDownloadClientVersion(int versionCode)
        {
        }

        //次にダウンロードするランチャーバージョン
        public void ChangeDownloadLauncherVersion(int versionCode)
        {
        }

        //ミューテックスを消す
        public void DeleteMutex()
        {
            if(mutex == null)
            {
                return;
            }
            // Set to null after closing, so a second call returns early instead of closing the
            // mutex again.
            mutex.Close();
            mutex = null;
        }

        public bool IsAdministratorOnlyWrite()
        {
            try
            {
                // IOセキュリティ権限を取得
                var dirInfo = new System.IO.DirectoryInfo(selectDirectory);
                // Reading the ACL of a missing directory throws; the catch below turns any such
                // failure into false.
                var security = dirInfo.GetAccessControl();
                // Includes both explicit and inherited rules, with identities translated to
                // account names such as BUILTIN\Administrators.
                var rules = security.GetAccessRules(true, true, typeof(System.Security.Principal.NTAccount));

                // Example: Administrators and SYSTEM with Write and Users with Read only gives
                // true. Adding Users with Modify, which includes Write, gives false.
                bool administratorsHasWrite = false;
                bool othersHasWrite = false;

                foreach (System.Security.AccessControl.FileSystemAccessRule rule in rules)
                {
                    // Only Allow rules that grant a Write bit are counted; Deny rules play no
                    // part.
                    if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.Write) != 0 && rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                    {
                        string identity = rule.IdentityReference.Value;

                        // SYSTEM に付与されている権限は無視
                        if (identity.Contains("TrustedInstaller", StringComparison.OrdinalIgnoreCase) ||
                            identity.Contains("SYSTEM", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }


                        // 管理者に付与されている書き込み権限を持っている
                        if (identity.Contains("Administrators"))
                        {
                            administratorsHasWrite = true;
                        }
                        else
                        {
                            // Any other identity with write access, such as Users or the current
                            // account, makes the result false.
                            othersHasWrite = true;
                        }
                    }
                }


                // 管理者のみ書き込み権限を持っている
                return administratorsHasWrite && !othersHasWrite;
            }
            catch (Exception ex)
            {
                // Any failure, including access denied while reading the ACL, counts as not
                // administrator-only.
                Console.WriteLine("エラー: " + ex.Message);
                return false;
            }
        }
    }
}
