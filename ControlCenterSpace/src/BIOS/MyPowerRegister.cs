/*
 * Follows the active Windows power scheme: from construction until close, Windows calls back on every change
 * of the active scheme (powrprof.dll, Windows 8 and later), and the new scheme is logged.
 */
using System;
using System.Runtime.InteropServices;

namespace ControlCenterSpace.BIOS
{
    public class MyPowerRegister
    {
        private const uint DEVICE_NOTIFY_CALLBACK = 2;
        /// <summary>GUID_ACTIVE_POWERSCHEME: the notification's data is the GUID of the scheme now active.</summary>
        private static readonly Guid GUID_ACTIVE_POWERSCHEME = new Guid("31F9F286-5084-42FE-B720-2B0264993763");

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate uint DeviceNotifyCallbackRoutine(IntPtr Context, uint Type, IntPtr Setting);

        [StructLayout(LayoutKind.Sequential)]
        private struct DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS
        {
            public DeviceNotifyCallbackRoutine Callback;
            public IntPtr Context;
        }

        [DllImport("powrprof.dll")]
        private static extern uint PowerSettingRegisterNotification(ref Guid SettingGuid, uint Flags, ref DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS Recipient, out IntPtr RegistrationHandle);

        [DllImport("powrprof.dll")]
        private static extern uint PowerSettingUnregisterNotification(IntPtr RegistrationHandle);

        /// <summary>Held so the callback is not collected while Windows may still call it.</summary>
        private readonly DeviceNotifyCallbackRoutine m_callback;
        private IntPtr m_handle = IntPtr.Zero;

        public MyPowerRegister()
        {
            m_callback = scheme_changed;
            DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS recipient = new DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS { Callback = m_callback, Context = IntPtr.Zero };
            Guid setting = GUID_ACTIVE_POWERSCHEME;
            uint error = PowerSettingRegisterNotification(ref setting, DEVICE_NOTIFY_CALLBACK, ref recipient, out m_handle);
            if (error != 0)
            {
                MyDebug.show(String.Format("PowerSettingRegisterNotification: error {0}", error));
            }
        }

        /// <summary>Setting points to a POWERBROADCAST_SETTING: the setting's GUID, the data length, then the data.</summary>
        private uint scheme_changed(IntPtr Context, uint Type, IntPtr Setting)
        {
            Guid scheme = (Guid)Marshal.PtrToStructure(Setting + Marshal.SizeOf(typeof(Guid)) + sizeof(uint), typeof(Guid));
            MyDebug.show(String.Format("Active power scheme: {0}", scheme));
            return 0;
        }

        public void close()
        {
            if (m_handle != IntPtr.Zero)
            {
                PowerSettingUnregisterNotification(m_handle);
                m_handle = IntPtr.Zero;
            }
        }
    }
}
