/*
 * Holds the launcher's fixed Japanese user-facing texts as string constants: phase labels, status
 * lines, progress-bar format templates and error prompts. The class has no state or methods, and
 * since it has no access modifier it is internal, so only this assembly can read these values.
 */
namespace Launcher
{
    class CONST_MESSAGE
    {
        public const string DIALOG_TITLE = "HoloEarth";

        //処理フェーズ一覧
        public const string PHASE_INSTALLCHECK = "インストール済みのゲームを確認中";
        public const string PHASE_VERSIONAPI = "ゲームバージョン確認中";
        public const string PHASE_GAMEVERSIONCHECK = "ゲームバージョン確認中";
        public const string PHASE_GAMEINSTALLCHECK = "ゲームインストール確認中";
        public const string PHASE_GAMEDL = "ゲームをダウンロード中";
        public const string PHASE_GAMEEXIT = "起動中のゲームを終了中";
        public const string PHASE_GAMEINSTALL = "ゲームをインストール中";
        public const string PHASE_GAMEINSTALLFINISH = "ゲームのインストール完了";
        public const string PHASE_LAUNCHERDL = "ランチャーをダウンロード中";
        public const string PHASE_LAUNCHERINSTALL = "ランチャーをインストール中";
        public const string PHASE_GAMERUN = "ゲームを起動中";

        //状態メッセージ
        public const string STATUS_GAMEUPDATE = "ゲームが更新されています";
        public const string STATUS_GAMENOW = "最新版がインストールされています";
        public const string STATUS_GAMEINSTALLED = "ゲームはインストール済みです";
        public const string STATUS_GAMENOTINSTALLED = "ゲームがインストールされていません";  //インストールされていないとき
        public const string STATUS_LAUNCHERUPDATE = "ランチャーが更新されています";
        public const string STATUS_LAUNCHERNOW = "最新版がインストールされています";
        public const string STATUS_LAUNCHERREINSTALL = "ランチャーを再インストールします";

        //ステータスバー
        public const string PROGRESSBAR_INSTALL = "インストール進捗";
        public const string PROGRESSBAR_DOWNLOAD = "ダウンロード進捗";
        public const string FINISH_INSTALL = "インストール済みです。";
        /// <summary>
        /// The _U templates take a label in {0} and a percentage in {1}; formatting with
        /// PROGRESSBAR_INSTALL and 42 gives "インストール進捗 42%".
        /// </summary>
        public const string PROGRESSBAR_INSTALLSTATUS_U = "{0} {1}%";
        public const string PROGRESSBAR_DOWNLOADSTATUS_U = "{0} {1}%";
        /// <summary>
        /// The _D templates place two values around a slash after padded text, so 3 and 10 give
        /// "インストール中...         3 / 10"; the repair variant instead ends with {0} and a percentage.
        /// </summary>
        public const string PROGRESSBAR_INSTALLSTATUS_D = "インストール中...         {0} / {1}";
        public const string PROGRESSBAR_DOWNLOADSTATUS_D = "ダウンロード中...         {0} / {1}";
        public const string PROGRESSBAR_REPAIRSTATUS_D = "修復中...                  {0} {1}%";

        //ランチャー自動更新
        public const string LAUNCHER_UPDATE_MESSAGE = "ランチャーの最新バージョンがあります。\n以下のボタンからアップデートしてください。";

        //エラーメッセージ
        public const string ERROR_INTERNET = "サーバーとの通信に失敗しました。\n最新の状況は公式twitterをご確認ください。";
        /// <summary>
        /// Texts ending in a question ask the user to reconnect or retry, so they fit a yes/no
        /// prompt rather than a plain notice.
        /// </summary>
        public const string ERROR_INTERNET_DISCONNECT = "インターネットに接続されていないか、通信が不安定です。\nネットワーク状況をご確認ください。\n再接続しますか？";
        public const string ERROR_FILESAVE = "ファイルへの書き込み中にエラーが発生しました。\nゲームが起動中の場合は終了してください。\n再試行しますか？";
        public const string ERROR_IOERROR = "ファイルへの書き込み中にエラーが発生しました。\nゲームが起動中の場合は終了してください。\n再試行しますか？";
        public const string ERROR_INSTALLCHECK = "インストール済みバージョンの取得に失敗しました。\n最新バージョンをダウンロードします。";
        public const string ERROR_MD5 = "ダウンロードしたデータが破損しているため、アップデートを続行できません。\nアップデートを中止します。";
        public const string ERROR_FATAL = "致命的なエラーが発生しました。\nアップデートを中止します。";
        public const string ERROR_AVAILABLEFREESPACE = "インストール先の空き容量が不足しています。\n不要なファイルを削除して空き容量を増やしてください。";
        public const string ERROR_CHECKANTICHEAT = "アンチチートドライバが正常に動作していません。\nランチャーを再インストールします。";
        public const string ERROR_GAMERUNNING = "ゲームが起動中です。\n更新チェックを中止します。";
        public const string ERROR_NOADMIN = "管理者権限に切り替えることができませんでした。\nアップデートを中止します。";
        public const string ERROR_JSON = "最新バージョン情報の取得に失敗しました。\nアップデートを中止します。";
        /// <summary>
        /// These three are fragments rather than whole messages: a parenthesised placeholder for a
        /// missing status code, a label word, and a prefix ending in a colon that expects a code
        /// after it.
        /// </summary>
        public const string ERROR_NOSTATUSCODE = "(ステータスコードなし)";
        public const string ERROR_RESPONSE = "レスポンス";
        public const string ERROR_ERRORCODE = "エラーコード:";

        /// <summary>
        /// Starts with a newline so it can be appended after another message and begin on its own
        /// line.
        /// </summary>
        public const string START_REPAIR = "\nゲームファイル修復のため再ダウンロードします。";

        public const string STATUS_DEBUGWINDOW = "デバッグウィンドウを起動中";
    }
}
