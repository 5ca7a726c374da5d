using System;
using System.Threading;
using System.Windows.Forms;
using ControlCenterSpace;

namespace ControlCenterDaemon
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // An exception that escapes a handler is logged and the daemon keeps running.
            Application.ThreadException += (object sender, ThreadExceptionEventArgs e) => MyDebug.show("ThreadException: " + e.Exception);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The constructor closes the form of a start that ends at once (/exit, a second daemon).
            ControlCenterDaemon daemon = new ControlCenterDaemon();
            if (!daemon.IsDisposed)
                Application.Run(daemon);
        }
    }
}
