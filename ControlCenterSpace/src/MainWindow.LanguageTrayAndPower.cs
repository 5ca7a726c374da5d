/*
 * Loads the UI language and fonts, and keeps the app to a single instance. It also runs the tray
 * icon, follows AC/battery and adapter changes, feeds the system-tab gauges and maps clicks on the
 * keyboard picture to LED zones. LoadLanguage merges the language ResourceDictionary into
 * Resources, and LoadLanguageSub then copies strings from it into controls by key.
 * PowerLineStatusCheck, refresh_power_plan and the hotkey branch of WndProc share one mapping:
 * audio/office is power mode 2, gaming is 1 and high performance is 0. Each scheme also gets a
 * fixed set of five Perf gauge values. A timer calls refresh_info, which reads hardware only while
 * the system tab is selected and watches m_plan.MyScheme for changes.
 */
#pragma warning disable CS1591

namespace ControlCenterSpace {
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window {

        #region Language

        /// <summary>
        /// Copies localized text into every labelled control, then switches fonts to the bundled
        /// ones. FindResource throws when a key is missing, and the string cast throws when the
        /// resource is not a string. The text assignments sit outside the try, so one bad key stops
        /// the method before the font section. Only the font section is guarded.
        /// </summary>
        private void LoadLanguageSub() {
            //2. Tab title
            System_mode.Header = (string)FindResource("System_mode");
            Display_mode.Header = (string)FindResource("Display_mode");
            LED_Control.Header = (string)FindResource("LED_Control");

            //4. Tab power
            power_audio.Content = (string)FindResource("Audio_Office1");
            power_gaming.Content = (string)FindResource("Gaming");
            power_high.Content = (string)FindResource("High_performance");
            label_perf_cpu.Text = (string)FindResource("CPU_Performance");
            label_perf_gpu.Text = (string)FindResource("GPU_Performance");
            label_energy_saving.Text = (string)FindResource("Energy_Saving");
            label_cooling.Text = (string)FindResource("Cooling");
            label_noise.Text = (string)FindResource("Noise_Reduction");

            //5. Tab HW Info
            label_CPU_GPU.Text = (string)FindResource("CPU_GPU");
            label1_cpu.Text = (string)FindResource("CPU");
            label1_gpu.Text = (string)FindResource("GPU");
            label_mem_disk.Text = (string)FindResource("mem_disk");
            label_memory.Text = (string)FindResource("RAM");
            label_ssd.Text = (string)FindResource("SSD");
            label_fan_speed.Text = (string)FindResource("FAN_Speed");
            label2_cpu.Text = (string)FindResource("CPU_FAN");
            label2_gpu.Text = (string)FindResource("GPU_FAN");
            str_RPM = (string)FindResource("RPM");

            //5. Tab 
            discrete_mode_name.Text = (string)FindResource("Discrete_name");
            hybrid_mode_name.Text = (string)FindResource("Hybrid_name");
            uma_mode_name.Text = (string)FindResource("UMA_name");

            discrete_mode_name1.Text = (string)FindResource("Discrete_name");
            hybrid_mode_name1.Text = (string)FindResource("Hybrid_name");
            uma_mode_name1.Text = (string)FindResource("UMA_name");

            HSR_240_mode_name.Text = (string)FindResource("HSR_ON");
            HSR_120_mode_name.Text = (string)FindResource("HSR_OFF");

            //User define fan
            User_Define_Fan.Header = (string)FindResource("User_Define_Fan_Name");

            Tbx_fan_control_default.Text = (string)FindResource("fan_control_default_Name");
            fan_control_save.Content = (string)FindResource("fan_control_save_Name");

            fan_control_back.Content = (string)FindResource("fan_control_back_Name");
            fan_control_enabled.Text = (string)FindResource("fan_control_enabled_Name");
            Lable_Fan_Name.Text = (string)FindResource("Lable_Fan_Name");
            Label_CPU_Temp.Text = (string)FindResource("Label_CPU_Temp");
            Cbx_User_define_fan_1.Content = (string)FindResource("Cbx_User_define_fan_1");
            Cbx_User_define_fan_2.Content = (string)FindResource("Cbx_User_define_fan_2");
            Cbx_User_define_fan_3.Content = (string)FindResource("Cbx_User_define_fan_3");

            Cbx_User_define_fan_CPU.Content = (string)FindResource("Cbx_User_define_fan_CPU_Name");
            Cbx_User_define_fan_GPU.Content = (string)FindResource("Cbx_User_define_fan_GPU_Name");
            Cbx_User_define_fan_SYS.Content = (string)FindResource("Cbx_User_define_fan_SYS_Name");

            //6. Tab LED
            led1.Content = (string)FindResource("Zone_A");
            led2.Content = (string)FindResource("Zone_B");
            led3.Content = (string)FindResource("Zone_C");
            led_logo.Content = (string)FindResource("Logo");
            // The button's current Content is itself used as the resource key. The lookup
            // therefore depends on what Content holds when this runs, such as the value set in
            // markup.
            led_trunk.Content = (string)FindResource(led_trunk.Content);
            LED_on_off.Content = (string)FindResource("LED_on_off");
            LED_select_all.Content = (string)FindResource("Select_all");
            LED_default_reload.Content = (string)FindResource("Reload");
            LEDMode_1.Content = (string)FindResource("Static");
            LEDMode_2.Content = (string)FindResource("Breathing");
            LEDMode_3.Content = (string)FindResource("Colorful_cycle");
            LEDMode_4.Content = (string)FindResource("Ambilight");
            label_brightness.Content = (string)FindResource("Brightness");
            LEDModule_Audio.Content = (string)FindResource("Audio_Office2");
            LEDModule_Gaming.Content = (string)FindResource("Gaming");
            LEDModule_Performance.Content = (string)FindResource("Performance");
            LEDModule_Custom.Content = (string)FindResource("User_Define");

            //8. Below icon
            try {
                System.Windows.Media.FontFamily _Fonts = null;
                System.Windows.Media.FontFamily _Fonts3 = null;

                // The font folder is found by plain concatenation, so it is only right when the
                // install location ends in a backslash.
                string installFolder = GMRegisty.GetInstallLocation();
                string folderPath = installFolder + @"font\";
                // If the install location is empty or either folder is missing, no control's font
                // is changed and the markup fonts stay.
                if ((installFolder != "") && System.IO.Directory.Exists(installFolder) && System.IO.Directory.Exists(folderPath)) {
                    string fontFolderUri = "file:///" + folderPath.Replace(@"\", @"/");
                    // The part after # names the font family to pick from the fonts in that
                    // folder.
                    _Fonts3 = new System.Windows.Media.FontFamily(fontFolderUri + "#Jura");
                    _Fonts = _Fonts3;
                    if (BIOS.MyMultiLanguage.m_Lang2 == BIOS.MyMultiLanguage.MyCountry.C_CHINESE_PRC) {
                        // For Simplified Chinese, a comma fallback list is used, so characters
                        // that Jura lacks are drawn with Microsoft YaHei UI.
                        _Fonts = new System.Windows.Media.FontFamily(fontFolderUri + "#Jura,Microsoft YaHei UI");
                    }

                    // azonix_track gets its own Azonix family. Label_CPU_Frequency always gets
                    // plain Jura, even for Chinese, because it only shows numbers and "GHz".
                    azonix_track.FontFamily = new System.Windows.Media.FontFamily(fontFolderUri + "#Azonix");
                    Label_CPU_Frequency.FontFamily = _Fonts3;

                    // FontFamily is an inherited property, so setting it on the two pages reaches
                    // child elements that do not set their own font. The explicit assignments
                    // below cover controls that do.
                    page1_system.FontFamily = _Fonts;

                    page2_led.FontFamily = _Fonts;


                    System_mode.FontFamily = _Fonts;
                    Display_mode.FontFamily = _Fonts;
                    LED_Control.FontFamily = _Fonts;

                    //font3
                    power_audio.FontFamily = _Fonts;
                    power_gaming.FontFamily = _Fonts;
                    power_high.FontFamily = _Fonts;
                    label_perf_cpu.FontFamily = _Fonts;
                    label_perf_gpu.FontFamily = _Fonts;
                    label_energy_saving.FontFamily = _Fonts;
                    label_cooling.FontFamily = _Fonts;
                    label_noise.FontFamily = _Fonts;

                    //font5
                    label_CPU_GPU.FontFamily = _Fonts;
                    label1_cpu.FontFamily = _Fonts;
                    label1_gpu.FontFamily = _Fonts;
                    label_mem_disk.FontFamily = _Fonts;
                    label_memory.FontFamily = _Fonts;
                    label_ssd.FontFamily = _Fonts;
                    label_fan_speed.FontFamily = _Fonts;
                    label2_cpu.FontFamily = _Fonts;
                    label2_gpu.FontFamily = _Fonts;
                    discrete_mode_name.FontFamily = _Fonts;
                    hybrid_mode_name.FontFamily = _Fonts;
                    uma_mode_name.FontFamily = _Fonts;

                    //font6
                    led1.FontFamily = _Fonts;
                    led2.FontFamily = _Fonts;
                    led3.FontFamily = _Fonts;
                    led_logo.FontFamily = _Fonts;
                    led_trunk.FontFamily = _Fonts;
                    LED_on_off.FontFamily = _Fonts;
                    LED_select_all.FontFamily = _Fonts;
                    LED_default_reload.FontFamily = _Fonts;
                    LEDMode_1.FontFamily = _Fonts;
                    LEDMode_2.FontFamily = _Fonts;
                    LEDMode_3.FontFamily = _Fonts;
                    LEDMode_4.FontFamily = _Fonts;
                    label_brightness.FontFamily = _Fonts;
                    LEDModule_Audio.FontFamily = _Fonts;
                    LEDModule_Gaming.FontFamily = _Fonts;
                    LEDModule_Performance.FontFamily = _Fonts;
                    LEDModule_Custom.FontFamily = _Fonts;
                }
            } catch (System.Exception) {
                // A failure partway leaves the controls assigned so far with the new font and the
                // rest with the old one.
                MyDebug.show("Font error.733");
            }
        }

        /// <summary>
        /// Loads the XAML ResourceDictionary for the current language and makes it the window's
        /// only merged dictionary. BIOS.MyMultiLanguage.Init must run first because it sets
        /// m_LangPath, the relative URI loaded here. If loading fails, the exception is only logged
        /// and the old merged dictionaries stay in place.
        /// </summary>
        private void LoadLanguage() {

            MyDebug.show("LoadLanguage++");
            BIOS.MyMultiLanguage.Init();
            try {
                System.Windows.ResourceDictionary dict = System.Windows.Application.LoadComponent(new System.Uri(BIOS.MyMultiLanguage.m_LangPath, System.UriKind.Relative)) as System.Windows.ResourceDictionary;
                if (dict != null) {
                    // Clearing first means a language switch replaces the old strings instead of
                    // stacking dictionaries. With several merged dictionaries, the last one added
                    // would win each lookup.
                    if (Resources.MergedDictionaries.Count > 0) {
                        Resources.MergedDictionaries.Clear();
                    }
                    Resources.MergedDictionaries.Add(dict);
                }
            } catch (System.Exception ex) {
                MyDebug.show(string.Format("LoadLanguage error: {0}", ex));
            }
            MyDebug.show("LoadLanguage--");
        }
        #endregion


        #region Common
        /// <summary>
        /// 取得執行檔名稱
        /// </summary>
        /// <returns>執行檔名稱</returns>
        private string get_exe_name() {
            // Reduces the assembly's full path to its bare name. The part after the last backslash
            // is kept, then everything from the last ".exe" on is cut. For example,
            // C:\Tools\CC.exe gives CC. The ".exe" match is case-sensitive, so a name ending in
            // ".EXE" keeps its extension.
            string ss = System.Windows.Application.ResourceAssembly.Location;
            int pos1;

            pos1 = ss.LastIndexOf('\\');
            if (pos1 >= 0) {
                ss = ss.Substring(pos1 + 1);
            }

            pos1 = ss.LastIndexOf(".exe");
            if (pos1 >= 0) {
                ss = ss.Substring(0, pos1);
            }
            return ss;
        }

        /// <summary>
        /// Hands the bring-to-front request to m_special_func.func_set_top, with entry and exit
        /// logging.
        /// </summary>
        private void set_top() {
            MyDebug.show("set_top++");
            m_special_func.func_set_top();
            MyDebug.show("set_top--");
        }

        /// <summary>
        /// Enforces one running instance through the named mutex "NL5_tool". The first instance
        /// creates it and keeps the handle in appMutex, which holds the name for as long as the
        /// handle stays open. A later instance finds createNew false: it asks the running one to
        /// come forward, drops its own handle, closes this window and returns false. An exception
        /// also returns false, but without closing the window.
        /// </summary>
        private bool check_reload() {
            MyDebug.show("check_reload++");
            try {
                appMutex = new System.Threading.Mutex(true, "NL5_tool", out bool createNew);
                if (!createNew) {
                    set_top();
                    appMutex.Close();
                    appMutex = null;
                    Close();
                    return false;
                }
            } catch (System.Exception ex) {
                MyDebug.show(string.Format("Catch: {0}", ex));
                return false;
            }
            MyDebug.show("check_reload--");
            return true;
        }
        #endregion
        #region LED

        /// <summary>
        /// The parameter led1 hides the led1 field inside this method, so only the button passed in
        /// gets the new background.
        /// </summary>
        private void set_LED(System.Windows.Controls.RadioButton led1, System.Windows.Media.Brush b) {
            led1.Background = b;
        }
        #endregion
        #region Tray


        /// <summary>
        /// Builds the WinForms NotifyIcon that lets the app live in the tray. The icon comes from
        /// the MainTray resource at the system's small-icon size, and a double-click shows the
        /// window. The two menu labels are picked from the SYSTEM_LANGUAGE registry value, and any
        /// language not listed falls back to English.
        /// </summary>
        private void init_tray() {
            MyDebug.show("+++++++++++++++++++++ init_tray +++++++++++++++++++++");
            m_tray = new System.Windows.Forms.NotifyIcon() {
                Icon = new System.Drawing.Icon(ControlCenterSpace.Properties.Resources.MainTray, System.Windows.Forms.SystemInformation.SmallIconSize),
                Text = "Control Center"
            };
            m_tray.DoubleClick += tray_double;
            m_menu = new System.Windows.Forms.ContextMenu();

            string str_exit = string.Empty;
            string str_show = string.Empty;

            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE)) {
                //CN
                case GMCONST.ZH_CN:
                    str_exit = "离开";
                    str_show = "显示";
                    break;
                //TW/HK
                case GMCONST.ZH_TW:
                    str_exit = "離開";
                    str_show = "顯示";
                    break;
                //KR
                case GMCONST.KO_KR:
                    str_exit = "출구";
                    str_show = "보여 주다";
                    break;
                case GMCONST.RU_RU:
                    str_exit = "Выход";
                    str_show = "Показать";
                    break;
                case GMCONST.TR_TU:
                    str_exit = "Çıkış";
                    str_show = "Göster";
                    break;
                //EN
                default:
                    str_exit = "Exit";
                    str_show = "Show";
                    break;
            }
            // Each Add uses index 0, which puts the item at the top. Added in the order Exit,
            // separator, Show, the menu ends up reading Show, separator, Exit.
            m_menu.MenuItems.Add(0, new System.Windows.Forms.MenuItem(str_exit, tray_exit));
            m_menu.MenuItems.Add(0, new System.Windows.Forms.MenuItem("-"));
            m_menu.MenuItems.Add(0, new System.Windows.Forms.MenuItem(str_show, tray_show));
            m_tray.ContextMenu = m_menu;
            // The icon only appears in the tray once Visible is set, after the menu is attached.
            m_tray.Visible = true;
            MyDebug.show("--------------------- init_tray ---------------------");
        }

