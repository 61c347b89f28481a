/*
 * Application class whose startup handler is attached but does no work.
 */
using System.Windows;
using System.Windows.Threading;

namespace Launcher
{
    public partial class App : System.Windows.Application
    {
        void Application_Startup(object sender, StartupEventArgs e)
        {
        }
    }
}
