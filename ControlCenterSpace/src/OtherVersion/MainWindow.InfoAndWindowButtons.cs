/*
 * Drives the main window's runtime behaviour: a timer tick calls refresh_info, which, while the
 * system tab is shown, pulls temperatures and fan speeds through the shared _WMI request buffer
 * and pushes them, with CPU, GPU, memory and disk readings, into gauges and labels, then watches
 * m_plan.MyScheme for outside changes. A window procedure logs power broadcasts and acts on a
 * service message whose wParam selects bring-to-front, close, backlight level, hybrid-mode UI,
 * adapter warning or a performance preset. Mouse handlers map clicks on keyboard and colour-wheel
 * bitmaps to LED zones and colours, and a 300 ms timer batches colour picks into one
 * WMISetLED_palette call. Power mode buttons write the registry, set the scheme and notify
 * m_special_func. Closing hides the window unless tray_exit_flag was set, and a real close
 * releases the sub DLL, the WMI monitor and the power object.
 */
using ControlCenterSpace;
using ControlCenterSpace.API;
using ControlCenterSpace.BIOS;
using ControlCenterSpace.Properties;
using ControlCenterSpace.Keyboard;
using IPF;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace ControlCenterSpace
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Window message hook. It never sets handled and always returns IntPtr.Zero, so no message
        /// is marked as consumed here, even the ones it acts on. Power broadcasts are only logged,
        /// and messages whose id equals m_special_func.SERVICE_CODE carry a command code in wParam.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_POWERBROADCAST: // 0x218
                    // wParam holds the power event type; only a resume from suspend does more than
                    // log.
                    switch ((int)wParam)
                    {
                        case PBT_POWERSETTINGCHANGE: // 0x8013
                            MyDebug.show("PBT_POWERSETTINGCHANGE");
                            break;
                        case PBT_APMPOWERSTATUSCHANGE: // 0xA
                            MyDebug.show("PBT_APMPOWERSTATUSCHANGE");
                            break;
                        case PBT_APMRESUMEAUTOMATIC: // 0x12
                            MyDebug.show("S3 resume automatic");
                            break;
                        case PBT_APMSUSPEND: // 0x4
                            MyDebug.show("S3");
                            break;
                        case PBT_APMRESUMESUSPEND: // 0x7
                            MyDebug.show("S3/S4 resume");
                            // Blocks the UI thread for ScaleToMargin before the message returns,
                            // so nothing else on this window runs during that pause.
                            Thread.Sleep(ScaleToMargin);
                            break;
                        default:
                            MyDebug.show(string.Format("PowerEvent: {0:X8}", (int)wParam));
                            break;
                    }
                    break;
                default:
                    // Any message id other than the power broadcast is compared with SERVICE_CODE;
                    // anything that does not match falls through untouched.
                    if (msg == m_special_func.SERVICE_CODE)
                    {
                        MyDebug.show(string.Format("HWND_BROADCAST2 {0:X4}", m_special_func.SERVICE_CODE));
                        // The command code travels in wParam; it is narrowed to int for the
                        // comparisons and cast to uint where a switch matches it against the uint
                        // command constants.
                        int i32_param = (int)wParam;
                        MyDebug.show(string.Format("My service {0:X4}", i32_param));
                        if (i32_param == m_special_func.FUNC_SET_TOP)
                        {
                            MyDebug.show("FUNC_SET_TOP");
                            // Undoes both a Hide from Window_Closing and a minimise, bringing the
                            // window back in normal state.
                            this.Visibility = Visibility.Visible;
                            this.WindowState = WindowState.Normal;
                        }
                        else if (i32_param == m_special_func.FUNC_CLOSE_WINDOW)
                        {
                            MyDebug.show("FUNC_CLOSE_WINDOW");
                            // The flag must be set before Close so that Window_Closing lets the
                            // close go ahead instead of cancelling it and hiding the window.
                            tray_exit_flag = true;
                            this.Close();
                        }
                        else if (
                        i32_param == m_special_func.FUNC_BACKLIGHT0 ||
                        i32_param == m_special_func.FUNC_BACKLIGHT1 ||
                        i32_param == m_special_func.FUNC_BACKLIGHT2)
                        {
                            switch ((uint)i32_param)
                            {
                                case m_special_func.FUNC_BACKLIGHT0:
                                    MyDebug.show("FUNC_BACKLIGHT0");
                                    // Each backlight command maps to one LCD_BRIGHTNESS_EXT_MODE
                                    // value, which is kept in m_slider1_ready.
                                    m_slider1_ready = LCD_BRIGHTNESS_EXT_MODE.LCD_BRIGHTNESS_NORMAL;
                                    break;
                                case m_special_func.FUNC_BACKLIGHT1:
                                    MyDebug.show("FUNC_BACKLIGHT1");
                                    m_slider1_ready = LCD_BRIGHTNESS_EXT_MODE.LCD_BRIGHTNESS_HD;
                                    break;
                                case m_special_func.FUNC_BACKLIGHT2:
                                    MyDebug.show("FUNC_BACKLIGHT2");
                                    m_slider1_ready = LCD_BRIGHTNESS_EXT_MODE.LCD_BRIGHTNESS_OFF;
                                    break;
                            }
                            // The same enum value becomes the slider position and is then passed
                            // on as an int, so the slider shown and the brightness applied always
                            // match.
                            my_brightness.Value = (double)m_slider1_ready;
                            SetAlphaChangeData( (int)my_brightness.Value );
                            MyDebug.show("slider1 changed. 982");
                        }
                        else if (
                        i32_param == m_special_func.FUNC_HYBRIDMODE_VISIBLE
                        )
                        {
                            SetHybridModeUI();
                        }
                        else if (
                        i32_param == m_special_func.FUNC_AC_VISIBLE
                        )
                        {
                            ShowWarningMessage(MessageType.Adapter_warning);
                        }
                        else if (
                        i32_param == m_special_func.FUNC_HOTKEY_AUDIO_MODE ||
                        i32_param == m_special_func.FUNC_HOTKEY_GAMING_MODE ||
                        i32_param == m_special_func.FUNC_HOTKEY_HIGHPERFORMANCE_MODE
                        ) 
                        {
                            // The matching radio button is checked first and the five Perf weights
                            // are filled before refresh_power_plan, which is called once after the
                            // switch for every preset. A switch picks its case by value, so
                            // placing default first does not change which case runs.
                            switch ((uint)i32_param)
                            {
                                default:
                                    power_other.IsChecked = true;
                                    Perf.R1_NoiseReduction = 50;
                                    Perf.R2_EnegrySaving = 50;
                                    Perf.R3_CPU_Perf = 50;
                                    Perf.R4_GPU_Perf = 50;
                                    Perf.R5_Cooling = 50;
                                    break;
                                case m_special_func.FUNC_HOTKEY_AUDIO_MODE:
                                    MyDebug.show("FUNC_HOTKEY_AUDIO_MODE");
                                    power_audio.IsChecked = true;
                                    Perf.R1_NoiseReduction = 90;
                                    Perf.R2_EnegrySaving = 55;
                                    Perf.R3_CPU_Perf = 50;
                                    Perf.R4_GPU_Perf = 65;
                                    Perf.R5_Cooling = 55;
                                    break;
                                case m_special_func.FUNC_HOTKEY_HIGHPERFORMANCE_MODE:
                                    MyDebug.show("FUNC_HOTKEY_HIGHPERFORMANCE_MODE");
                                    power_high.IsChecked = true;
                                    Perf.R1_NoiseReduction = 50;
                                    Perf.R2_EnegrySaving = 20;
                                    Perf.R3_CPU_Perf = 100;
                                    Perf.R4_GPU_Perf = 100;
                                    Perf.R5_Cooling = 100;
                                    break;
                                case m_special_func.FUNC_HOTKEY_GAMING_MODE:
                                    MyDebug.show("FUNC_HOTKEY_GAMING_MODE");
                                    power_gaming.IsChecked = true;
                                    Perf.R1_NoiseReduction = 70;
                                    Perf.R2_EnegrySaving = 40;
                                    Perf.R3_CPU_Perf = 70;
                                    Perf.R4_GPU_Perf = 85;
                                    Perf.R5_Cooling = 80;
                                    break;
                            }
                            refresh_power_plan();
                            MyDebug.show("slider1 changed. 982");
                        }
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Shows a modal WindowErr owned by this window, with OK and warning captions in the user's
        /// language read from the registry: 1049 gives Russian, 1055 Turkish, 2052 Simplified
        /// Chinese and any other value English.
        /// </summary>
        void MyMessageBox(string message, MessageBoxImage icon_choose = MessageBoxImage.Hand)
        {
            ulong language = GMRegisty.GetRegistry((byte)GMRegisty.REG_MAIN.USER_LANGUAGE);
            WindowErr View1 = new WindowErr(); 


            View1.Owner = this;

            View1.m_icon = icon_choose;
            View1.m_title = "Control Center";
            View1.m_message = message;
            View1.m_OK_str = "OK";
            View1.m_warning_str = "Варинг";

            // 2052 is the Windows locale id for Simplified Chinese; the dialog gets a separate
            // flag for it besides the captions.
            if (language == 2052)
                View1.m_IsSimpleChinese = true;
            else
                View1.m_IsSimpleChinese = false;

            MyDebug.show(message);
            uint lang = GMRegisty.GetRegistry((byte)GMRegisty.REG_MAIN.USER_LANGUAGE);
            switch (lang)
            {
                case 1049:
                    View1.m_warning_str = "Предупреждение";
                    View1.m_OK_str = "ОК";
                    break;
                case 1055:
                    View1.m_warning_str = "Uyarı";
                    View1.m_OK_str = "Tamam";
                    break;
                default:
                    if (lang == 2052)
                    {
                        View1.m_warning_str = "警告";
                        View1.m_OK_str = "确定";
                    }
                    else
                    {
                        View1.m_warning_str = "Warning";
                        View1.m_OK_str = "OK";
                    }
                    break;
            }
            

            // ShowDialog blocks until the dialog closes, so the tab control stays dimmed while it
            // is open and returns to full opacity only after the user dismisses it.
            this.tabControl.Opacity = 0.2;
            View1.ShowDialog();
            this.tabControl.Opacity = 1;
        }

        /// <summary>
        /// Same setup as MyMessageBox, with yes/no captions on a WindowReboot dialog. It returns
        /// the dialog's m_result after ShowDialog has returned, so callers get the user's choice
        /// synchronously.
        /// </summary>
        bool MyMessageBoxReboot(string message, MessageBoxImage icon_choose = MessageBoxImage.Hand)
        {
            ulong language = GMRegisty.GetRegistry((byte)GMRegisty.REG_MAIN.USER_LANGUAGE);
            WindowReboot View1 = new WindowReboot();


            View1.Owner = this;

            View1.m_icon = icon_choose;
            View1.m_title = "Control Center";
            View1.m_message = message;
            View1.m_YES_Reboot_str = "YES";
            View1.m_Cancel_str = "NO";
            View1.m_warning_str = "Варинг";
            if (language == 2052)
                View1.m_IsSimpleChinese = true;
            else
                View1.m_IsSimpleChinese = false;
            // Unlike MyMessageBox, this switch reuses the language value read once at the top.
            switch (language)
            {
                case 1049:
                    View1.m_warning_str = "Предупреждение";
                    View1.m_YES_Reboot_str = "Да";
                    View1.m_Cancel_str = "Нет";
                    break;
                case 1055:
                    View1.m_warning_str = "Uyarı";
                    View1.m_YES_Reboot_str = "Evet";
                    View1.m_Cancel_str = "Hayır";
                    break;
                default:
                if (language == 2052)
                    {
                        View1.m_warning_str = "警告";
                        View1.m_YES_Reboot_str = "确定";
                        View1.m_Cancel_str = "取消";
                    }
                    else
                    {
                        View1.m_warning_str = "Warning";
                        View1.m_YES_Reboot_str = "YES";
                        View1.m_Cancel_str = "NO";
                    }
                    break;
            }


            this.tabControl.Opacity = 0.2;
            View1.ShowDialog();
            this.tabControl.Opacity = 1;
            return View1.m_result;
        }

        /// <summary>
        /// Each tick of timer2 runs one full refresh, so the display updates at timer2's interval.
        /// </summary>
        void timer2_Tick(object sender, EventArgs e)
        {
            refresh_info();
        }

        /// <summary>
        /// Shows values cached in fields. CPUTemperature and CPUFanSpeed are updated only by
        /// GetHardwareInformation, which refresh_info calls just before this.
        /// </summary>
        public void ShowCPUInformation()
        {
            OC.GetCPUInformation();
            my_cpu_usage.Value = OC.CPU_Usage;

            Label_CPU_Frequency.Content = String.Format("{0:0.00} GHz", OC.CPU_Freq);
            // The gauge is capped at 100; for example, a reading of 105 shows as 100 while the
            // field keeps 105.
            my_cpu_temperature.Value = (CPUTemperature > 100 ? 100 : CPUTemperature);
            // On three-fan models the reading goes to the fan3 layout's label, otherwise to the
            // two-fan one.
            if (IsSupport3Fan == false)
                Label_CPU_Fan.Content = String.Format("{0} {1}", CPUFanSpeed, str_RPM);
            else
// hardcore for fan3
                Label_CPU_Fan_fan3.Content = String.Format("{0} {1}", CPUFanSpeed, str_RPM);
        }

        /// <summary>
        /// Reads usage and core clock from NV unless GPU initialisation failed. In that case usage
        /// is 0 and GPUClock keeps whatever it held before.
        /// </summary>
        public void ShowGPUInformation()
        {
            if (this.IsGPUInitFail == true)
            {
                this.Value_GPUUsage = 0;
            }
            else
            {
                this.Value_GPUUsage = this.NV.GetGPUUsage();
                this.GPUClock = this.NV.GetGPUCoreClock();
            }
            Label_GPU_Frequency.Content = String.Format("{0:0.00} GHz", this.GPUClock);
            MyDebug.show(String.Format("this.NV.GetGPUCoreClock() = {0}", this.GPUClock));
            // A zero temperature from the hardware query falls back first to NV and then to the
            // CPU temperature; for example, 0 from both sources with the CPU at 62 shows 62. The
            // fallback runs only while the field is 0, so a nonzero value is shown as it is.
            if (this.GPUTemperature == 0)
            {
                this.GPUTemperature = (byte)this.NV.GetGPUTemperuture();
                if (this.GPUTemperature == 0)
                {
                    this.GPUTemperature = this.CPUTemperature;
                }
            }
            my_gpu_temperature.Value = (this.GPUTemperature > 100 ? 100 : this.GPUTemperature);
            my_gpu_usage.Value = (this.Value_GPUUsage > 100 ? 100 : this.Value_GPUUsage);
            if (IsSupport3Fan == false)
                Label_GPU_Fan.Content = String.Format("{0} {1}", GPUFanSpeed, str_RPM);
            else
// hardcore for fan3
                Label_GPU_Fan_fan3.Content = String.Format("{0} {1}", GPUFanSpeed, str_RPM);
        }

        /// <summary>
        /// Issues the second hardware query itself before showing the system fan speed;
        /// refresh_info calls it only when IsSupport3Fan is true.
        /// </summary>
        public void ShowSysFanInformation()
        {
            GetHardwareInformation2();
// hardcore for fan3
            Label_SYS_Fan_fan3.Content = String.Format("{0} {1}", SysFanSpeed, str_RPM);
        }

        public void ShowMemoryInformation()
        {
            double totalMem = 0;
            double availMem = 0;

            // GetMemoryUsage2 returns the percentage and fills byte counts. Dividing by 1073741824
            // (2^30) gives GB, so 17179869184 bytes shows as 16.0.
            Value_MemoryUsage = this._Mem.GetMemoryUsage2(out totalMem, out availMem);
            my_memory_usage.Value = (Value_MemoryUsage > 100 ? 100 : Value_MemoryUsage);
            Label_MEM_Size.Content = String.Format("{0:0.0}/{1:0.0}GB", totalMem / 1073741824, availMem / 1073741824);
        }

        public void ShowDiskInformation()
        {
            double freespace = 0;
            double totalspace = 0;
            // The label shows free space first and then total space, both in GB.
            Value_DiskUsage = this._Disk.GetTotalFreeSpace2(out freespace, out totalspace);
            my_disk_usage.Value = (Value_DiskUsage > 100 ? 100 : Value_DiskUsage);
            Label_SSD_Size0.Content = String.Format("{0:0.0}/{1:0.0}GB", freespace / 1073741824, totalspace / 1073741824);
        }

        /// <summary>
        /// Polls hardware only while the system page is selected, so other pages cost no hardware
        /// queries; the power-plan check below runs on every tick regardless.
        /// </summary>
        private void refresh_info()
        {
            MyDebug.show("+++ refresh_info +++");
            IsOnLEDControlPage = (this.tabControl.SelectedItem == this.page2_led) ? true : false;
            if (this.tabControl.SelectedItem == this.page1_system)
            {
                // GetHardwareInformation must run before the Show calls, because they display the
                // fields it fills.
                GetHardwareInformation();
                ShowCPUInformation();
                ShowGPUInformation();
                if (IsSupport3Fan)
                    ShowSysFanInformation();                
                ShowMemoryInformation();                
                ShowDiskInformation();
                if (MonitorOCData)
                    ShowOCiInformation();
            }

            // The first tick only records the scheme. Later ticks call power_plan_changed when
            // m_plan.MyScheme differs and then store the new value, so each change is handled
            // once.
            if (last_scheme2 == MyPowerPlan.SCHEME_SELECT.CHOOSE_UNKNOWN)
            {
                last_scheme2 = m_plan.MyScheme;
            }
            else if (last_scheme2 != m_plan.MyScheme)
            {
                power_plan_changed();
                last_scheme2 = m_plan.MyScheme;
            }

            MyDebug.show("--- refresh_info ---");
        }

        /// <summary>
        /// Selects an LED zone from a click on the keyboard picture. The mouse position is scaled
        /// into a mask bitmap whose red channel marks the zone, and the mask and border used depend
        /// on which keyboard page is selected.
        /// </summary>
        void mouse_pick_keyboard()
        {
            System.Windows.Point position;
            Bitmap m_bitmap = null;
            Border m_cs = null;
            if (page_NB_NLZ.IsSelected)
            {
                m_bitmap = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                m_cs = my_keyboard_mask;
            }
            else if (page_NB_NLA.IsSelected)
            {
                m_bitmap = ControlCenterSpace.Properties.Resources.keyboard_mask21_NLA;
                m_cs = my_keyboard_mask_NLA;
            }
            else if (page_NB_NLX.IsSelected)
            {
                m_bitmap = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                m_cs = my_keyboard_mask_NLX;
            }
            else if (page_NB_NLY.IsSelected)
            {
                m_bitmap = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                m_cs = my_keyboard_mask_nly;
            }
            else if (page_NB_NLT.IsSelected)
            {
                m_bitmap = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                m_cs = my_keyboard_mask_nlt;
            }
            else
            {
                // No keyboard page is selected; a message box is shown and nothing is picked.
                System.Windows.MessageBox.Show("bug.2335");
                return;
            }
            position = System.Windows.Input.Mouse.GetPosition(m_cs);

            // Single-zone keyboards always select led1, wherever the click lands.
            if (IsSingleZoneLED)
            {
                led1.IsChecked = true;
                m_bitmap.Dispose();
                return;
            }
            try
            {
                // The scale converts control units to mask pixels. For example, a 600-pixel-wide
                // mask on a 300-wide border gives 2, so a click at X 120 reads pixel 240.
                double scale_x = m_bitmap.Width / m_cs.Width;
                double scale_y = m_bitmap.Height / m_cs.Height;

                int x = (int)(position.X * scale_x);
                int y = (int)(position.Y * scale_y);
                // GetPixel throws for coordinates outside the bitmap, and the catch below turns
                // such a click into no selection.
                System.Drawing.Color rgb = m_bitmap.GetPixel(x, y);
                // Red 255 marks zone 1, 128 marks zone 2 and 0 marks zone 3; any other red value
                // leaves the selection unchanged.
                if (rgb.R == 255)
                {
                    led1.IsChecked = true;
                    return;
                }
                if (rgb.R == 128)
                {
                    led2.IsChecked = true;
                    return;
                }
                else if (rgb.R == 0)
                {
                    led3.IsChecked = true;
                    return;
                }
            }
            catch (Exception)
            {
                MyDebug.show("mouse_pick_keyboard error. (Maybe out of range)");
                return;
            }
            finally
            {
                m_bitmap.Dispose();
            }
            return;
        }

        private void my_keyboard_region_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;
            mouse_pick_keyboard();
        }
        /// <summary>
        /// Picks a colour from the wheel under the mouse and applies it to every checked LED zone,
        /// then restarts a debounce timer that sends the palette.
        /// </summary>
        void mouse_pick_color()
        {
            using Bitmap defaultbitmap = ControlCenterSpace.Properties.Resources.color_wheel_normal21;
            using Bitmap color_picker = ControlCenterSpace.Properties.Resources.color_wheel_normal_mask21;
            try
            {
                System.Windows.Point position = System.Windows.Input.Mouse.GetPosition(my_image_mask);
                // Same control-to-pixel scaling as the keyboard mask; one (x, y) pair is later
                // used in both wheel bitmaps.
                double scale_x = color_picker.Width / my_image_mask.Width;
                double scale_y = color_picker.Height / my_image_mask.Height;
                int x = (int)(position.X * scale_x);
                int y = (int)(position.Y * scale_y);
                // Negative coordinates are dropped early. Coordinates past the right or bottom
                // edge make GetPixel throw and are caught below.
                if ((x < 0) || (y < 0)) return;
                System.Drawing.Color maskColor = color_picker.GetPixel(x, y);
                // Only opaque white mask pixels lie inside the wheel; anywhere else the marker
                // stays where it is and no colour is taken.
                if (maskColor.A == 255 && maskColor.R == 255 && maskColor.G == 255 && maskColor.B == 255)
                {
                    // Moves the marker to the mouse position less 95 on each axis.
                    target_shift.X = position.X - 95;
                    target_shift.Y = position.Y - 95;
                }
                else
                {
                    return;
                }

                // Both bitmaps and both image controls must share a size, because the same (x, y)
                // indexes both bitmaps.
                assert(defaultbitmap.Width == color_picker.Width);
                assert(my_image.Width == my_image_mask.Width);
                assert(defaultbitmap.Height == color_picker.Height);
                assert(my_image.Height == my_image_mask.Height);
                System.Drawing.Color rgb = defaultbitmap.GetPixel(x, y);
                // Rejects transparent pixels and near-black ones. For example, R40 G30 B20 is
                // ignored because every channel is below 50, while R40 G30 B60 is accepted.
                if (rgb.A != 255 || (rgb.R < 50 && rgb.G < 50 && rgb.B < 50))
                {
                    return;
                }
                System.Windows.Media.Brush fontcolor2 = new SolidColorBrush
                {
                    Color = new System.Windows.Media.Color
                    {
                        R = rgb.R,
                        G = rgb.G,
                        B = rgb.B,
                        A = rgb.A
                    }
                };
                MyDebug.show(String.Format("p1: ({0:0},{1:0}) R{2}-G{3}-B{4}", position.X, position.Y, rgb.R, rgb.G, rgb.B));
                //-- push data

                if ((led1.IsChecked == true) || (LED_select_all.IsChecked == true))
                {
                    set_LED(led1, fontcolor2);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED1;
                    m_pick_pixel_all.LED_cur.color = rgb;
                }
                if ((led2.IsChecked == true) || (LED_select_all.IsChecked == true))
                {
                    set_LED(led2, fontcolor2);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED2;
                    m_pick_pixel_all.LED_cur.color = rgb;
                }
                if ((led3.IsChecked == true) || (LED_select_all.IsChecked == true))
                {
                    set_LED(led3, fontcolor2);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED3;
                    m_pick_pixel_all.LED_cur.color = rgb;
                }
                if ((led_logo.IsChecked == true) || (LED_select_all.IsChecked == true))
                {
                    set_LED(led_logo, fontcolor2);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LOGO;
                    m_pick_pixel_all.LED_cur.color = rgb;
                }
                if ((led_trunk.IsChecked == true) || (LED_select_all.IsChecked == true))
                {
                    set_LED(led_trunk, fontcolor2);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.TRUNK;
                    m_pick_pixel_all.LED_cur.color = rgb;
                }
                //-- push data done

                if (timer_pick == null)
                {
                    timer_pick = new DispatcherTimer();
                    timer_pick.Tick += new EventHandler(timer_pick_Tick);
                    timer_pick.Interval = new TimeSpan(0, 0, 0, 0, 300);
                }
                timer_pick.Stop();
                timer_pick.Start();
            }
            catch (Exception ex2)
            {
                MyDebug.show("Exception: " + ex2.Message + ". 2217");
            }
        }

        /// <summary>
        /// Sends the picked palette for the current mode and zone selection in one call, then
        /// stops, so the timer fires once per burst of picks.
        /// </summary>
        void timer_pick_Tick(object sender, EventArgs e)
        {
            MyDebug.show("timer_pick_Tick++");
            MyDebug.show("m_pallete_changed.");

            WMISetLED_palette(LEDModeSelect(), LEDZoneSelect(), m_pick_pixel_all);


            timer_pick.Stop();
            MyDebug.show("timer_pick_Tick--");
        }

        /// <summary>
        /// Dragging with the left button held picks colours continuously; moves without the button
        /// are ignored.
        /// </summary>
        private void my_arrow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;
            mouse_pick_color();
        }

        /// <summary>
        /// Maps the checked LED module radio to its registry value, testing Gaming, Performance,
        /// Audio and Custom in that order. If none is checked, it logs and returns CUSTOM.
        /// </summary>
        int get_led_policy()
        {
            if (LEDModule_Gaming.IsChecked == true)
            {
                return (int)GMRegisty.REG_LED_MODULE.GAME;
            }
            else if (LEDModule_Performance.IsChecked == true)
            {
                return (int)GMRegisty.REG_LED_MODULE.PERF;
            }
            else if (LEDModule_Audio.IsChecked == true)
            {
                return (int)GMRegisty.REG_LED_MODULE.AUDIO;
            }
            else if (LEDModule_Custom.IsChecked == true)
            {
                return (int)GMRegisty.REG_LED_MODULE.CUSTOM;
            }
            else
            {
                MyDebug.show("Error value.2406");
            }
            return (int)GMRegisty.REG_LED_MODULE.CUSTOM;
        }

        /// <summary>
        /// The inverse of get_led_policy; an unknown value leaves the radios as they are.
        /// </summary>
        void set_led_policy(int select)
        {
            switch (select)
            {
                case (int)GMRegisty.REG_LED_MODULE.GAME:
                    LEDModule_Gaming.IsChecked = true;
                    break;
                case (int)GMRegisty.REG_LED_MODULE.PERF:
                    LEDModule_Performance.IsChecked = true;
                    break;
                case (int)GMRegisty.REG_LED_MODULE.AUDIO:
                    LEDModule_Audio.IsChecked = true;
                    break;
                case (int)GMRegisty.REG_LED_MODULE.CUSTOM:
                    LEDModule_Custom.IsChecked = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shows the marker before the first pick so it is visible from the first click.
        /// </summary>
        private void image_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                return;
            my_arrow.Visibility = Visibility.Visible;
            mouse_pick_color();
        }

        /// <summary>
        /// Runs one last pick when the button is released, so the colour at the release point is
        /// applied even without a final move.
        /// </summary>
        private void image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                return;
            mouse_pick_color();
        }

        void update_power_setting_del()
        {
        }
        /// <summary>
        /// The registry POWERPLAN value is written only when IsOnDCMode and IsTypeCAdapterIn are
        /// both false, but the scheme is applied in every case.
        /// </summary>
        void power_audio_click_func()
        {
            MyDebug.show("++++++ power_audio_click_func ++++++");
            if (IsOnDCMode == false)
                if (IsTypeCAdapterIn == false)
                    GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)GMRegisty.REG_POWERPLAN_MODE.AUDIO);
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO;

            Set_power_plan_immediately();
            MyDebug.show("----- power_audio_click_func -----");
        }

        /// <summary>
        /// Unlike the audio path, the gaming path writes the registry unconditionally before
        /// applying the scheme.
        /// </summary>
        void power_gaming_click_func()
        {
            MyDebug.show("++++++ power_gaming_click_func ++++++");
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)GMRegisty.REG_POWERPLAN_MODE.GAME);
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;
            Set_power_plan_immediately();
            MyDebug.show("----- power_gaming_click_func -----");
        }

        void power_high_click_func()
        {
            MyDebug.show("++++++ power_high_click_func ++++++");
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)GMRegisty.REG_POWERPLAN_MODE.HIGH_PERFORMANCE);
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H;
            Set_power_plan_immediately();
            MyDebug.show("----- power_high_click_func -----");
        }

        /// <summary>
        /// Applies the audio scheme without touching the registry; the *_evnet_used methods differ
        /// from the *_click_func ones only in that.
        /// </summary>
        void power_audio_evnet_used()
        {
            MyDebug.show("++++++ power_audio_evnet_used ++++++");
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO;
            Set_power_plan_immediately();
            MyDebug.show("----- power_audio_evnet_used -----");
        }

        void power_gaming_evnet_used()
        {
            MyDebug.show("++++++ power_gaming_evnet_used ++++++");
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;
            Set_power_plan_immediately();
            MyDebug.show("----- power_gaming_evnet_used -----");
        }

        void power_high_evnet_used()
        {
            MyDebug.show("++++++ power_high_evnet_used ++++++");
            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H;
            Set_power_plan_immediately();
            MyDebug.show("----- power_high_evnet_used -----");
        }

        /// <summary>
        /// The button handlers apply the mode locally first and then report it through
        /// func_performance_mode_event with the matching mode value.
        /// </summary>
        private void power_audio_Click(object sender, RoutedEventArgs e)
        {
            power_audio_click_func();
            m_special_func.func_performance_mode_event((uint)GMRegisty.REG_POWERPLAN_MODE.AUDIO);
        }

        private void power_gaming_Click(object sender, RoutedEventArgs e)
        {
            power_gaming_click_func();
            m_special_func.func_performance_mode_event((uint)GMRegisty.REG_POWERPLAN_MODE.GAME);
        }

        private void power_high_Click(object sender, RoutedEventArgs e)
        {
            power_high_click_func();
            m_special_func.func_performance_mode_event((uint)GMRegisty.REG_POWERPLAN_MODE.HIGH_PERFORMANCE);
        }


        private void active_scheme_button_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Creates the three custom power schemes from the PS_CUSTOME scheme, with fixed GUIDs and
        /// names taken from the window's resources. Nothing is created if that base GUID is still
        /// empty after init_scheme_guid, and FindResource throws if a resource key is missing.
        /// </summary>
        void install_power_plan()
        {
            ControlCenterSpace.BIOS.MyPowerPlanCreate _PI = new ControlCenterSpace.BIOS.MyPowerPlanCreate();
            String AudioPower_Name = (String)this.FindResource("Audio_Office1");
            String GamePower_Name = (String)this.FindResource("Gaming");
            String HighPower_Name = (String)this.FindResource("High_performance");
            m_plan.init_scheme_guid();
            if (m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_CUSTOME] == Guid.Empty)
            {
                MyDebug.show("Install fail. 2940");
                return;
            }
            _PI.AddNewPowerScheme(m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_CUSTOME],
                ControlCenterSpace.BIOS.MyPowerPlanBase.POWER_AUDIO_GUID,
                AudioPower_Name,
                "Control Center Audio Mode");
            _PI.AddNewPowerScheme(m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_CUSTOME],
                ControlCenterSpace.BIOS.MyPowerPlanBase.POWER_GAME_GUID,
                GamePower_Name,
                "Control Center Game Mode");
            _PI.AddNewPowerScheme(m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_CUSTOME],
                ControlCenterSpace.BIOS.MyPowerPlanBase.POWER_NEW_HIGH_GUID,
                HighPower_Name,
                "Control Center High Performance Mode");
        }

        /// <summary>
        /// Refreshes the GUID table first, then deletes each fan scheme whose GUID is not empty, so
        /// a scheme that is not present is skipped.
        /// </summary>
        void uninstall_power_plan()
        {
            ControlCenterSpace.BIOS.MyPowerPlanCreate _PI=new ControlCenterSpace.BIOS.MyPowerPlanCreate();
            m_plan.init_scheme_guid();

            if (m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_FAN_AUDIO] != Guid.Empty)
                _PI.DeletePowerScheme(m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_FAN_AUDIO]);
            if (m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_FAN_GAME] != Guid.Empty)
                _PI.DeletePowerScheme(m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_FAN_GAME]);
            if (m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_FAN_HIGHPERF] != Guid.Empty)
                _PI.DeletePowerScheme(m_plan.m_choose_guid[(int)MyPowerPlan.POWER_PLAN_INDEX.PS_FAN_HIGHPERF]);
        }

        /// <summary>
        /// Only presses within the top 50 units of main_board2 start a drag. Releasing mouse
        /// capture and sending WM_NCLBUTTONDOWN with HT_CAPTION makes Windows move the window as if
        /// its title bar were dragged.
        /// </summary>
        public void move_window(object sender, MouseButtonEventArgs e)
        {
            MyDebug.show("move_window++");
            if (Mouse.GetPosition(main_board2).Y > 50)
                return;

            ReleaseCapture();
            SendMessage(new WindowInteropHelper(this).Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            MyDebug.show("move_window--");
        }

        /// <summary>
        /// Ignored until m_init_okay is set.
        /// </summary>
        private void header2_Click(object sender, RoutedEventArgs e)
        {
            if (m_init_okay == false)
                return;
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Sets tray_exit_flag as the tray's exit does, so Window_Closing lets the close go through
        /// Window_Closed before Environment.Exit ends the process.
        /// </summary>
        private void header3_Click(object sender, RoutedEventArgs e)
        {
            if (m_init_okay == false)
                return;
            tray_exit_flag = true;
            this.Close();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Before initialisation completes, the close proceeds untouched. After that, without
        /// tray_exit_flag the close is cancelled and the window hidden, yet the remaining steps
        /// still run: timer2 stops when the user fan is enabled, FAN_TYPE is set to OFF and macro
        /// hotkeys are unregistered.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MyDebug.show("Window_Closing++");
            if (m_init_okay == false)
                return;
            if (tray_exit_flag == false)
            {
                MyDebug.show("Not allow close by alt+F4");
                e.Cancel = true;
                this.Hide();
            }

            if (IsUserFanEnabled)
            {
                MyDebug.show("Close window and stop the timer");
                timer2.Stop();
            }
            GMRegisty.SetRegistry((byte)GMRegisty.REG_SYSTYPE.FAN_TYPE, (uint)GMRegisty.ST_FAN_TYPE.OFF);

            if (IsMarcoKeyEnabled)
            {
                // The module to unregister is read back from the registry, so the registry must
                // still hold the value used at registration; Window_Closed resets it to 0
                // afterwards.
                keyboardHook.OnUnregisterHotkey((int)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE));
            }
            MyDebug.show("Window_Closing--");
        }

        /// <summary>
        /// Runs only when the close was not cancelled. It releases the sub DLL, the WMI ACPI event
        /// monitor and the power object, and clears MARCO_KEY_MODULE.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            MyDebug.show("Window_Closed++");
            ControlCenterSpace.BIOS.MyCommon.m_sub_dll.close0();
            CloseMonitorWMIACPIEvent();
            m_power.close();
            if (this.IsGPUInitFail == false)
                NV.ReleaseDLL();
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0u);

            MyDebug.show("Window_Closed--");
        }

        private void TabItem_LayoutUpdated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Queries temperatures and fan speeds through the gaming WMI interface. The shared
        /// _WMI.data buffer is cleared, a0 and a1 select the request, and on success a2 to a5 hold
        /// CPU temperature, GPU temperature, CPU fan and GPU fan speed. The casts keep only the low
        /// byte or the low 16 bits, and a failed or unavailable call leaves the previous values.
        /// </summary>
        public void GetHardwareInformation()
        {
            if (MyWmiBase.m_GamingWmi == false) return;
            _WMI.data.clear();
            _WMI.data.a0 = GM_EXE_OFFSET.GET_HW_INFO;
            _WMI.data.a1 = GM_EXE_CMD_CODE.GET_HWINFO;
            if(_WMI.ACPIPerformSMI()==false) return;
            CPUTemperature = (byte)this._WMI.data.a2;
            GPUTemperature = (byte)this._WMI.data.a3;
            CPUFanSpeed = (ushort)this._WMI.data.a4;
            GPUFanSpeed = (ushort)this._WMI.data.a5;
            // Fan control runs once per successful query, so it follows the refresh cadence.
            if (IsUserFanEnabled)
            {
                MonitorAndControlFan();
            }
        }

        /// <summary>
        /// Uses the same buffer protocol with the GET_HWINFO2 request; a2 holds the system
        /// temperature and a3 the system fan speed.
        /// </summary>
        public void GetHardwareInformation2()
        {
            if (MyWmiBase.m_GamingWmi == false) return;


            _WMI.data.clear();
            _WMI.data.a0 = GM_EXE_OFFSET.GET_HW_INFO;
            _WMI.data.a1 = GM_EXE_CMD_CODE.GET_HWINFO2;
            if (_WMI.ACPIPerformSMI() == false) return;

            SysTemperature = (byte)this._WMI.data.a2;
            SysFanSpeed = (ushort)this._WMI.data.a3;
        }

        /// <summary>
        /// While IsFirstSystemModePage is true, checking either radio changes only the UI and sends
        /// nothing to the hardware.
        /// </summary>
        private void winkey_enable_Checked(object sender, RoutedEventArgs e)
        {
            if (IsFirstSystemModePage == false)
            {
                SetWinKey(true);
            }
        }

        private void winkey_disable_Checked(object sender, RoutedEventArgs e)
        {
            if (IsFirstSystemModePage == false)
            {
                SetWinKey(false);
            }
        }

        /// <summary>
        /// Sends the mode in a2 under request header 0xFB00, the same header SetWinKey uses; a
        /// failed call returns without logging the closing line.
        /// </summary>
        public void SetPowerMode(uint u32Mode)
        {
            MyDebug.show("++++++++ SetPowerMode ++++++++");
            if (MyWmiBase.m_GamingWmi == false) return;


            _WMI.data.clear();
            _WMI.data.a0 = 0xFB00;
            _WMI.data.a1 = (uint)GM_EXE_CMD_CODE.SET_POWER_MODE;
            _WMI.data.a2 = u32Mode;
            MyDebug.show(String.Format("=================== u32Mode = {0} ===================", u32Mode));
            if (_WMI.ACPIPerformSMI() == false) return;

            MyDebug.show("-------- SetPowerMode --------");
        }

        /// <summary>
        /// The switch state goes in a6. The registry MARCO_KEY_STATUS is written only after the
        /// call succeeds, so it mirrors the last state the hardware accepted.
        /// </summary>
        public void SetWinKey(bool IsEnabled)
        {
            if (MyWmiBase.m_GamingWmi == false) return;


            _WMI.data.clear();
            _WMI.data.a0 = 0xFB00;
            _WMI.data.a1 = (uint)GM_EXE_CMD_CODE.SET_WINKEY;
            if (IsEnabled)
            {
                _WMI.data.a6 = (uint)GM_EXE_STATUS.SWITCH_ON;
            }
            else
            {
                _WMI.data.a6 = (uint)GM_EXE_STATUS.SWITCH_OFF;
            }
            if (_WMI.ACPIPerformSMI() == false) return;

            if (IsEnabled)
            {
                GMRegisty.SetRegistry((byte)GMRegisty.REG_MAIN.MARCO_KEY_STATUS, (uint)GMRegisty.ST_SET_WIN_KEY.WIN_KEY_ENABLE);
            }
            else
            {
                GMRegisty.SetRegistry((byte)GMRegisty.REG_MAIN.MARCO_KEY_STATUS, (uint)GMRegisty.ST_SET_WIN_KEY.WIN_KEY_DISABLE);
            }
        }

        /// <summary>
        /// Returns the LED module value from the checked radios, narrowed to a byte.
        /// </summary>
        public byte GetLEDModule()
        {
            byte m = (byte)(get_led_policy());
            return m;
        }

    }
}