        /// <summary>
        /// A double-click on the tray icon does the same as the Show menu item.
        /// </summary>
        private void tray_double(object sender, System.EventArgs e) {
            tray_show(sender, e);
        }

        private void tray_show(object sender, System.EventArgs e) {
            show_main_page();
        }

        /// <summary>
        /// Gets the window size for the current screen scale from
        /// m_screen_scale.resolution_changed, which fills both values by ref. The size is applied
        /// before Show so the window appears at that size.
        /// </summary>
        private void show_main_page() {
            double width = 0, height = 0;
            m_screen_scale.resolution_changed(ref width, ref height);

            Width = width;
            Height = height;

            Show();
        }

        /// <summary>
        /// Closes the window through a WM_CLOSE message to its own handle. tray_exit_flag is set
        /// before SendMessage, which runs synchronously, so any close handling that runs meanwhile
        /// already sees the flag as true.
        /// </summary>
        private void tray_exit(object sender, System.EventArgs e) {
            tray_exit_flag = true;
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(this);
            SendMessage(wih.Handle, WM_CLOSE, System.IntPtr.Zero, System.IntPtr.Zero);
        }

        #endregion
        #region function
        /// <summary>
        /// Called by refresh_info when it sees m_plan.MyScheme change. The body only logs.
        /// </summary>
        private void power_plan_changed() {
            MyDebug.show("power_plan_changed++");
            MyDebug.show("power_plan_changed--");
        }

