/*
 * Writes one time-stamped line a call to <temp folder>\<process name>.log, so the log can be read while the
 * program runs.
 */
using System;
using System.IO;

namespace ControlCenterSpace
{
    public static class MyDebug
    {
        private static readonly object m_lock = new object();

        public static readonly string LogFile = Path.Combine(Path.GetTempPath(),
            System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".log");

        public static void show(string msg)
        {
            lock (m_lock)
            {
                File.AppendAllText(LogFile, String.Format("{0:HH:mm:ss.fff} {1}{2}", DateTime.Now, msg, Environment.NewLine));
            }
        }
    }
}
