/*
 * Handles the window's LED colour picking, LED mode and brightness, power-scheme selection, window
 * header controls, and hardware readouts and settings sent through ACPI/WMI. A press or drag on
 * the colour wheel resolves a pixel and paints the checked LED swatches. It also stores the colour
 * in m_pick_pixel_all and restarts a 300 ms timer, whose tick pushes the colour to LEDCtrl and
 * saves it to the registry string of the LED module chosen by the module radio buttons. Each WMI
 * call reuses the shared _WMI.data block in the same order: clear it, set a0/a1 and any arguments,
 * call ACPIPerformSMI, then read the results. Several scratch fields (DataStr, Data32, TmpData32,
 * AlphaData32, DataArg3) are shared between methods and overwritten on every call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Runtime.InteropServices;

using System.ServiceProcess;
using System.Management;
using System.ComponentModel;
using ControlCenterSpace.BIOS;

namespace ControlCenterSpace
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Resolves the pointer to a colour and applies it to the checked LEDs. The pointer must
        /// land on an opaque white pixel of the mask bitmap, and the colour bitmap at the same
        /// coordinates must be opaque and not near-black. Otherwise the method returns with no
        /// visible change. Any exception, including GetPixel on coordinates past the bitmap edge,
        /// is only logged.
        /// </summary>
        private void mouse_pick_color()
        {
            int _pick_x;
            int _pick_y;

            using System.Drawing.Bitmap img = Properties.Resources.color_wheel_normal21;
            using System.Drawing.Bitmap img_mask = Properties.Resources.color_wheel_normal_mask21;
            
            try
            {
                System.Drawing.Color pixel;

                Point point = Mouse.GetPosition(my_image_mask);

                // img_mask.Width is an int and my_image_mask.Width a double, so this is a floating
                // division. A 210-pixel mask shown 105 units wide gives 2.0, and a pointer at X =
                // 40 then reads pixel 80.
                double _scale_x = img_mask.Width / my_image_mask.Width;
                double _scale_y = img_mask.Height / my_image_mask.Height;


                _pick_x = (int)(point.X * _scale_x);

                _pick_y = (int)(point.Y * _scale_y);

                // Only negative coordinates are rejected here. Coordinates past the right or
                // bottom edge make GetPixel throw, and the catch below logs it.
                if (_pick_x < 0 || _pick_y < 0)
                    return;

                pixel = img_mask.GetPixel(_pick_x, _pick_y);
                // Only a fully opaque pure-white mask pixel counts as inside the wheel. Any other
                // value returns before the marker moves or any LED changes.
                if (pixel.A == 255 && pixel.R == 255 && pixel.G == 255 && pixel.B == 255)
                {
                    // The marker follows the pointer, offset by a fixed amount. It moves before
                    // the colour check below, so it can sit on a colour that is then rejected.
                    target_shift.X = point.X - 95;
                    target_shift.Y = point.Y - 95;
                }
                else
                    return;

                // The mask coordinates index the colour bitmap directly, which only holds while
                // both bitmaps, and both image elements, have the same size.
                assert(img.Width == img_mask.Width);
                assert(my_image.Width == my_image_mask.Width);
                
                assert(img.Height == img_mask.Height);
                assert(my_image.Height == my_image_mask.Height);

                pixel = img.GetPixel(_pick_x, _pick_y);

                // A colour is rejected only when all three channels are below 50. R=40, G=45, B=30
                // is rejected, while R=40, G=60, B=30 passes because G reaches 50.
                if (pixel.A != 255 || ((pixel.R < 50) && (pixel.G < 50) && (pixel.B < 50)))
                {
                    return;
                }
                Brush _brush = new SolidColorBrush(new System.Windows.Media.Color { R = pixel.R, G = pixel.G, B = pixel.B, A = pixel.A });

                MyDebug.show(String.Format("p1: ({0:0},{1:0}) R{2}-G{3}-B{4}", point.X, point.Y, pixel.R, pixel.G, pixel.B));

                // Each block is checked on its own, so several LEDs can take the colour at once.
                // Each block overwrites LED_cur_index, so with select-all the index ends on TRUNK.
                // The index is set before the colour in every block.
                if (led1.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led1, _brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED1;
                    m_pick_pixel_all.LED_cur.color = pixel;
                }

                if (led2.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led2, _brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED2;
                    m_pick_pixel_all.LED_cur.color = pixel;
                }

                if (led3.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led3, _brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED3;
                    m_pick_pixel_all.LED_cur.color = pixel;
                }

                if (led_logo.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led_logo, _brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LOGO;
                    m_pick_pixel_all.LED_cur.color = pixel;
                }

                if (led_trunk.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led_trunk, _brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.TRUNK;
                    m_pick_pixel_all.LED_cur.color = pixel;
                }

                // The timer is created once and reused across picks.
                if (timer_pick == null)
                {
                    timer_pick = new DispatcherTimer();
                    timer_pick.Tick += new EventHandler(timer_pick_Tick);
                    timer_pick.Interval = new TimeSpan(0, 0, 0, 0, 300);
                }

                // Stop then Start restarts the 300 ms interval on every pick, so a drag sends only
                // one palette write, 300 ms after the last accepted pick.
                timer_pick.Stop();
                timer_pick.Start();
            }
            catch (Exception ex)
            {
                MyDebug.show("Exception: " + ex.Message + ". 2217");
            }
        }
        /// <summary>
        /// Runs once per burst of picks. It sends m_pick_pixel_all with the mode and zone read from
        /// the radio buttons at tick time, then stops the timer so it does not repeat.
        /// </summary>
        private void timer_pick_Tick(object sender, EventArgs e)
        {
            MyDebug.show("timer_pick_Tick++");
            MyDebug.show("m_pallete_changed.");
            WMISetLED_palette(LEDModeSelect(), LEDZoneSelect(), m_pick_pixel_all);
            timer_pick.Stop();
            MyDebug.show("timer_pick_Tick--");
        }
        /// <summary>
        /// Picks continuously while the left button is held during a drag. Plain hover does
        /// nothing.
        /// </summary>
        private void my_arrow_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            mouse_pick_color();
        }
        /// <summary>
        /// Returns the LED module of the first checked radio button. If none is checked, it logs
        /// the case and falls back to CUSTOM.
        /// </summary>
        private int get_led_policy()
        {
            if (LEDModule_Gaming.IsChecked == true)
                return (int)GMRegisty.REG_LED_MODULE.GAME;
            else if (LEDModule_Performance.IsChecked == true)
                return (int)GMRegisty.REG_LED_MODULE.PERF;
            else if (LEDModule_Audio.IsChecked == true)
                return (int)GMRegisty.REG_LED_MODULE.AUDIO;
            else if (LEDModule_Custom.IsChecked == true)
                return (int)GMRegisty.REG_LED_MODULE.CUSTOM;
            else
            {
                MyDebug.show("Error value.2406");
                return (int)GMRegisty.REG_LED_MODULE.CUSTOM;
            }
        }
        /// <summary>
        /// Inverse of get_led_policy. A value outside the four modules leaves every radio button as
        /// it is.
        /// </summary>
        private void set_led_policy(int select)
        {
            switch ((GMRegisty.REG_LED_MODULE)select)
            {
                case GMRegisty.REG_LED_MODULE.GAME: LEDModule_Gaming.IsChecked = true;
                    break;
                case GMRegisty.REG_LED_MODULE.PERF: LEDModule_Performance.IsChecked = true;
                    break;
                case GMRegisty.REG_LED_MODULE.AUDIO: LEDModule_Audio.IsChecked = true;
                    break;
                case GMRegisty.REG_LED_MODULE.CUSTOM: LEDModule_Custom.IsChecked = true;
                    break;
            }
        }
        /// <summary>
        /// Shows the marker and picks at the press point.
        /// </summary>
        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            my_arrow.Visibility = Visibility.Visible;
            mouse_pick_color();
        }
        /// <summary>
        /// Picks again at the release point, and only when the left button is no longer reported as
        /// pressed.
        /// </summary>
        private void image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }
            mouse_pick_color();
        }
        private void update_power_setting_del()
        {
        }
        /// <summary>
        /// Unlike the gaming and high handlers, this writes the POWERPLAN registry value only when
        /// the machine is neither on DC nor using a Type-C adapter. It always switches m_plan to
        /// the audio scheme and applies it at once.
        /// </summary>
        private void power_audio_click_func() // = audio
        {
            MyDebug.show("++++++ power_audio_click_func ++++++");

            if (!IsOnDCMode && !IsTypeCAdapterIn)
            {
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.AUDIO);
            }            

            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO;

            Set_power_plan_immediately();

            MyDebug.show("----- power_audio_click_func -----");
        }
        /// <summary>
        /// Always records GAMING in the registry, then selects and applies the gaming scheme.
        /// </summary>
        private void power_gaming_click_func() // = gaming
        {
            MyDebug.show("++++++ power_gaming_click_func ++++++");

            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.GAMING);
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;
            Set_power_plan_immediately();

            MyDebug.show("----- power_gaming_click_func -----");
        }
        /// <summary>
        /// Always records H in the registry, then selects and applies the high-performance scheme.
        /// </summary>
        private void power_high_click_func() // = high_performance
        {
            MyDebug.show("++++++ power_high_click_func ++++++");
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.H);
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H;
            Set_power_plan_immediately();

            MyDebug.show("----- power_high_click_func -----");
        }
        /// <summary>
        /// Switches and applies the audio scheme without touching the POWERPLAN registry value or
        /// notifying m_special_func, unlike the click path.
        /// </summary>
        private void power_audio_evnet_used()
        {
            MyDebug.show("++++++ power_audio_evnet_used ++++++");

                m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO;

            Set_power_plan_immediately();

            MyDebug.show("----- power_audio_evnet_used -----");
        }
        /// <summary>
        /// Same as the click path for gaming, but with no registry write and no m_special_func
        /// notification.
        /// </summary>
        private void power_gaming_evnet_used()
        {
            MyDebug.show("++++++ power_gaming_evnet_used ++++++");

            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;

            Set_power_plan_immediately();

            MyDebug.show("----- power_gaming_evnet_used -----");
        }
        /// <summary>
        /// Same as the click path for high performance, but with no registry write and no
        /// m_special_func notification.
        /// </summary>
        private void power_high_evnet_used()
        {
            MyDebug.show("++++++ power_high_evnet_used ++++++");
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H;

            Set_power_plan_immediately();

            MyDebug.show("----- power_high_evnet_used -----");
        }

        /// <summary>
        /// Applies the scheme first, then passes 2 to func_performance_mode_event. Gaming passes 1
        /// and high performance passes 0.
        /// </summary>
        private void power_audio_Click(object sender, RoutedEventArgs e) // Audio = Office 1
        {
            power_audio_click_func();

            m_special_func.func_performance_mode_event(2);
        }
        private void power_gaming_Click(object sender, RoutedEventArgs e) // = gaming
        {
            power_gaming_click_func();

            m_special_func.func_performance_mode_event(1);
        }
        private void power_high_Click(object sender, RoutedEventArgs e) // = high_performance
        {
            power_high_click_func();

            m_special_func.func_performance_mode_event(0);
        }
        private void active_scheme_button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Adds three power schemes named from window resources, each passing m_choose_guid[5] as
        /// the first argument to AddNewPowerScheme. init_scheme_guid must run first to fill
        /// m_choose_guid. An empty entry 5 aborts before any scheme is added.
        /// </summary>
        private void install_power_plan()
        {
            MyPowerPlanCreate __power_create = new MyPowerPlanCreate();

            string Audio_name = (string)this.FindResource("Audio_Office1");
            string Gaming_name = (string)this.FindResource("Gaming");
            string High_name = (string)this.FindResource("High_performance");

            m_plan.init_scheme_guid();

            if (m_plan.m_choose_guid[5] == Guid.Empty)
            {
                MyDebug.show("Install fail. 2940");
                return;
            }

            __power_create.AddNewPowerScheme(m_plan.m_choose_guid[5], MyPowerPlanBase.POWER_AUDIO_GUID, Audio_name,
                             "Control Center Audio Mode");

            __power_create.AddNewPowerScheme(m_plan.m_choose_guid[5], MyPowerPlanBase.POWER_GAME_GUID, Gaming_name,
                             "Control Center Game Mode");

            __power_create.AddNewPowerScheme(m_plan.m_choose_guid[5], MyPowerPlanBase.POWER_NEW_HIGH_GUID, High_name,
                             "Control Center High Performance Mode");
        }

        /// <summary>
        /// Refreshes m_choose_guid, then deletes the schemes in entries 0 to 2, skipping any entry
        /// that is Guid.Empty.
        /// </summary>
        private void uninstall_power_plan()
        {
            MyPowerPlanCreate __power_create = new MyPowerPlanCreate();

            m_plan.init_scheme_guid();

            if (m_plan.m_choose_guid[0] != Guid.Empty) { __power_create.DeletePowerScheme(m_plan.m_choose_guid[0]); }
            if (m_plan.m_choose_guid[1] != Guid.Empty) { __power_create.DeletePowerScheme(m_plan.m_choose_guid[1]); }
            if (m_plan.m_choose_guid[2] != Guid.Empty) { __power_create.DeletePowerScheme(m_plan.m_choose_guid[2]); }
        }
        #region Control API in main window header, ex:. minimize maxsize close.
        /// <summary>
        /// Starts a window drag only when the press is within 50 units of the top of main_board2.
        /// Releasing capture and posting WM_NCLBUTTONDOWN with HT_CAPTION hands the drag to
        /// Windows' own title-bar move loop.
        /// </summary>
        public void move_window(object sender, MouseButtonEventArgs e)
        {
            MyDebug.show("move_window++");

            double mouse_locate = Mouse.GetPosition(main_board2).Y;

            if (mouse_locate > 50)
                return;

            ReleaseCapture();

            SendMessage(new System.Windows.Interop.WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            MyDebug.show("move_window--");
        }
        /// <summary>
        /// Ignored until initialisation sets m_init_okay.
        /// </summary>
        private void header2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
                return;

            WindowState = System.Windows.WindowState.Minimized;
        }
        /// <summary>
        /// Sets tray_exit_flag as the tray's exit does, so Window_Closing lets the close go through
        /// Window_Closed before Environment.Exit ends the process.
        /// </summary>
        private void header3_Click(object sender, RoutedEventArgs e)
        {
            // Before initialisation the header close button does nothing.
            if (!m_init_okay)
                return;

            tray_exit_flag = true;
            Close();
            System.Environment.Exit(0);
        }
        /// <summary>
        /// Before initialisation the close goes ahead with no cancel, timer stop or registry write.
        /// Afterwards, only a close with tray_exit_flag set is allowed. Any other close, such as
        /// Alt+F4, is cancelled and the window hidden.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MyDebug.show("Window_Closing++");
            if (!m_init_okay)
                return;

            if (!tray_exit_flag)
            {
                MyDebug.show("Not allow close by alt+F4");
                e.Cancel = true;
                Hide();
            }

            // These steps run even when the close was cancelled, so hiding also stops timer2 and
            // writes SQD = CC_CLOSE_START.
            if (IsUserFanEnabled)
            {
                MyDebug.show("Close window and stop the timer");
                timer2.Stop();
            }

            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.SQD, (uint)GMRegisty.CC_CLOSE.CC_CLOSE_START);
            MyDebug.show("Window_Closing--");
        }
        /// <summary>
        /// Releases native resources in order: the sub DLL, the WMI ACPI event monitor, then
        /// m_power. The NV DLL is released only when GPU initialisation did not fail.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
        
            MyDebug.show("Window_Closed++");            
            MyCommon.m_sub_dll.close0();
            CloseMonitorWMIACPIEvent();
            m_power.close();
            
            if (!IsGPUInitFail)
            {
                NV.ReleaseDLL();
            }

            MyDebug.show("Window_Closed--");
        }
        private void TabItem_LayoutUpdated(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Reads CPU and GPU temperature and fan speed in one call. The results come back in a2 to
        /// a5 and are narrowed to byte and ushort. If the gaming WMI interface is off or the call
        /// fails, the method returns and the properties keep their earlier values. Fan control runs
        /// only after a successful read.
        /// </summary>
        public void GetHardwareInformation()
        {
            if (MyWmiBase.m_GamingWmi == false)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = (uint)WmiSMI.Mode.ACPI_SMI_GET_INFORMATION_2;
            _WMI.data.a1 = (uint)GetInformation.GET_INFOTMATION_CASE.GPUCPU;

            if (_WMI.ACPIPerformSMI() == false)
                return;

            CPUTemperature = (byte)_WMI.data.a2;
            GPUTemperature = (byte)_WMI.data.a3;
            CPUFanSpeed = (ushort)_WMI.data.a4;
            GPUFanSpeed = (ushort)_WMI.data.a5;

            if (IsUserFanEnabled == true)
            {
                MonitorAndControlFan();
            }
        }
        /// <summary>
        /// Same pattern as GetHardwareInformation with the SYSTEM case: a2 holds system temperature
        /// and a3 system fan speed. A failed call leaves both unchanged.
        /// </summary>
        public void GetHardwareInformation2()
        {
            if (MyWmiBase.m_GamingWmi == false)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = (uint)WmiSMI.Mode.ACPI_SMI_GET_INFORMATION_2;
            _WMI.data.a1 = (uint)GetInformation.GET_INFOTMATION_CASE.SYSTEM;
            if (_WMI.ACPIPerformSMI() == false)
                return;

            SysTemperature = (byte)_WMI.data.a2;
            SysFanSpeed = (ushort)_WMI.data.a3;
        }


        /// <summary>
        /// While IsFirstSystemModePage is true, checking the button changes no setting. Setting it
        /// from code in that state sends nothing.
        /// </summary>
        private void winkey_enable_Checked(object sender, RoutedEventArgs e)
        {
            if (IsFirstSystemModePage != true)
                SetWinKey(true);
        }
        /// <summary>
        /// Same guard as the enable handler, passing false.
        /// </summary>
        private void winkey_disable_Checked(object sender, RoutedEventArgs e)
        {
            if (IsFirstSystemModePage != true)
                SetWinKey(false);
        }
        #endregion

        /// <summary>
        /// Sends u32Mode in a2 under the POWER case. A failed call returns silently with only the
        /// entry log written.
        /// </summary>
        public void SetPowerMode(uint u32Mode)
        {
            MyDebug.show("++++++++ SetPowerMode ++++++++");

            if (MyWmiBase.m_GamingWmi == false)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = (uint)WmiSMI.Mode.ACPI_SMI_SET_EC_SHARE_INTERFACE;
            _WMI.data.a1 = (uint)ECShareInterface.SET_CASE.POWER;
            _WMI.data.a2 = u32Mode;
            MyDebug.show(string.Format("=================== u32Mode = {0} ===================", u32Mode));

            if (_WMI.ACPIPerformSMI() == false)
                return;
                
            MyDebug.show("-------- SetPowerMode --------");
        }
        /// <summary>
        /// The firmware flag is inverted relative to the argument: 0 enables the Windows key and 1
        /// disables it. The registry WINKEY value mirrors the same 0 or 1, and is written only
        /// after the call succeeds.
        /// </summary>
        public void SetWinKey(bool IsEnabled) // if (IsEnabled == true) enable window key
        {
            if (MyWmiBase.m_GamingWmi == false)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = (uint)WmiSMI.Mode.ACPI_SMI_SET_EC_SHARE_INTERFACE;
            _WMI.data.a1 = (uint)ECShareInterface.SET_CASE.SYSDEVCTRL; // System Device Control;

            if (IsEnabled == true)
                _WMI.data.a6 = 0;
            else
                _WMI.data.a6 = 1;

            if (_WMI.ACPIPerformSMI() == false)
                return;
                
            if (IsEnabled == true)
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.WINKEY, 0);
            else
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.WINKEY, 1);
        }
        public byte GetLEDModule()
        {
            return (byte)get_led_policy();
        }
        /// <summary>
        /// Loads the current module's saved LED string and overlays the picked colours on it.
        /// Without select-all, only the entry at assign.LED_cur_index is copied and sent to zone
        /// SltZone. With select-all, all five colours are copied, the LOGO entry's value goes to
        /// every device, and the string is saved back. LEDMode is only logged. LockLEDCotrol skips
        /// everything.
        /// </summary>
        public void WMISetLED_palette(byte LEDMode, byte SltZone, MY_DATA_LED_GROUP assign)
        {
            byte LEDModule = GetLEDModule();

            MyDebug.show("WMISetLEDn++");
            if (LockLEDCotrol == true)
            {
                MyDebug.show("WMISetLEDn--");
                return;
            }
            MY_DATA_LED_GROUP _data_led_group = new MY_DATA_LED_GROUP(GMRegisty.GetRegistryStr(LEDModule));

            if (!IsSelectAll)
            {
                MyDebug.show(string.Format("LEDModule = {0}", LEDModule));
                MyDebug.show(string.Format("LEDMode = {0}", LEDMode));
                MyDebug.show(string.Format("SltZone = {0}", SltZone));

                _data_led_group.LED_cur_index = assign.LED_cur_index;
                _data_led_group.LED_cur.rgb = assign.LED_cur.rgb;

                LEDCtrl.SetSingleDevice(SltZone, _data_led_group.LED_cur.input);
                GMRegisty.SetRegistryStr(LEDModule, _data_led_group.str_format);
            }
            else // LED_select_all.IsChecked == true                
            {
                _data_led_group.LED1.rgb = assign.LED1.rgb;
                _data_led_group.LED2.rgb = assign.LED2.rgb;
                _data_led_group.LED3.rgb = assign.LED3.rgb;
                _data_led_group.LED_LOGO.rgb = assign.LED_LOGO.rgb;
                _data_led_group.LED_TRUNK.rgb = assign.LED_TRUNK.rgb;

                LEDCtrl.SetAllLEDDevice(_data_led_group.LED_LOGO.input);
                GMRegisty.SetRegistryStr(LEDModule, _data_led_group.str_format);
            }
            MyDebug.show("WMISetLEDn--");
        }
        /// <summary>
        /// Sends LEDData to zone LEDZone unchanged. While IsFirstInLEDCtrlPage is true, neither the
        /// device nor the registry is written, but the swatch is still repainted. The registry is
        /// updated only when IsSetReg is true.
        /// </summary>
        public void WMISetLED(uint LEDZone, uint LEDData, bool IsSetReg)
        {
            byte LEDModule = GetLEDModule();
            uint SltZone = LEDZone;

            MyDebug.show("WMISetLED4++");

            if (LockLEDCotrol == true)
            {
                MyDebug.show("WMISetLED4--");
                return;
            }

            if (IsFirstInLEDCtrlPage != true)
            {
                MyDebug.show(string.Format("Zone = {0}, Data = {1:X}", SltZone, LEDData));

                LEDCtrl.SetSingleDevice(SltZone, LEDData);

                if (IsSetReg == true)
                    GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, (byte)LEDZone, LEDData));
            }

            BrushRadioColor(LEDZone, LEDData, IsSetReg);

            MyDebug.show("WMISetLED4--");
        }
        /// <summary>
        /// Returns the code of the first checked LED, testing in order led1, led2, led3, trunk,
        /// logo, which give 5, 4, 3, 7 and 8. Returns 1 when none is checked.
        /// </summary>
        public byte LEDZoneSelect()
        {
            if (led1.IsChecked == true)
                return 5;
            else if (led2.IsChecked == true)
                return 4;
            else if (led3.IsChecked == true)
                return 3;
            else if (led_trunk.IsChecked == true)
                return 7;
            else if (led_logo.IsChecked == true)
                return 8;

            return 1;
        }
        /// <summary>
        /// Returns the number of the checked mode button, but only when a single LED zone is
        /// selected. With zone 1, or with no mode checked, it returns 1.
        /// </summary>
        public byte LEDModeSelect()
        {
            if (LEDZoneSelect() != 1)
            {
                if (LEDMode_1.IsChecked == true)
                    return 1;
                else if (LEDMode_2.IsChecked == true)
                    return 2;
                else if (LEDMode_3.IsChecked == true)
                    return 3;
                else if (LEDMode_4.IsChecked == true)
                    return 4;
            }

            return 1;
        }
        /// <summary>
        /// Packs (BYTE_Mode * 0x10 + BYTE_Alpha) into the top byte above 24-bit RGB. Mode 3, alpha
        /// 5 and RGB 0xFF8000 give 0x35FF8000. Mode and alpha must each stay within 0–15.
        /// </summary>
        public uint CombineLEDData(byte BYTE_Mode, byte BYTE_Alpha, uint RGBData)
        {
            DataArg3 = 0;
            DataArg3 = BYTE_Mode * 0x10u + BYTE_Alpha;
            DataArg3 *= 0x1000000; //16777216; 
            DataArg3 += RGBData;
            return DataArg3;
        }
        /// <summary>
        /// Reads the GAME module string. An empty string returns false and changes nothing. The
        /// literal "NULL" resets the registry to defaults first. Every non-empty case ends with the
        /// GAME module radio checked and returns true.
        /// </summary>
        public bool SetDefaultLED()
        {
            string LEDStatusData = GMRegisty.GetRegistryStr((byte)GMRegisty.REG_LED_MODULE.GAME);

            if (LEDStatusData == "")
            {
                return false;
            }
            else if (LEDStatusData == "NULL")
            {
                SetDefaultRegistry();
            }

            set_led_policy((int)GMRegisty.REG_LED_MODULE.GAME);

            return true;

        }
        /// <summary>
        /// Each mode button passes its REG_LEDMODE value to EventLEDMode, and does nothing before
        /// initialisation.
        /// </summary>
        private void LEDMode_1_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.STATIC);
        }
        private void LEDMode_2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.BREATHING);
        }
        private void LEDMode_3_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.COLORFUL_CYCLE);
        }
        private void LEDMode_4_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.AMBLILIGHT);
        }

        /// <summary>
        /// Takes the module explicitly and maps zone 1 to LOGO and zone 2 to TRUNK; other zones
        /// pass through. The device gets the mapped zone, while the registry string and
        /// BrushRadioColor get the original LEDZone. The lock and first-page guards behave as in
        /// the three-argument overload.
        /// </summary>
        public void WMISetLED(byte LEDModule, uint LEDZone, uint LEDData, bool IsSetReg)
        {
            uint SltZone = LEDZone;
            switch (LEDZone)
            {
                case 0x1: SltZone = (uint)LEDCtrl.REG_LED.LOGO; break;
                case 0x2: SltZone = (uint)LEDCtrl.REG_LED.TRUNK; break;
                default: SltZone = LEDZone; break;
            }

            MyDebug.show("WMISetLED4++");

            if (LockLEDCotrol == true)
            {
                MyDebug.show("WMISetLED4--");
                return;
            }

            if (IsFirstInLEDCtrlPage != true)
            {
                MyDebug.show(string.Format("Zone = {0}, Data = {1:X}", SltZone, LEDData));

                LEDCtrl.SetSingleDevice(SltZone, LEDData);

                if (IsSetReg == true)
                    GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, (byte)LEDZone, LEDData));
            }

            BrushRadioColor(LEDZone, LEDData, IsSetReg);

            MyDebug.show("WMISetLED4--");
        }
        /// <summary>
        /// Replaces the top nibble of the zone's stored 32-bit value with LEDMode and keeps the low
        /// 28 bits. Stored 0x35FF8000 with mode 2: shifting left 4 then right 4 on a uint gives
        /// 0x05FF8000, and adding 0x20000000 gives 0x25FF8000. With IsSetLEDData true, the value
        /// also goes to the device through WMISetLED; otherwise only the registry string is
        /// rewritten.
        /// </summary>
        public void SetLEDModeChangeData(byte LEDZone, byte LEDMode, bool IsSetLEDData)
        {
            DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());

            TmpData32 = ParsingRegStrToLEDData(DataStr, LEDZone);

            MyDebug.show(string.Format("SetLEDModeChangeData : 1. LED Zone = {0}, TmpData32 = {1:X}", LEDZone, TmpData32));

            Data32 = LEDMode * 0x10000000u;
            TmpData32 = TmpData32 << 4;
            TmpData32 = TmpData32 >> 4;
            Data32 += TmpData32;

            MyDebug.show(string.Format("Data32 = {0:X}", Data32));

            MyDebug.show(string.Format("SetLEDModeChangeData : 2. LED Zone = {0}", LEDZone));

            if (IsSetLEDData == true)
            {
                WMISetLED((byte)get_led_policy(), (uint)LEDZone, Data32, true);// update gm_registry
            }
            else
            {
                MyDebug.show(string.Format("SetLEDModeChangeData : 3. LED Zone = {0}, Data = {1:X}", LEDZone, Data32));
                GMRegisty.SetRegistryStr((byte)get_led_policy(), ParsingLEDDataToStr((byte)get_led_policy(), LEDZone, Data32));
            }

            MyDebug.show("SetLEDModeChangeData--");
        }
        /// <summary>
        /// Builds the group from the module number, sets the mode on the selected LEDs, and saves
        /// the group even when no LED radio is checked. The three keyboard LEDs always change
        /// together and are pushed with a single wmi_led_control(LED3) call. Under select-all, LOGO
        /// and TRUNK keep their mode when the new mode is AMBLILIGHT.
        /// </summary>
        public void EventLEDMode(byte LEDMode)
        {
            byte LEDModule = (byte)get_led_policy();            
            MY_DATA_LED_GROUP _data_led_group = new MY_DATA_LED_GROUP(LEDModule);

            if (LED_select_all.IsChecked == true)
            {
                _data_led_group.LED1.led_mode = LEDMode;
                _data_led_group.LED2.led_mode = LEDMode;
                _data_led_group.LED3.led_mode = LEDMode;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED3);

                if (LEDMode != (byte)GMRegisty.REG_LEDMODE.AMBLILIGHT)
                {
                    _data_led_group.LED_LOGO.led_mode = LEDMode;
                    _data_led_group.LED_TRUNK.led_mode = LEDMode;
                    _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LOGO);
                    _data_led_group.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
                }
            }
            else if (led_logo.IsChecked == true)
            {
                _data_led_group.LED_LOGO.led_mode = LEDMode;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LOGO);
            }
            else if (led_trunk.IsChecked == true)
            {
                _data_led_group.LED_TRUNK.led_mode = LEDMode;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
            }
            else if (led1.IsChecked == true || led2.IsChecked == true || led3.IsChecked == true)
            {
                _data_led_group.LED1.led_mode = LEDMode;
                _data_led_group.LED2.led_mode = LEDMode;
                _data_led_group.LED3.led_mode = LEDMode;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED3);
            }

            _data_led_group.save_reg(LEDModule);
        }

        /// <summary>
        /// Returns bits 24–27 of the zone-3 value. Stored 0x35FF8000 becomes 0x05FF8000 after
        /// clearing the top nibble, then shifts to 0x05, giving 5.
        /// </summary>
        public byte GetKBLEDAlpha()
        {
            DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());
            AlphaData32 = ParsingRegStrToLEDData(DataStr, 0x3);
            AlphaData32 = AlphaData32 << 4;
            AlphaData32 = AlphaData32 >> 4;
            _Alpha = (byte)(AlphaData32 >> 24);

            return _Alpha;
        }
        /// <summary>
        /// Splits LEDData into B (bits 0–7), G (8–15) and R (16–23), and keeps the low nibble of
        /// the top byte in Color_Alpha. 0x35FF8000 gives R=0xFF, G=0x80, B=0x00 and Color_Alpha=5.
        /// The brush is always fully opaque, and a zone matching none of the five cases repaints
        /// nothing.
        /// </summary>
        public void BrushRadioColor(uint LEDZone, uint LEDData, bool IsChgBri) // LED zone, LED data of mode
        {
            Color_B = (byte)LEDData;
            Color_G = (byte)(LEDData >> 8); // Shift right
            Color_R = (byte)(LEDData >> 16); // Shift right
            AlphaValue = (byte)(LEDData >> 24);
            Color_Alpha = (byte)(AlphaValue << 4);
            Color_Alpha = (byte)(Color_Alpha >> 4);

            Brush BrushColor = new SolidColorBrush(Color.FromArgb(255, Color_R, Color_G, Color_B));

            MyDebug.show(string.Format("KBZone = {0:X}", LEDZone));

            switch (LEDZone)
            {
                case (uint)LEDCtrl.REG_LED.LOGO: set_LED(led_logo, BrushColor); break;                         // LED4 - LOGO
                case (uint)LEDCtrl.REG_LED.TRUNK: set_LED(led_trunk, BrushColor); break;                     // LED5 - CRGBOX
                case (uint)LEDCtrl.REG_LED.LED1: set_LED(led1, BrushColor); break;                             // LED1
                case (uint)LEDCtrl.REG_LED.LED2: set_LED(led2, BrushColor); break;                             // LED2
                case (uint)LEDCtrl.REG_LED.LED3: set_LED(led3, BrushColor); break;                             // LED3   
            }
        }       
        /// <summary>
        /// Starts from the module's saved string, sets the brightness on the selected LEDs, pushes
        /// each affected LED, and saves the string. The keyboard LEDs share one keyboard_brightness
        /// value and are always pushed together. If no LED radio is checked, the string is saved
        /// back unchanged.
        /// </summary>
        public void SetAlphaChangeData(int value)
        {
            MyDebug.show("SetAlphaChangeData++");

            byte LEDModule = (byte)get_led_policy();
            MY_DATA_LED_GROUP _data_led_group = new MY_DATA_LED_GROUP();
            _data_led_group.str_format = GMRegisty.GetRegistryStr(LEDModule);

            if (LED_select_all.IsChecked == true)
            {
                _data_led_group.keyboard_brightness = value;

                _data_led_group.LED_LOGO.brightness = value;
                _data_led_group.LED_TRUNK.brightness = value;

                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED1);
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED2);
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED3);

                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LOGO);
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
            }
            else if (led1.IsChecked == true || led2.IsChecked == true || led3.IsChecked == true)
            {
                _data_led_group.keyboard_brightness = value;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED1);
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED2);
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LED3);
            }
            else if (led_logo.IsChecked == true)
            {
                _data_led_group.LED_LOGO.brightness = value;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.LOGO);
            }
            else if (led_trunk.IsChecked == true)
            {
                _data_led_group.LED_TRUNK.brightness = value;
                _data_led_group.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
            }

            GMRegisty.SetRegistryStr(LEDModule, _data_led_group.str_format);

            // In NLY mode, slider values 0, 1 and 2 label as 5%, 50% and 100%. Any other value
            // leaves the text as it was.
            if (IsNLY)
            {
                if (my_brightness.Value == 0)
                    my_brightness_level.Text = "5%";

                if (my_brightness.Value == 1)
                    my_brightness_level.Text = "50%";

                if (my_brightness.Value == 2)
                    my_brightness_level.Text = "100%";
            }

            MyDebug.show("SetAlphaChangeData--");
        }
        /// <summary>
        /// Ignored before initialisation and on machines without keyboard LEDs. With IsNotToSet
        /// true, no LED data is written, but the NLY percentage label still follows the slider.
        /// </summary>
        private void my_brightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_init_okay)
                return;

            if (IsNonKeyboardLED)
                return;

            MyDebug.show("+++++++++++++++ slider1_ValueChanged +++++++++++++++");

            if (IsNotToSet != true)
            {
                SetAlphaChangeData((int)my_brightness.Value);
            }
            else if (IsNLY)
            {
                if (my_brightness.Value == 0)
                    my_brightness_level.Text = "5%";

                if (my_brightness.Value == 1)
                    my_brightness_level.Text = "50%";

                if (my_brightness.Value == 2)
                    my_brightness_level.Text = "100%";
            }
            MyDebug.show("--------------- slider1_ValueChanged ---------------");
        }
        /// <summary>
        /// Acts as a one-shot: the first tick logs and stops the timer.
        /// </summary>
        private void timer_slider1_Tick(object sender, EventArgs e)
        {
            MyDebug.show("timer_slider1");
            timer_slider1.Stop();
        }
    }
}