        /// <summary>
        /// Chooses the power scheme and which scheme buttons are enabled, based on the power
        /// source. On battery, gaming and high performance are disabled and audio mode (2) is
        /// forced. On AC, a Type-C adapter also locks the machine to audio mode. Otherwise the
        /// saved POWERPLAN registry value is restored.
        /// </summary>
        private void PowerLineStatusCheck() {
            if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Offline) {
                MyDebug.show("System.Windows.Forms.PowerLineStatus.Offline");
                IsOnDCMode = true;
                power_gaming.IsEnabled = false;
                power_high.IsEnabled = false;
                power_audio_click_func();
                //audio mode
                m_special_func.func_performance_mode_event(2);
            } else {
                MyDebug.show("System.Windows.Forms.PowerLineStatus.online");
                IsOnDCMode = false;
                // Detection is tried up to five times and stops at the first positive result. If
                // all five fail, the adapter is taken as absent.
                for (int i = 0; i < 5; i++) {
                    IsTypeCAdapterIn = DetectAdapterStatus();
                    if (IsTypeCAdapterIn) {
                        break;
                    }
                }
                if (IsTypeCAdapterIn) {
                    // Audio mode is only re-applied when it is not already the scheme. The buttons
                    // are disabled either way.
                    if (m_plan.MyScheme != BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO) {
                        power_audio_click_func();
                        //audio mode
                        m_special_func.func_performance_mode_event(2);
                    }
                    power_gaming.IsEnabled = false;
                    power_high.IsEnabled = false;
                } else {
                    // A scheme without a GUID stays disabled.
                    power_gaming.IsEnabled = m_plan.m_choose_guid[1] != System.Guid.Empty;
                    power_high.IsEnabled = m_plan.m_choose_guid[0] != System.Guid.Empty;

                    // The saved index picks the scheme and its mode number: AUDIO is 2, GAMING is
                    // 1 and H is 0. Any other stored value falls back to audio, mode 2.
                    switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN)) {
                        case (uint)BIOS.CC_Define.POWER_PLAN_INDEX.AUDIO:
                            power_audio_click_func();
                            //audio mode
                            m_special_func.func_performance_mode_event(2);
                            break;
                        case (uint)BIOS.CC_Define.POWER_PLAN_INDEX.GAMING:
                            power_gaming_click_func();
                            //gaming mode
                            m_special_func.func_performance_mode_event(1);
                            break;
                        case (uint)BIOS.CC_Define.POWER_PLAN_INDEX.H:
                            power_high_click_func();
                            //performance mode
                            m_special_func.func_performance_mode_event(0);
                            break;
                        default:
                            power_audio_click_func();
                            //audio mode
                            m_special_func.func_performance_mode_event(2);
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Only StatusChange is handled; it covers switches between AC and battery. Resume and
        /// suspend events are ignored here.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e) {
            if (e.Mode == Microsoft.Win32.PowerModes.StatusChange) {
                // PowerLineStatus changed.
                PowerLineStatusCheck();
            }
        }

