/*
 * Central constants for API endpoints, install and config paths, the download timeout and external
 * page links, read by the config, job and download code.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace Launcher
{
    static class CONST
    {
        //APIの接続先 (LOBBY_API_URL があればそちら)
        static readonly string API_BASE_URL = Environment.GetEnvironmentVariable("LOBBY_API_URL") ?? "https://api.lobby.example";
        /// <summary>
        /// Static readonly values are built once at type initialisation, so a change to
        /// LOBBY_API_URL takes effect only when the process starts.
        /// </summary>
        public static readonly string VERSIONAPI_URL = API_BASE_URL + "/v1/launcher";
        public static readonly string NEWSINFOAPI_URL = API_BASE_URL + "/v1/news";

        //ゲームのフォルダ名
        //インストールする時に上に作ったフォルダ名で作成する
        public const string GAMEDIR_NAME = "";
        public static readonly string DEFAULTDIRECTORY_NAME = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        public const string CORP_NAME = "\\Northwind Studio";

        /// <summary>
        /// The leading backslash is trimmed because Path.Combine treats a rooted second part as the
        /// whole result and would drop the AppData folder.
        /// </summary>
        public static readonly string DEFAULT_APP_PATH = Path.Combine(DEFAULTDIRECTORY_NAME, CORP_NAME.TrimStart('\\'));

        /// <summary>
        /// A const may refer to GAME_DIR declared below, which gives
        /// \FenvavioApps\Fenvavio\Fenvavio.exe with a leading backslash.
        /// </summary>
        public const string GAMEEXE_NAME = GAME_DIR + "\\Fenvavio\\Fenvavio.exe";
        public const string GAME_DIR = "\\FenvavioApps";
        public const string CONFIGFILE_NAME = "launcher.xml";
        //ダウンロードタイムアウト時間
        public const int DOWNLOAD_TIMEOUTSEC = 20;


        //公式ダウンロード URL
        public const string LAUNCHER_DL_URL = "https://launcher.example/";
        //Youtube URL
        public const string YOUTUBE_URL = "https://www.youtube.com/@exampleofficial";
        //利用規約URL
        public const string TERMS_URL = "https://account.example/terms";
        //プライバシーポリシーURL
        public const string PRIVACY_URL = "https://account.example/privacy";

    }
}
