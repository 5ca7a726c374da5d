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
            Application.Run(new ControlCenterDaemon());
        }
    }
}