        /// <summary>
        /// Sends the mode number of the current scheme to SetPowerMode, using audio 2, high 0 and
        /// gaming 1. It only does so when IsNewPowerMode is set. A scheme not listed keeps the
        /// start value 0, the same number as high performance.
        /// </summary>
        private void Set_power_plan_immediately() {
            MyDebug.show("Set_power_plan_immediately++");
            uint power_mode = 0;
            switch (m_plan.MyScheme) {
                default:
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    MyDebug.show("Set_power_plan to office mode");
                    power_mode = 2; //audio
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    MyDebug.show("Set_power_plan to high performance mode");
                    power_mode = 0; //high
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    MyDebug.show("Set_power_plan to high aming mode");
                    power_mode = 1; //gaming
                    break;
            }

            if (IsNewPowerMode) {
                SetPowerMode(power_mode);
            }
            MyDebug.show("Set_power_plan_immediately--");
        }

        /// <summary>
        /// Brings the power tab in line with m_plan.MyScheme. It first pushes the mode number
        /// through SetPowerMode, then checks the matching radio button and loads that scheme's five
        /// Perf gauge values. This is the same number mapping as Set_power_plan_immediately.
        /// </summary>
        private void refresh_power_plan() {

            MyDebug.show("power_plan_changed++");

            uint power_mode = 0;
            switch (m_plan.MyScheme) {
                default:
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    power_mode = 2; //audio
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    power_mode = 0; //high
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    power_mode = 1; //gaming
                    break;
            }

            if (IsNewPowerMode) {
                // With a Type-C adapter in, no mode is sent, so the mode set by
                // PowerLineStatusCheck stays. The radio buttons and gauges below are still
                // updated.
                if (!IsTypeCAdapterIn) {
                    SetPowerMode(power_mode);
                }
            }

            // Fixed gauge values per scheme. Audio is 90 noise reduction, 55 energy saving, 50
            // CPU, 65 GPU and 55 cooling. High is 50/20/100/100/100 and gaming is 70/40/70/85/80.
            // An unknown scheme checks power_other and puts all five at 50.
            switch (m_plan.MyScheme) {
                default:
                    power_other.IsChecked = true;
                    Perf.R1_NoiseReduction = 50.0;
                    Perf.R2_EnegrySaving = 50.0;
                    Perf.R3_CPU_Perf = 50.0;
                    Perf.R4_GPU_Perf = 50.0;
                    Perf.R5_Cooling = 50.0;
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    power_audio.IsChecked = true;
                    Perf.R1_NoiseReduction = 90.0;
                    Perf.R2_EnegrySaving = 55.0;
                    Perf.R3_CPU_Perf = 50.0;
                    Perf.R4_GPU_Perf = 65.0;
                    Perf.R5_Cooling = 55.0;
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    power_high.IsChecked = true;
                    Perf.R1_NoiseReduction = 50.0;
                    Perf.R2_EnegrySaving = 20.0;
                    Perf.R3_CPU_Perf = 100.0;
                    Perf.R4_GPU_Perf = 100.0;
                    Perf.R5_Cooling = 100.0;
                    break;
                case BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    power_gaming.IsChecked = true;
                    Perf.R1_NoiseReduction = 70.0;
                    Perf.R2_EnegrySaving = 40.0;
                    Perf.R3_CPU_Perf = 70.0;
                    Perf.R4_GPU_Perf = 85.0;
                    Perf.R5_Cooling = 80.0;
                    break;
            }
            MyDebug.show("power_plan_changed--");
        }

