/*
 * Tells the program's other windows what happened: a broadcast (HWND_BROADCAST) of the registered window
 * message SERVICE_CODE whose wParam is one of the FUNC_* codes. The window's WndProc is the receiver.
 */
using System;
using System.Runtime.InteropServices;

namespace ControlCenterSpace.BIOS
{
    public class MySpecialFunc
    {
        [DllImport("user32.dll", EntryPoint = "RegisterWindowMessageW", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll", EntryPoint = "PostMessageW")]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        /// <summary>wParam codes of SERVICE_CODE.</summary>
        public const int FUNC_SET_TOP = 1;                          // show the window
        public const int FUNC_CLOSE_Window = 2;                     // close the window
        public const int FUNC_BACKLIGHT0 = 0x10;                    // keyboard backlight level 0
        public const int FUNC_BACKLIGHT1 = 0x11;                    // level 1
        public const int FUNC_BACKLIGHT2 = 0x12;                    // level 2
        public const int FUNC_NVIDIA_MODE = 0x20;                   // display switched to hybrid
        public const int FUNC_TYPE_C_ADAPTER = 0x21;                // Type-C adapter plugged in
        public const int FUNC_HOTKEY_HIGHPERFORMANCE_MODE = 0x30;   // power mode 0
        public const int FUNC_HOTKEY_GAMING_MODE = 0x31;            // power mode 1
        public const int FUNC_HOTKEY_OFFICE_MODE = 0x32;            // power mode 2 (audio / office)

        /// <summary>The registered window message, the same number in every process.</summary>
        public int SERVICE_CODE = (int)RegisterWindowMessage("ControlCenter_Service");

        private void broadcast(int func)
        {
            MyDebug.show(String.Format("MySpecialFunc broadcast {0:X4} {1:X2}", SERVICE_CODE, func));
            PostMessage(HWND_BROADCAST, (uint)SERVICE_CODE, new IntPtr(func), IntPtr.Zero);
        }

        /// <summary>Keyboard backlight level 0, 1 or 2; the firmware's level 3 counts as 2, as the window shows it.</summary>
        public void func_backlight(byte level)
        {
            switch (level)
            {
                case 0: broadcast(FUNC_BACKLIGHT0); break;
                case 1: broadcast(FUNC_BACKLIGHT1); break;
                default: broadcast(FUNC_BACKLIGHT2); break;
            }
        }

        public void func_sethybridUI()
        {
            broadcast(FUNC_NVIDIA_MODE);
        }

        public void func_ShowAdapterWarning()
        {
            broadcast(FUNC_TYPE_C_ADAPTER);
        }

        public void func_set_top()
        {
            broadcast(FUNC_SET_TOP);
        }

        public void func_close_window()
        {
            broadcast(FUNC_CLOSE_Window);
        }

        /// <summary>Power mode 0 high performance, 1 gaming, 2 audio / office.</summary>
        public void func_performance_mode_event(uint mode)
        {
            switch (mode)
            {
                case (uint)CC_Define.POWER_PLAN_INDEX.H: broadcast(FUNC_HOTKEY_HIGHPERFORMANCE_MODE); break;
                case (uint)CC_Define.POWER_PLAN_INDEX.GAMING: broadcast(FUNC_HOTKEY_GAMING_MODE); break;
                default: broadcast(FUNC_HOTKEY_OFFICE_MODE); break;
            }
        }
    }
}
