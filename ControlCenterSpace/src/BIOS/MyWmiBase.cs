/*
 * The firmware's ACPI-WMI interface: class GMC_WMIMethod in root\wmi, whose method ACPIMethod takes the
 * data block a0..a6 (a0 command, a1 code, a2..a6 arguments) and gives the reply back in the same layout.
 */
using System;
using System.Management;

namespace ControlCenterSpace.BIOS
{
    public class MyWmiBase
    {
        const string WmiNamespace = @"root\wmi";
        const string WmiQuery = "SELECT * FROM GMC_WMIMethod";

        public class DATA
        {
            public UInt32 a0, a1, a2, a3, a4, a5, a6;

            public void clear()
            {
                a0 = a1 = a2 = a3 = a4 = a5 = a6 = 0;
            }
        }

        public DATA data = new DATA();

        /// <summary>True when the firmware's interface is present.</summary>
        public static bool m_GamingWmi = Init();

        /// <summary>Values of a0.</summary>
        public static class command_type
        {
            public const UInt32 GMWBC_GET = 0xFA00;
            public const UInt32 GMWBC_SET = 0xFB00;
        }

        public enum ACPIWMI_CMD : uint
        {
            GET_FUNC = command_type.GMWBC_GET,
            SET_FUNC = command_type.GMWBC_SET,
        }

        /// <summary>Codes (a1) of GMWBC_GET.</summary>
        public enum get_code : uint
        {
            GPIO_SUPPORT_STATUS = 0x0201,                   // reply a0 support level, a2 platform (Is_Support)
            GET_HARDWARE_INFO = 0x0202,                     // reply a4 HSR, a5 camera, a6 DDS
            CTRL_CURRENT_DISPLAY_STATUS_SC_MODE = 0x0203,   // reply a2 display, a3 HDMI, a4 initial display
            GET_THERMAL_TABLE_DEFAULT = 0x0206,             // reply a4 1 = Type-C adapter
            GPIO_GET_FAN_STATUS = 0x0207,                   // reply a2 CPU, a3 GPU temperature
            CTRL_GMODE_GPIO_GET_FAN_SPEED_3_FAN = 0x0208,   // reply a2 system temperature
        }

        /// <summary>Codes (a1) of GMWBC_SET.</summary>
        public enum set_code : uint
        {
            CTRL_CURRENT_DISPLAY_STATUS_SC_MODE = 0x0203,   // a2 Display_Ctrl
            SET_GPIO_SET_FAN_SPEED = 0x0205,                // a2 CPU, a3 GPU, a4 system fan (0xFF leaves it)
            SET_SYSTEM_POWER_MODE = 0x0209,                 // a2 0 high, 1 gaming, 2 audio
            SET_CLEAR_WMI_EVENT = 0x0400,                   // a2 performance, a3 Control Center, a4 camera key
        }

        public enum PARA_SYSTEMCTRL_ID : uint
        {
            MODELSKUID = get_code.GPIO_SUPPORT_STATUS,
            BOARD_BIT = get_code.GET_HARDWARE_INFO,
            NOTIFYCLEAREVENT = set_code.SET_CLEAR_WMI_EVENT,
        }

        /// <summary>Support levels (a0 of GPIO_SUPPORT_STATUS).</summary>
        public enum support_status : uint
        {
            SUPPORT_PLATFORM_POWER_MODE = 0x0106,
            SUPPORT_NEW_USER_FAN = 0x0200,
        }

        /// <summary>Platforms (a2 of GPIO_SUPPORT_STATUS) with a system fan.</summary>
        public enum Is_Support : uint
        {
            Supported_For_HG_External_Display_Control_3Fan = 52,
            Supported_For_G_External_Display_Control_3Fan = 53,
        }

        public enum Display_Control : uint
        {
            Display_HSR = 2,
            Display_DDS = 2,
        }

        /// <summary>
        /// The display state in which an HDMI plug switches to hybrid: the integrated-only state (3), as the
        /// window's twin of this check (GM_TABLE.DISPLAY_STATE_V2.UMA) has it.
        /// </summary>
        public enum Display_Status : uint
        {
            Display_MSHybrid = 3,
        }

        public enum Display_Ctrl : uint
        {
            MSHybrid = 1,
        }

        public static bool Init()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(WmiNamespace, WmiQuery))
                {
                    m_GamingWmi = searcher.Get().Count > 0;
                }
            }
            catch (ManagementException ex)
            {
                MyDebug.show("MyWmiBase.Init: " + ex.Message);
                m_GamingWmi = false;
            }
            MyDebug.show(String.Format("m_GamingWmi = {0}", m_GamingWmi));
            return m_GamingWmi;
        }

        /// <summary>Sends data to the firmware and puts its reply into data; false when the call fails.</summary>
        public bool ACPIPerformSMI()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(WmiNamespace, WmiQuery))
                {
                    foreach (ManagementObject method in searcher.Get())
                    {
                        object[] args = { new UInt32[] { data.a0, data.a1, data.a2, data.a3, data.a4, data.a5, data.a6 }, null };
                        method.InvokeMethod("ACPIMethod", args);
                        UInt32[] reply = (UInt32[])args[1];
                        data.a0 = reply[0]; data.a1 = reply[1]; data.a2 = reply[2]; data.a3 = reply[3];
                        data.a4 = reply[4]; data.a5 = reply[5]; data.a6 = reply[6];
                        return true;
                    }
                }
            }
            catch (ManagementException ex)
            {
                MyDebug.show(String.Format("ACPIPerformSMI 0x{0:X4}/0x{1:X4}: {2}", data.a0, data.a1, ex.Message));
            }
            return false;
        }
    }
}
