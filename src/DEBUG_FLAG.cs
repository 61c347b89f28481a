/*
 * Compile-time switches for debug behaviour. Among those the shown code reads, IS_NOMD5CHECK set
 * to true makes JobGameDL skip comparing the downloaded file's MD5.
 */
namespace Launcher
{
    class DEBUG_FLAG
    {
        public const bool IS_DEVELOP = true;
        public const bool IS_NOMD5CHECK = true;
        public const bool IS_DEV6 = false;
        public const bool IS_LOCALGAMEDL = false;
        public const bool IS_TESTURLGAMEDL = false;
        public const bool IS_NOADMIN = true;
        #region
        //デバッグ用
        public const bool IS_GAMEZIPSAVE = false;
        //ゲーム起動中に起動しても無視する
        public const bool IS_NOGAMEKILL = false;
        public const bool IS_NOCHECKANTICHEAT = false;
        public const bool FORCE_LAUNCHER_UPDATE = false;
        public const bool IS_DEBUGNOADMIN = true;
        public const bool IS_GAMEFILECOUNT = false;
        #endregion

    }
}