        /// <summary>
        /// Window message hook with the HwndSourceHook signature. handled is never set and zero is
        /// always returned, so every message also reaches normal processing. Power broadcasts are
        /// only logged, by event type.
        /// </summary>
        private System.IntPtr WndProc(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled) {
            if (msg == WM_POWERBROADCAST)//电源状态改变
            {
                switch (wParam.ToInt32()) {
                    case PBT_POWERSETTINGCHANGE:
                        MyDebug.show("PBT_POWERSETTINGCHANGE");
                        break;
                    case PBT_APMPOWERSTATUSCHANGE:
                        MyDebug.show("PBT_APMPOWERSTATUSCHANGE");
                        break;
                    case PBT_APMRESUMEAUTOMATIC://从睡眠状态自动唤醒
                        MyDebug.show("S3 resume automatic");
                        break;
                    case PBT_APMSUSPEND://睡眠
                        MyDebug.show("S3");
                        break;
                    case PBT_APMRESUMESUSPEND://从睡眠状态人为唤醒
                        MyDebug.show("S3/S4 resume");
                        break;
                    default:
                        // Power events with no case of their own are logged as 8-digit hex codes.
                        MyDebug.show(string.Format("PowerEvent: {0:X8}", wParam.ToInt32()));
                        break;
                }
            } else if (msg == m_special_func.SERVICE_CODE)//HWND_BROADCAST2
            {
                MyDebug.show(string.Format("HWND_BROADCAST2 {0:X4}", m_special_func.SERVICE_CODE));
                int func_code = wParam.ToInt32();
                MyDebug.show(string.Format("My service {0:X4}", func_code));
                if (func_code == BIOS.MySpecialFunc.FUNC_SET_TOP) {
                    MyDebug.show("FUNC_SET_TOP");
                    // Making the window visible and restoring it from minimized is how a second
                    // instance's set_top request takes effect here.
                    Visibility = System.Windows.Visibility.Visible;
                    WindowState = System.Windows.WindowState.Normal;
                } else if (func_code == BIOS.MySpecialFunc.FUNC_CLOSE_Window) {
                    MyDebug.show("FUNC_CLOSE_WINDOW");
                    // The flag is set before Close, in the same order tray_exit uses.
                    tray_exit_flag = true;
                    Close();
                } else if (func_code == BIOS.MySpecialFunc.FUNC_BACKLIGHT0 ||
                    func_code == BIOS.MySpecialFunc.FUNC_BACKLIGHT1 ||
                    func_code == BIOS.MySpecialFunc.FUNC_BACKLIGHT2) {
                    // The three backlight codes map to slider levels 0, 1 and 2. The level is
                    // stored in m_slider1_ready, shown on my_brightness and passed to
                    // SetAlphaChangeData.
                    switch ((uint)func_code) {
                        case BIOS.MySpecialFunc.FUNC_BACKLIGHT0:
                            MyDebug.show("FUNC_BACKLIGHT0");
                            m_slider1_ready = 0;
                            break;
                        case BIOS.MySpecialFunc.FUNC_BACKLIGHT1:
                            MyDebug.show("FUNC_BACKLIGHT1");
                            m_slider1_ready = 1;
                            break;
                        case BIOS.MySpecialFunc.FUNC_BACKLIGHT2:
                            MyDebug.show("FUNC_BACKLIGHT2");
                            m_slider1_ready = 2;
                            break;
                    }
                    my_brightness.Value = m_slider1_ready;
                    SetAlphaChangeData((int)my_brightness.Value);
                    MyDebug.show("slider1 changed. 982");
                } else if (func_code == BIOS.MySpecialFunc.FUNC_NVIDIA_MODE) {
                    SetHybridModeUI();
                } else if (func_code == BIOS.MySpecialFunc.FUNC_TYPE_C_ADAPTER) {
                    ShowCPUSwtichMessage(MessageType.Adapter_warning);
                } else if (func_code == BIOS.MySpecialFunc.FUNC_HOTKEY_OFFICE_MODE ||
                        func_code == BIOS.MySpecialFunc.FUNC_HOTKEY_GAMING_MODE ||
                        func_code == BIOS.MySpecialFunc.FUNC_HOTKEY_HIGHPERFORMANCE_MODE) {
                    // The hotkey codes first set the radio button and gauges for their own scheme.
                    // refresh_power_plan then sets them again from m_plan.MyScheme, so the values
                    // left on screen are those of MyScheme.
                    switch ((uint)func_code) {
                        default:
                            power_other.IsChecked = true;
                            Perf.R1_NoiseReduction = 50.0;
                            Perf.R2_EnegrySaving = 50.0;
                            Perf.R3_CPU_Perf = 50.0;
                            Perf.R4_GPU_Perf = 50.0;
                            Perf.R5_Cooling = 50.0;
                            break;
                        case BIOS.MySpecialFunc.FUNC_HOTKEY_OFFICE_MODE:
                            MyDebug.show("FUNC_HOTKEY_AUDIO_MODE");
                            power_audio.IsChecked = true;
                            Perf.R1_NoiseReduction = 90.0;
                            Perf.R2_EnegrySaving = 55.0;
                            Perf.R3_CPU_Perf = 50.0;
                            Perf.R4_GPU_Perf = 65.0;
                            Perf.R5_Cooling = 55.0;
                            break;
                        case BIOS.MySpecialFunc.FUNC_HOTKEY_HIGHPERFORMANCE_MODE:
                            MyDebug.show("FUNC_HOTKEY_HIGHPERFORMANCE_MODE");
                            power_high.IsChecked = true;
                            Perf.R1_NoiseReduction = 50.0;
                            Perf.R2_EnegrySaving = 20.0;
                            Perf.R3_CPU_Perf = 100.0;
                            Perf.R4_GPU_Perf = 100.0;
                            Perf.R5_Cooling = 100.0;
                            break;
                        case BIOS.MySpecialFunc.FUNC_HOTKEY_GAMING_MODE:
                            MyDebug.show("FUNC_HOTKEY_GAMING_MODE");
                            power_gaming.IsChecked = true;
                            Perf.R1_NoiseReduction = 70.0;
                            Perf.R2_EnegrySaving = 40.0;
                            Perf.R3_CPU_Perf = 70.0;
                            Perf.R4_GPU_Perf = 85.0;
                            Perf.R5_Cooling = 80.0;
                            break;
                    }
                    refresh_power_plan();
                    MyDebug.show("slider1 changed. 982");
                }
            }
            return System.IntPtr.Zero;
        }

