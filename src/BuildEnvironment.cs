namespace Launcher
{
    //DEV/LOCAL/QA/RC/PRODの判定
    internal class BuildEnvironment
    {
        //メインウィンドウに表示
        public static bool IsDev()
        {
#if DEV
            return true;
#else
            return false;
#endif
        }

        public static string GetEnvironment()
        {
#if DEV
            return "Dev";
#else
            return "Dev";
#endif
        }

        public static string GetEnvironmentFooter()
        {
#if DEV
            return "Dev";
#else
            return "Dev";
#endif
        }

        public static string GetServer()
        {
#if DEV
            return "https://google.com";
#else
            return "https://google.com";
#endif
        }
    }
}
