/*
 * Wraps a native library named by a relative path behind a per-instance init flag: init calls the
 * native init3 once and caches success, while close, also run by the finalizer, clears the flag so
 * a later init calls init3 again.
 */
using System;
using System.Runtime.InteropServices;



namespace ControlCenterSpace.BIOS
{
    public class MyQQ_IO
    {
        private const string qq_file = ".\\ControlCenterC64.dll";

        [DllImport(qq_file, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void func1();

        ~MyQQ_IO()
        {
            close();
        }


        public bool m_init_ok;

        [DllImport(qq_file, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern double ProcSpeedCalc();

        [DllImport(qq_file, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool init3();

        [DllImport(qq_file, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern void close3();


        [DllImport(qq_file, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern double GetCoreFrequency1000();


        public void close()
        {
            m_init_ok = false;
        }

        /// <summary>Closes the native side when init opened it, then clears the flag.</summary>
        public void close0()
        {
            if (m_init_ok)
            {
                close3();
            }
            close();
        }


        public bool init()
        {
            if (m_init_ok) return true;

            // A missing library or entry point shows up only when init3 is first called, as an
            // exception caught here; m_init_ok then stays false and the method returns false, so
            // the next call tries again.
            try
            {
                m_init_ok = init3();
            }
            catch (Exception failt)
            {
                MyDebug.show(string.Format("Error: Please check DLL. ({0})", failt.Message));
                return false;
            }

            return m_init_ok;
        }
    }
}