        /// <summary>
        /// Shows the WindowErr dialog modally with the message and icon, and logs the message.
        /// Every branch of the language switch assigns m_warning_str and m_OK_str, so the values
        /// from the initializer are always replaced. Russian, Turkish and Simplified Chinese get
        /// their own words, and every other language gets English.
        /// </summary>
        private void MyMessageBox(string message, System.Windows.MessageBoxImage icon_choose = System.Windows.MessageBoxImage.Hand) {
            WindowErr W = new WindowErr {
                Owner = this,
                m_icon = icon_choose,
                m_title = "Control Center",
                m_message = message,
                m_OK_str = "OK",
                m_warning_str = "Варинг"
            };
            // m_IsSimpleChinese is true only for ZH_CN and false for every other language,
            // including ZH_TW.
            if (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE) == GMCONST.ZH_CN) {
                W.m_IsSimpleChinese = true;
            } else {
                W.m_IsSimpleChinese = false;
            }
            MyDebug.show(message);
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE)) {
                case GMCONST.RU_RU:
                    W.m_warning_str = "Предупреждение";
                    W.m_OK_str = "ОК";
                    break;
                case GMCONST.TR_TU:
                    W.m_warning_str = "Uyarı";
                    W.m_OK_str = "Tamam";
                    break;
                default:
                    switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE)) {
                        case GMCONST.ZH_CN:
                            W.m_warning_str = "警告";
                            W.m_OK_str = "确定";
                            break;
                        default:
                            W.m_warning_str = "Warning";
                            W.m_OK_str = "OK";
                            break;
                    }
                    break;
            }

            // The tab control is dimmed while the dialog is open. ShowDialog blocks until the
            // dialog closes, and full opacity is then restored.
            tabControl.Opacity = 0.2;
            W.ShowDialog();
            tabControl.Opacity = 1.0;
        }

        /// <summary>
        /// Same pattern as MyMessageBox, but with yes/no labels for a reboot question. It returns
        /// the dialog's m_result once ShowDialog has returned.
        /// </summary>
        private bool MyMessageBoxReboot(string message, System.Windows.MessageBoxImage icon_choose = System.Windows.MessageBoxImage.Hand) {
            WindowReboot W = new WindowReboot {
                Owner = this,
                m_icon = icon_choose,
                m_title = "Control Center",
                m_message = message,
                m_YES_Reboot_str = "YES",
                m_Cancel_str = "NO",
                m_warning_str = "Варинг"
            };
            if (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE) == GMCONST.ZH_CN) {
                W.m_IsSimpleChinese = true;
            } else {
                W.m_IsSimpleChinese = false;
            }
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE)) {
                case GMCONST.RU_RU:
                    W.m_warning_str = "Предупреждение";
                    W.m_YES_Reboot_str = "Да";
                    W.m_Cancel_str = "Нет";
                    break;
                case GMCONST.TR_TU:
                    W.m_warning_str = "Uyarı";
                    W.m_YES_Reboot_str = "Evet";
                    W.m_Cancel_str = "Hayır";
                    break;
                default:
                    switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE)) {
                        case GMCONST.ZH_CN:
                            W.m_warning_str = "警告";
                            W.m_YES_Reboot_str = "确定";
                            W.m_Cancel_str = "取消";
                            break;
                        default:
                            W.m_warning_str = "Warning";
                            W.m_YES_Reboot_str = "YES";
                            W.m_Cancel_str = "NO";
                            break;
                    }
                    break;
            }

            tabControl.Opacity = 0.2;
            W.ShowDialog();
            tabControl.Opacity = 1.0;
            return W.m_result;
        }
        #endregion

        #region Hardware Monitor
        /// <summary>
        /// Each timer tick triggers a full refresh_info pass.
        /// </summary>
        private void timer2_Tick(object sender, System.EventArgs e) {
            refresh_info();
        }

        /// <summary>
        /// OC.GetCPUInformation refreshes OC before usage and frequency are read. Frequency is
        /// shown to two decimals, e.g. 3.456 becomes "3.46 GHz". The temperature gauge is capped at
        /// 100. The fan speed goes to the two-fan or three-fan layout label, depending on
        /// IsSupport3Fan.
        /// </summary>
        public void ShowCPUInformation() {
            OC.GetCPUInformation();
            my_cpu_usage.Value = OC.CPU_Usage;
            Label_CPU_Frequency.Content = (string.Format("{0:0.00} GHz", OC.CPU_Freq));
            my_cpu_temperature.Value = (CPUTemperature > 100) ? 100 : CPUTemperature;
            if (IsSupport3Fan == false) {
                Label_CPU_Fan.Content = (string.Format("{0} {1}", CPUFanSpeed, str_RPM));
            } else {
                Label_CPU_Fan_fan3.Content = (string.Format("{0} {1}", CPUFanSpeed, str_RPM));
            }
        }

        /// <summary>
        /// When the GPU library failed to start, usage is shown as 0. GPUClock is then not
        /// refreshed and keeps its last value.
        /// </summary>
        public void ShowGPUInformation() {
            if (IsGPUInitFail == true) {
                Value_GPUUsage = 0;
            } else {
                Value_GPUUsage = NV.GetGPUUsage();
                GPUClock = NV.GetGPUCoreClock();
            }

            Label_GPU_Frequency.Content = (string.Format("{0:0.00} GHz", GPUClock));
            MyDebug.show(string.Format("this.NV.GetGPUCoreClock() = {0}", GPUClock));

            // The GPU is only read when the stored temperature is 0, so a nonzero value is kept.
            // If the GPU also reports 0, the CPU temperature is shown instead.
            if (GPUTemperature == 0) {
                GPUTemperature = ((byte)NV.GetGPUTemperuture());
                if (GPUTemperature == 0) {
                    GPUTemperature = CPUTemperature;
                }
            }
            my_gpu_temperature.Value = (GPUTemperature > 100) ? 100 : GPUTemperature;
            my_gpu_usage.Value = (Value_GPUUsage > 100) ? 100 : Value_GPUUsage;
            if (IsSupport3Fan == false) {
                Label_GPU_Fan.Content = (string.Format("{0} {1}", GPUFanSpeed, str_RPM));
            } else {
                Label_GPU_Fan_fan3.Content = (string.Format("{0} {1}", GPUFanSpeed, str_RPM));
            }
        }

        /// <summary>
        /// GetHardwareInformation2 fills SysFanSpeed before it is shown on the third-fan label.
        /// </summary>
        public void ShowSysFanInformation() {
            GetHardwareInformation2();
            Label_SYS_Fan_fan3.Content = (string.Format("{0} {1}", SysFanSpeed, str_RPM));
        }

        /// <summary>
        /// Dividing by 1073741824 (2^30) turns bytes into GB, e.g. 17179869184 bytes shows as 16.0.
        /// The label shows total first, then used. The usage gauge is capped at 100.
        /// </summary>
        public void ShowMemoryInformation() {
            double TotalBytes = 0;
            double UsedBytes = 0;
            Value_MemoryUsage = _Mem.GetMemoryUsage2(out TotalBytes, out UsedBytes);
            my_memory_usage.Value = (Value_MemoryUsage > 100) ? 100 : Value_MemoryUsage;
            Label_MEM_Size.Content = string.Format("{0:0.0}/{1:0.0}GB", TotalBytes / 1073741824, UsedBytes / 1073741824);
        }

        /// <summary>
        /// The same GB conversion as memory, but the second figure is free space rather than used
        /// space.
        /// </summary>
        public void ShowDiskInformation() {
            double TotalBytes = 0;
            double FreeBytes = 0;
            Value_DiskUsage = _Disk.GetTotalFreeSpace2(out TotalBytes, out FreeBytes);
            my_disk_usage.Value = (Value_DiskUsage > 100) ? 100 : Value_DiskUsage;
            Label_SSD_Size0.Content = string.Format("{0:0.0}/{1:0.0}GB", TotalBytes / 1073741824, FreeBytes / 1073741824);
        }

        /// <summary>
        /// Hardware is only read while the system tab is selected, which saves work when other tabs
        /// are shown. IsOnLEDControlPage is updated on every tick.
        /// </summary>
        private void refresh_info() {
            MyDebug.show("+++ refresh_info +++");
            IsOnLEDControlPage = tabControl.SelectedItem == page2_led;
            if (tabControl.SelectedItem == page1_system) {
                GetHardwareInformation();

                ShowCPUInformation();
                ShowGPUInformation();
                if (IsSupport3Fan) {
                    ShowSysFanInformation();
                }
                ShowMemoryInformation();
                ShowDiskInformation();
            }

            // CHOOSE_UNKNOWN marks last_scheme2 as not yet set. The first tick only records the
            // scheme, and later ticks call power_plan_changed when it differs from the recorded
            // one.
            if (last_scheme2 == BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_UNKNOWN) {
                last_scheme2 = m_plan.MyScheme;
            } else if (last_scheme2 != m_plan.MyScheme) {
                power_plan_changed();
                last_scheme2 = m_plan.MyScheme;
            }
            MyDebug.show("--- refresh_info ---");

        }

        #endregion

        /// <summary>
        /// Turns a click on the keyboard picture into an LED zone choice. The selected model page
        /// decides which mask bitmap and Border are used. The click position is scaled to a pixel,
        /// and that pixel's red value picks the zone.
        /// </summary>
        private void mouse_pick_keyboard() {
            System.Windows.Point p;
            System.Drawing.Bitmap bm = null;
            System.Windows.Controls.Border my_keyboard = null;
            // switch (1) always enters case 1. It gives the else branch a break target, so the
            // picking code is skipped when no known model page is selected.
            switch (1) {
                case 1: {
                        if (page_NB_NLZ.IsSelected) {
                            bm = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                            my_keyboard = my_keyboard_mask;
                        } else if (page_NB_NLA.IsSelected) {
                            bm = ControlCenterSpace.Properties.Resources.keyboard_mask21_NLA;
                            my_keyboard = my_keyboard_mask_NLA;
                        } else if (page_NB_NLX.IsSelected) {
                            bm = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                            my_keyboard = my_keyboard_mask_NLX;
                        } else if (page_NB_NLY.IsSelected) {
                            bm = ControlCenterSpace.Properties.Resources.top_kb_backlit_mask21;
                            my_keyboard = my_keyboard_mask_nly;
                        } else {
                            System.Windows.MessageBox.Show("bug.2335");
                            break;
                        }

                        p = System.Windows.Input.Mouse.GetPosition(my_keyboard);

                        try {
                            // Scaling maps Border coordinates to bitmap pixels. For example, a
                            // 1000-pixel-wide bitmap over a 500-wide Border gives scaleX 2, so p.X
                            // 120.7 maps to pixel 241.
                            double scaleX = bm.Width * 1.0 / my_keyboard.Width;
                            double scaleY = bm.Height * 1.0 / my_keyboard.Height;

                            int point_X = (int)(p.X * scaleX);
                            int point_Y = (int)(p.Y * scaleY);
                            System.Drawing.Color c = bm.GetPixel(point_X, point_Y);
                            // Red 255 selects led1, 128 selects led2 and 0 selects led3. Any other
                            // red value leaves the zone choice unchanged.
                            if (c.R == 255) {
                                led1.IsChecked = true;
                            } else if (c.R == 128) {
                                led2.IsChecked = true;
                            } else if (c.R == 0) {
                                led3.IsChecked = true;
                            }
                        } catch (System.Exception) {
                            // GetPixel throws for a point outside the bitmap. That case is only
                            // logged, and the zone choice is left unchanged.
                            MyDebug.show("mouse_pick_keyboard error. (Maybe out of range)");
                        }
                        // The bitmap is disposed after every pick, whether or not the pixel read
                        // succeeded.
                        bm.Dispose();
                    }
                    break;
            }
        }

        /// <summary>
        /// Picking only runs when the left button is actually down.
        /// </summary>
        private void my_keyboard_region_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed) {
                return;
            }
            mouse_pick_keyboard();
        }
    }
}
