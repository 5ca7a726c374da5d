/*
 * Runs the main window's start-up and keeps the power mode in step with the power source. On load
 * it localizes the interface, checks the BIOS, creates the hardware monitors, hides every page,
 * reads the unit type and registry settings, and then brings the power scheme in line with the
 * power source. PowerLineStatusCheck forces office mode on battery or when a Type-C adapter is
 * detected; otherwise it restores the mode saved in the POWERPLAN registry value.
 * refresh_power_plan then applies the scheme through SetPowerMode and updates the radio buttons
 * and the Perf ratings. Other methods build the tray icon, keep a single instance through a named
 * mutex, and load the language dictionary and fonts.
 */
using ControlCenterSpace.BIOS;
using Microsoft.SqlServer.Server;
using ModuleResource;
using OvernetSupervisor;
using OvernetSupervisor.DisplayCaptureManipulation;
using OvernetSupervisor.IRCapture;
using System;
using System.CodeDom;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
namespace ControlCenterSpace {
    public partial class MainWindow : Window {
        /// <summary>
        /// Handles the window's Loaded event and runs every start-up step in a fixed order.
        /// Language resources come first, because later code reads text through FindResource.
        /// Hardware objects are created before the pages that show their data. The power scheme is
        /// applied before the power-source check, so that the check can override it. Errors that
        /// should not stop loading go into error_str and are shown only at the end.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            MyDebug.show("Window_Loaded++");
            // When earlier setup leaves MainWindow_ok false, the window closes at once and none of
            // the start-up below runs.
            if (false == MainWindow_ok) {
                this.Close();
                MyDebug.show("bye bye.");
                return;
            }
            // moment01 and moment02 frame the whole load so that its cost can be logged near the
            // end.
            DateTime moment01 = DateTime.Now;
            DateTime moment02;
            System.TimeSpan timeDiff;
            // Holds at most one error message. A later failure overwrites an earlier one, so only
            // the last error recorded before the end of loading is shown.
            String error_str = "";       
            // LoadLanguage must run before LoadLanguageSub. LoadLanguageSub calls FindResource for
            // every key, and FindResource throws when a key is missing from the merged dictionary.
            LoadLanguage();
            LoadLanguageSub();   
            // A failed BIOS check shows a message and closes the window before any hardware or
            // registry setup happens.
            if (false == CheckBIOSVersion()) {
                MyMessageBox("BIOS version incorrect.", MessageBoxImage.Hand);
                Close();
                return;
            }            
            MyDebug.show("SetDefaultLED");
  
            // A failed SetDefaultLED does not stop loading. The message is stored and shown after
            // loading finishes.
            if ( ! SetDefaultLED()) {
                error_str = "Access registry fail.";
                MyDebug.show(error_str);
            }

            MyDebug.show("ActiveService");


            GMRegisty.SetRegistry((byte)14, 2);
            // If constructing or initializing CPUOC throws, the message is recorded and loading
            // continues without overclocking support.
            try {
                OC = new CPUOC();
                MyDebug.show("OC.Initial");
                OC.Initial();
            }
            catch (Exception) {
                MyDebug.show("IntelOverclockingSDK exception");
                error_str = "IntelOverclockingSDK exception";
            }
            if (OC.init_ok) { }
            NV = new NVGPU();

            MyDebug.show("NV.InitialDLL");
            // Runs after NV is created, so the GPU library setup has an object to work with.
            InitialNVDLL();

            _Mem = new MemUsage();
            _Disk = new DiskUsage();
            // The three keyboard masks are set to one percent opacity, so they are nearly
            // invisible but stay in the visual tree.
            my_keyboard_mask.Opacity = 0.010;
            my_keyboard_mask_NLA.Opacity = 0.010;
            my_keyboard_mask_NLX.Opacity = 0.010;
            TabKeyboard.BorderBrush = Brushes.Transparent;
            TabNB.BorderBrush = Brushes.Transparent;
            // Every keyboard, notebook, cover and feature page starts hidden. Later code and the
            // tab selection decide which ones appear.
            KB1.Visibility = Visibility.Hidden;
            KB2.Visibility = Visibility.Hidden;
            KB3.Visibility = Visibility.Hidden;
            page_NB_NLZ.Visibility = Visibility.Hidden;
            page_NB_NLA.Visibility = Visibility.Hidden;
            page_NB_NLX.Visibility = Visibility.Hidden;
            page_NB_NLY.Visibility = Visibility.Hidden;
            page_NB_NLT.Visibility = Visibility.Hidden;

            page_Cover_NLZ.Visibility = Visibility.Hidden;
            page_Cover_NLY.Visibility = Visibility.Hidden;
            my_image_mask.Visibility = Visibility.Hidden;
            my_arrow.Visibility = Visibility.Hidden;
            page_trunk.Visibility = Visibility.Hidden;
            page_ambient.Visibility = Visibility.Hidden;
            TabTrunk.BorderBrush = Brushes.Transparent;

            TabFive.BorderBrush = Brushes.Transparent;
            TabFive1.Visibility = Visibility.Hidden;
            TabFive2.Visibility = Visibility.Hidden;
            TabDisplayHSR.Visibility = Visibility.Hidden;
            TabFanControl.Visibility = Visibility.Hidden;
            page1_system.Visibility = Visibility.Hidden;
            page2_led.Visibility = Visibility.Hidden;
            page_font.Visibility = Visibility.Hidden;
            TabFanStatus_2Fan.Visibility = Visibility.Hidden;
            TabFanStatus_3Fan.Visibility = Visibility.Hidden;
            User_Define_Fan.Visibility = Visibility.Hidden;
            TabOverclock.Visibility = Visibility.Hidden;                      
            page_key_marco.Visibility = Visibility.Hidden;
            Marco_key.Visibility = Visibility.Hidden;

            // IsVeldabexUnit is read once here and drives the hiding below. NotIxridexUnit is only
            // ever set to true in this method, never back to false.
            IsVeldabexUnit = GMRegisty.IsVeldabexUnit();
            if ((GMRegisty.IsStandardUnit()) || (IsVeldabexUnit)){
                NotIxridexUnit = true;
            }
            // On these units the CPU and GPU temperature readouts and the GPU overclock button are
            // hidden, BitLocker blocking is turned on, and macro key support is enabled.
            if (IsVeldabexUnit) {
                my_cpu_temperature.Visibility = Visibility.Hidden;
                my_cpu_temperature_text.Visibility = Visibility.Hidden;
                my_gpu_temperature.Visibility = Visibility.Hidden;
                my_gpu_temperature_text.Visibility = Visibility.Hidden;
                IsBlockBitLocker = true;
                GPU_OC_BTN.Visibility = Visibility.Hidden;
                IsSupportMarcoKey = true;
                MyDebug.show("===========  Veldabex Unit ===========");
            }                    

            // CameraStatus is read right after GetHardwareStatus. A non-zero value makes _HWDevice
            // search for the device listed in the camera ini section.
            GetHardwareStatus();            
            if ( 0 != CameraStatus) {
                MyDebug.show("================ Window_Loaded : Camera event support ================");
                _HWDevice.FindDeviceWithIni("Camera.ini", "CAMERA");                
            } else {
                MyDebug.show("================ Window_Loaded : Not support Camera event ================");
            }
            // This test runs even when the ini search was skipped, so it reports whatever state
            // _HWDevice already has.
            if (_HWDevice.IsFoundHWDevice) {
                MyDebug.show("================ Camera found ================");
            } else {
                MyDebug.show("================ Camera not found ================");
            }
            tabControl.SelectedItem = page1_system;
            HiddenLEDControlPage();
            // timer2 ticks every 5 seconds. On a first launch the window goes to the tray and the
            // timer is not started here.
            timer2.Tick += new EventHandler(timer2_Tick);
            timer2.Interval = new TimeSpan(0, 0, 5);
            if (1 == m_argu.is_launch_first_time) {
                MyDebug.show("------------  Hide to tray ------------ ");
                IsHideToTray = true;
                this.Hide();
            } else {
                MyDebug.show("------------  Restart timer and monitor event------------ ");
                timer2.Start();
            }
            // Marks the window as fully initialized. The message hook and the scheme
            // synchronization below run after this point.
            m_init_okay = true;

            // Add message hook.
            ((HwndSource)PresentationSource.FromVisual(this)).AddHook(new HwndSourceHook(WndProc));

            // Synchronize the power plan configuration.
            switch (m_plan.MyScheme) {
                // Checks the radio button of the stored scheme and calls its click handler, so the
                // same code path as a user click applies the scheme. Any other scheme value leaves
                // all three buttons as they are.
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    power_audio.IsChecked = true;
                    power_audio_Click(sender, e);
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    power_gaming.IsChecked = true;
                    power_gaming_Click(sender, e);
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    power_high.IsChecked = true;
                    power_high_Click(sender, e);
                    break;
            }

            // Register the scheme change.
            last_scheme2 = m_plan.MyScheme;

            // The scheme GUIDs are filled in here. A button whose GUID is still Guid.Empty is
            // disabled. The adapter and power-line checks below set IsEnabled for gaming and high
            // again.
            m_plan.init_scheme_guid();

            if (m_plan.m_choose_guid[(int)MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO] == Guid.Empty) {
                power_audio.IsEnabled = false;
            }
            if (m_plan.m_choose_guid[(int)MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING] == Guid.Empty) {
                power_gaming.IsEnabled = false;
            }
            if (m_plan.m_choose_guid[(int)MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H] == Guid.Empty) {
                power_high.IsEnabled = false;
            }


            // A value of 1 triggers a one-time default setup. The flag is reset to 0, POWERPLAN is
            // set to 1 (the value PowerLineStatusCheck maps to gaming), the scheme becomes gaming,
            // and the LED module and single-zone LED defaults are written.
            u32DefaultValue = GMRegisty.GetRegistry((byte)ScaleToMargin);  // ScaleToMargin
            if (u32DefaultValue == 1) {
                GMRegisty.SetRegistry((byte)ScaleToMargin, 0);
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, 1);
                m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;
                // The value read here is only logged.
                uint temp_u32 = GMRegisty.GetRegistry((byte)8);
                MyDebug.show(string.Format("=========== Module_value : {0} ============", temp_u32));
                IsFirstInLEDCtrlPage = true;
                // LED module control is applied only when the unit has a keyboard LED.
                if ( ! IsNonKeyboardLED) { 
                    LEDModuleControl(true);
                }
                if(true == IsSingleZoneLED) {
                    GMRegisty.SetRegistryStr(2, LED_Audio_SingleLEDZone);
                    GMRegisty.SetRegistry(GMRegisty.REG_MAIN.LED_POLICY, 0);
                }
            }
            // First pass: applies the scheme chosen so far and refreshes the radio buttons and
            // ratings.
            refresh_power_plan();
            // With a Type-C adapter present, the machine is held in office mode and the gaming and
            // high buttons are disabled. Without one, both buttons are enabled.
            IsTypeCAdapterIn = DetectAdapterStatus();
            if (true == IsTypeCAdapterIn) {
                power_audio.IsChecked = true;
                power_audio_click_func();
                power_gaming.IsEnabled = false;
                power_high.IsEnabled = false;
            } else {
                power_gaming.IsEnabled = true;
                power_high.IsEnabled = true;
            }

            // Check power line status for NL5
            PowerLineStatusCheck();

            // Second pass after PowerLineStatusCheck, so the buttons and ratings follow whatever
            // scheme that check leaves in m_plan.
            refresh_power_plan();

            // The fan status tab shows three fans or two, depending on IsSupport3Fan.
            if (IsSupport3Fan) {
                TabFanStatus.SelectedItem = TabFanStatus_3Fan;
            } else {
                TabFanStatus.SelectedItem = TabFanStatus_2Fan;
            }

            refresh_info();

            // Logs the elapsed time in seconds with three decimals. For example, 1234 ms appears
            // as "1.234s".
            moment02 = DateTime.Now;
            timeDiff = moment02.Subtract(moment01);
            MyDebug.show(String.Format("Loading time cost {0:0.000}s", timeDiff.TotalMilliseconds/1000.0));

            // The deferred error from the steps above is shown once the window is fully loaded.
            if (error_str != "") {
                MyMessageBox(error_str, MessageBoxImage.Hand);
            }
            InitialGPUSetting();
            // On the first start, WMI/ACPI event monitoring begins. Otherwise it is restarted, and
            // keyboard lighting monitoring resumes only on units with a keyboard LED.
            if (false == IsStartToHook) {
                MyDebug.show("--------- MonitorWMIACPIEvent ---------");
                MonitorWMIACPIEvent();
            } else {
                MyDebug.show("--------- RestartMonitorWMIEvent ---------");
                RestartMonitorWMIEvent();
                if (!IsNonKeyboardLED) {
                    MonitorAlpha();
                }
            }
            // The stored macro module (1 to 3) checks that game's radio button and enables its
            // three keys, its hotkey check box and its reset button. Any other value leaves every
            // game control in its default state.
            if (IsSupportMarcoKey) {
                uint gameNum = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE);

                if (gameNum == 1) {
                    RadioGame1.IsChecked = true;
                    Game1Key1.IsEnabled = true;
                    Game1Key2.IsEnabled = true;
                    Game1Key3.IsEnabled = true;
                    CbHotkey1.IsChecked = true;
                    BtnReset1.IsEnabled = true;
                } else if (gameNum == 2) {
                    RadioGame2.IsChecked = true;
                    Game2Key1.IsEnabled = true;
                    Game2Key2.IsEnabled = true;
                    Game2Key3.IsEnabled = true;
                    CbHotkey2.IsChecked = true;                    
                    BtnReset2.IsEnabled = true;
                } else if (gameNum == 3) {
                    RadioGame3.IsChecked = true;
                    Game3Key1.IsEnabled = true;
                    Game3Key2.IsEnabled = true;
                    Game3Key3.IsEnabled = true;
                    CbHotkey3.IsChecked = true;
                    BtnReset3.IsEnabled = true;
                }
            }

            // Reads the same registry value 13 that init_tray uses to choose menu wording. For the
            // values it labels Turkish and Russian, some controls switch to an 8-point font,
            // presumably so longer text fits; the Russian case shrinks more controls.
            uint regLang = GMRegisty.GetRegistry((byte)13);      // system can exchg language
            switch (regLang) {
                case 0x41f:
                    CbHotkey1.FontSize = 8;
                    CbHotkey2.FontSize = 8;
                    CbHotkey3.FontSize = 8;
                    break;
                case 0x419:
                    CbHotkey1.FontSize = 8;
                    CbHotkey2.FontSize = 8;
                    CbHotkey3.FontSize = 8;
                    power_high.FontSize = 8;
                    User_Define_Fan.FontSize = 8;
                    fan_control_enabled.FontSize = 8;
                    break;
            }

            MyDebug.show("Window_Loaded--");
        }

        /// <summary>
        /// Copies localized strings from the merged resource dictionary into headers, labels and
        /// buttons. It also caches strings needed later (RPM unit, start, stop, save and reset
        /// messages). It then applies the bundled fonts when they are present.
        /// </summary>
        private void LoadLanguageSub() {

            System_mode.Header = (string)FindResource("System_mode");
            Display_mode.Header = (string)FindResource("Display_mode");
            LED_Control.Header = (string)FindResource("LED_Control");

            power_audio.Content = (string)FindResource("Audio_Office1");
            power_gaming.Content = (string)FindResource("Gaming");
            power_high.Content = (string)FindResource("High_performance");

            label_perf_cpu.Text = (string)FindResource("CPU_Performance"); ;
            label_perf_gpu.Text = (string)FindResource("GPU_Performance"); ;
            label_energy_saving.Text = (string)FindResource("Energy_Saving"); ;
            label_cooling.Text = (string)FindResource("Cooling"); ;
            label_noise.Text = (string)FindResource("Noise_Reduction"); ;

            label_CPU_GPU.Text = (string)FindResource("CPU_GPU"); ;
            label1_cpu.Text = (string)FindResource("CPU"); ;
            label1_gpu.Text = (string)FindResource("GPU"); ;
            label_mem_disk.Text = (string)FindResource("mem_disk"); ;
            label_memory.Text = (string)FindResource("RAM"); ;
            label_ssd.Text = (string)FindResource("SSD"); ;
            label_fan_speed.Text = (string)FindResource("FAN_Speed"); ;
            label2_cpu.Text = (string)FindResource("CPU_FAN"); ;
            label2_gpu.Text = (string)FindResource("GPU_FAN"); ;
            // str_RPM, sStart, sStop, sSaveOK and sResetOK are cached so that later code can use
            // them without another lookup.
            str_RPM = (string)FindResource("RPM");

            discrete_mode_name.Text = (string)FindResource("Discrete_name");
            hybrid_mode_name.Text = (string)FindResource("Hybrid_name");
            uma_mode_name.Text = (string)FindResource("UMA_name");

            // The display mode names appear in two places, so both sets of text blocks get the
            // same resources.
            discrete_mode_name1.Text = (string)FindResource("Discrete_name");
            hybrid_mode_name1.Text = (string)FindResource("Hybrid_name");
            uma_mode_name1.Text = (string)FindResource("UMA_name");

            HSR_240_mode_name.Text = (string)FindResource("HSR_ON");
            HSR_120_mode_name.Text = (string)FindResource("HSR_OFF");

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

            GPU_OC_BTN.Content = (string)FindResource("GPU_OC_BTN_Name");
            GPU_OC_Title.Text = (string)FindResource("GPU_OC_Title_Name");
            Tbx_GPUOC_RESET.Text = (string)FindResource("GPUOC_RESET_Name");
            GPUOC_SET.Content = (string)FindResource("GPUOC_SET_Name");

            led1.Content = (string)FindResource("Zone_A");
            led2.Content = (string)FindResource("Zone_B");
            led3.Content = (string)FindResource("Zone_C");
            led_logo.Content = (string)FindResource("Logo");
            // led_trunk's current content is used as the resource key. This works only while the
            // control still holds the key from markup, so this line must run once, before the
            // content has been replaced by translated text.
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
            Marco_key.Header = (string)FindResource("MarcoKey");
            RadioGame1.Content = (string)FindResource("Game1");
            RadioGame2.Content = (string)FindResource("Game2");
            RadioGame3.Content = (string)FindResource("Game3");
            BtnRecordStart1.Content = (string)FindResource("Start");
            BtnRecordStart2.Content = (string)FindResource("Start");
            BtnRecordStart3.Content = (string)FindResource("Start");
            sStart = (string)FindResource("Start");
            sStop = (string)FindResource("Stop");

            BtnSave1.Content = (string)FindResource("Save");
            BtnSave2.Content = (string)FindResource("Save");
            BtnSave3.Content = (string)FindResource("Save");
            CbTimeDelay.Content = (string)FindResource("Timedelay");
            CbHotkey1.Content = (string)FindResource("Enable");
            CbHotkey2.Content = (string)FindResource("Enable");
            CbHotkey3.Content = (string)FindResource("Enable");
            BtnReset1.Content = (string)FindResource("Reset");
            BtnReset2.Content = (string)FindResource("Reset");
            BtnReset3.Content = (string)FindResource("Reset");
            sSaveOK = (string)FindResource("SaveOK");
            sResetOK = (string)FindResource("ResetOK");

            // Any failure while loading fonts is logged and ends the font step. The texts assigned
            // above stay in place, and controls not yet updated keep their fonts.
            try {
                System.Windows.Media.FontFamily myFontJura = null;
                System.Windows.Media.FontFamily myFontAzonix = null;
                string path = GMRegisty.GetInstallLocation();
                string subPath = path + "font\\";
                // Fonts are applied only when the install location is known and both it and its
                // font subfolder exist. Otherwise every control keeps its default font.
                if (false == (path == "") && Directory.Exists(path) && Directory.Exists(subPath)) {
                    string targetFilePath = "file:///" + (subPath).Replace(@"\", "/");
                    myFontJura = new System.Windows.Media.FontFamily(targetFilePath + "#Jura");
                    myFontAzonix = myFontJura;
                    // For simplified Chinese the family string lists a fallback after Jura, so
                    // characters Jura lacks can be drawn by the second family.
                    if (MyMultiLanguage.m_Lang2 == MyMultiLanguage.MyCountry.C_CHINESE_PRC) {
                        myFontAzonix = new System.Windows.Media.FontFamily(targetFilePath + "#Jura,Microsoft YaHei UI");
                    }
                    azonix_track.FontFamily = new System.Windows.Media.FontFamily(targetFilePath + "#Azonix");
                    Label_CPU_Frequency.FontFamily = myFontJura;
                    page1_system.FontFamily = myFontAzonix;
                    page2_led.FontFamily = myFontAzonix;
                    System_mode.FontFamily = myFontAzonix;
                    Display_mode.FontFamily = myFontAzonix;
                    LED_Control.FontFamily = myFontAzonix;
                    power_audio.FontFamily = myFontAzonix;
                    power_gaming.FontFamily = myFontAzonix;
                    power_high.FontFamily = myFontAzonix;
                    label_perf_cpu.FontFamily = myFontAzonix;
                    label_perf_gpu.FontFamily = myFontAzonix;
                    label_energy_saving.FontFamily = myFontAzonix;
                    label_cooling.FontFamily = myFontAzonix;
                    label_noise.FontFamily = myFontAzonix;
                    label_CPU_GPU.FontFamily = myFontAzonix;
                    label1_cpu.FontFamily = myFontAzonix;
                    label1_gpu.FontFamily = myFontAzonix;
                    label_mem_disk.FontFamily = myFontAzonix;
                    label_memory.FontFamily = myFontAzonix;
                    label_ssd.FontFamily = myFontAzonix;
                    label_fan_speed.FontFamily = myFontAzonix;
                    label2_cpu.FontFamily = myFontAzonix;
                    label2_gpu.FontFamily = myFontAzonix;

                    discrete_mode_name.FontFamily = myFontAzonix;
                    hybrid_mode_name.FontFamily = myFontAzonix;
                    uma_mode_name.FontFamily = myFontAzonix;

                    led1.FontFamily = myFontAzonix;
                    led2.FontFamily = myFontAzonix;
                    led3.FontFamily = myFontAzonix;
                    led_logo.FontFamily = myFontAzonix;
                    led_trunk.FontFamily = myFontAzonix;
                    LED_on_off.FontFamily = myFontAzonix;
                    LED_select_all.FontFamily = myFontAzonix;
                    LED_default_reload.FontFamily = myFontAzonix;
                    LEDMode_1.FontFamily = myFontAzonix;
                    LEDMode_2.FontFamily = myFontAzonix;
                    LEDMode_3.FontFamily = myFontAzonix;
                    LEDMode_4.FontFamily = myFontAzonix;
                    label_brightness.FontFamily = myFontAzonix;

                    LEDModule_Audio.FontFamily = myFontAzonix;
                    LEDModule_Gaming.FontFamily = myFontAzonix;
                    LEDModule_Performance.FontFamily = myFontAzonix;
                    LEDModule_Custom.FontFamily = myFontAzonix;
                }
            } catch(Exception) {
                MyDebug.show("Font error.733");
            }
        }

        /// <summary>
        /// Loads the language dictionary at the relative path chosen by MyMultiLanguage.Init and
        /// makes it the window's only merged dictionary.
        /// </summary>
        private void LoadLanguage() {
            MyDebug.show("LoadLanguage++");
            MyMultiLanguage.Init();

            try {
                ResourceDictionary dict = null;
                // The dictionary is replaced only when the load returns a ResourceDictionary. A
                // null result or an exception leaves the existing resources in place, and an
                // exception is only logged.
                dict = Application.LoadComponent(
                    new Uri(MyMultiLanguage.m_LangPath, UriKind.Relative)) as ResourceDictionary;
                if (dict != null) {
                    // Clearing first prevents two language dictionaries from being merged at once,
                    // where a later dictionary would hide keys from an earlier one.
                    if (this.Resources.MergedDictionaries.Count > 0) {
                        this.Resources.MergedDictionaries.Clear();
                    }
                    this.Resources.MergedDictionaries.Add(dict);
                }
            } catch (Exception e) {
                MyDebug.show(String.Format("LoadLanguage error: {0}", e));
            }
            MyDebug.show("LoadLanguage--");
        }

        // AP name is the EXE name without the postfix "->.exe"
        private String get_exe_name() {
            // Takes the file name after the last backslash and cuts it at the last ".exe". For
            // example, C:\Tools\App.exe gives App. The match is case-sensitive, so APP.EXE stays
            // unchanged.
            String exe_path = System.Windows.Application.ResourceAssembly.Location;
            int lastPos = exe_path.LastIndexOf('\\');
            if (0 <= lastPos)
                exe_path = exe_path.Substring(lastPos + 1);
            lastPos = exe_path.LastIndexOf(".exe");
            if (0 <= lastPos)
                exe_path = exe_path.Substring(0, lastPos);
            return exe_path;
        }

        // Sets the name of the control window show on top of desktop window
        private void set_top() {
            MyDebug.show("set_top++");
            // Delegates to m_special_func, which brings an already running instance to the top.
            m_special_func.func_set_top();

            MyDebug.show("set_top--");
        }

        // General management of single instance running.
        private Boolean check_reload() {
            // Returns true only for the first instance. A second instance brings the first one
            // forward, releases its mutex handle, closes its window and returns false. An
            // exception also returns false.
            MyDebug.show("check_reload++");
            try {
                // The Mutex constructor overwrites first_instance; the initial true is only a
                // default.
                bool first_instance = true;

                // Sets a mutex caption.
                appMutex = new System.Threading.Mutex(true, "NL5_tool", out first_instance);
                // If it is existing. Means that a previous instance has been running.
                if (!first_instance) {
                    // Shows the previous control panel instance, if any and then
                    // terminates itself.
                    set_top();
                    // force to close the mutex object to lower memory leaks.
                    appMutex.Close();
                    // The field is cleared so that no later code uses the closed mutex.
                    appMutex = null;

                    this.Close();
                    return false;
                }
            } catch (Exception e) {
                MyDebug.show(String.Format("Catch: {0}", e));
                // Any exception while creating the mutex is treated as "do not continue", the same
                // as finding a running instance.
                return false;
            }

            MyDebug.show("check_reload--");
            return true;
        }

        private void set_LED(RadioButton led1, Brush b) {
            led1.Background = b;
        }

        /// <summary>
        /// Creates the tray icon and its context menu. The menu wording is chosen from registry
        /// value 13, and any unmatched value falls back to English.
        /// </summary>
        private void init_tray() {
            MyDebug.show("+++++++++++++++++++++ init_tray +++++++++++++++++++++");
            m_tray = new System.Windows.Forms.NotifyIcon();
            // The icon is created at the system's small icon size, so it fits the notification
            // area.
            m_tray.Icon = new System.Drawing.Icon(ControlCenterSpace.Properties.Resources.MainTray, System.Windows.Forms.SystemInformation.SmallIconSize);

            m_tray.Text = "Control Center";
            m_tray.DoubleClick
                   += new System.EventHandler(tray_double);

            m_menu = new System.Windows.Forms.ContextMenu();

            String str_show = string.Empty;
            String str_exit = string.Empty;
            switch (GMRegisty.GetRegistry((byte)13))
            {
                case 0x804 :  //sc
                    str_exit = "离开";
                    str_show = "显示";
                    break;
                case 0x404 :  //tc
                    str_exit = "離開";
                    str_show = "顯示";
                    break;
                case 0x412:  //ko
                    str_exit = "출구";
                    str_show = "보여 주다";
                    break;
                case 0x419:  //russia
                    str_exit = "Выход";
                    str_show = "Показать";
                    break;
                case 0x41f:  //turkey
                    str_exit = "Çıkış";
                    str_show = "Göster";
                    break;
                default:
                    str_exit = "Exit";
                    str_show = "Show";
                    break;

            }
            
            // Each item is inserted at index 0, so the list ends up in reverse order of the calls:
            // Show, then a separator ("-"), then Exit.
            m_menu.MenuItems.Add(0, new System.Windows.Forms.MenuItem(str_exit,
                 new System.EventHandler(tray_exit)));
            m_menu.MenuItems.Add(0, new System.Windows.Forms.MenuItem("-"));
            m_menu.MenuItems.Add(0, new System.Windows.Forms.MenuItem(str_show,
                 new System.EventHandler(tray_show)));
            m_tray.ContextMenu = m_menu;
            // The icon appears only after the menu is attached, so it never shows without its
            // menu.
            m_tray.Visible = true;
            MyDebug.show("--------------------- init_tray ---------------------");
        }

        /// <summary>
        /// A double-click on the tray icon does the same as the Show menu item.
        /// </summary>
        private void tray_double(object sender, System.EventArgs e) {
            tray_show(sender, e);
        }

        // called in init_tray
        private void tray_show(object sender, System.EventArgs e) {
            show_main_page();
        }

        private void show_main_page() {
            double w = 0;
            double h = 0;
            // resolution_changed fills w and h through ref parameters, and the size is applied
            // before the window is shown.
            m_screen_scale.resolution_changed(ref w, ref h);
            this.Width = w;
            this.Height = h;
            this.Show();
        }

        // called in init_tray
        private void tray_exit(object sender, System.EventArgs e) {

            // The flag is set before the close message is sent. SendMessage is synchronous, so the
            // close request is handled while the flag is already true and before this method
            // returns.
            tray_exit_flag = true;
            WindowInteropHelper wih = new WindowInteropHelper(this);
            SendMessage(wih.Handle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        private void power_plan_changed() {
            MyDebug.show("power_plan_changed++");
            MyDebug.show("power_plan_changed--");
        }

        /// <summary>
        /// On battery, the machine is forced to office mode (module value 2) and the gaming and
        /// high buttons are disabled. On AC power, a detected Type-C adapter also forces office
        /// mode. Otherwise the mode saved in POWERPLAN is restored, with 2 meaning office, 1 gaming
        /// and 0 high, and anything else falls back to office.
        /// </summary>
        private void PowerLineStatusCheck() {            
            if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus ==
                                         System.Windows.Forms.PowerLineStatus.Offline) {
                MyDebug.show("System.Windows.Forms.PowerLineStatus.Offline");
                IsOnDCMode = true;
                power_gaming.IsEnabled = false;
                power_high.IsEnabled = false;
                power_audio_click_func();
                m_special_func.func_performance_mode_event(2);
                return;
            }

            MyDebug.show("System.Windows.Forms.PowerLineStatus.online");
            IsOnDCMode = false;
            // Polls adapter detection up to five times and stops at the first positive result. If
            // all five polls are negative, the machine is treated as running without a Type-C
            // adapter.
            for (int i = 0; i < 5; ++i) {
                IsTypeCAdapterIn = DetectAdapterStatus();
                if (IsTypeCAdapterIn == true) break;
            }

            if (IsTypeCAdapterIn == true)
            {
                // Office mode is applied only when it is not already the current scheme; the other
                // two buttons are disabled either way.
                if (m_plan.MyScheme != MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO)
                {
                    power_audio_click_func();
                    m_special_func.func_performance_mode_event(2);
                }
                power_gaming.IsEnabled = false;
                power_high.IsEnabled = false;
            }
            else{
                power_gaming.IsEnabled = true;
                power_high.IsEnabled = true;

                // For example, a stored value of 1 calls the gaming click routine and reports
                // performance mode 1. A stored value of 7 falls to the default and restores office
                // mode.
                uint Reg_value = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN);
                switch (Reg_value) {
                    case 2:
                        power_audio_click_func();
                        m_special_func.func_performance_mode_event(2);
                        break;
                    case 1:
                        power_gaming_click_func();
                        m_special_func.func_performance_mode_event(1);
                        break;
                    case 0:
                        // High
                        power_high_click_func();
                        m_special_func.func_performance_mode_event(0);
                        break;
                    default:
                        power_audio_click_func();
                        m_special_func.func_performance_mode_event(2);
                        break;
                }
            }
        }

        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e) {
            // Only status changes, such as switching between AC and battery, trigger a new
            // power-source check. Other power mode events, such as resume or suspend, are ignored
            // here.
            if (e.Mode == Microsoft.Win32.PowerModes.StatusChange) {
                PowerLineStatusCheck();
            }
        }

        /// <summary>
        /// Maps the current scheme to a module value (office 2, gaming 1, high 0) and sends it to
        /// SetPowerMode only when IsNewPowerMode is set. Any other scheme leaves the value at 0,
        /// the same value as high.
        /// </summary>
        private void Set_power_plan_immediately() {
            MyDebug.show("Set_power_plan_immediately++");
            uint moduleValue = 0;

            switch (m_plan.MyScheme) {
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    MyDebug.show("Set_power_plan to office mode");
                    moduleValue = 2;
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    MyDebug.show("Set_power_plan to high performance mode");
                    moduleValue = 0;
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    MyDebug.show("Set_power_plan to gaming mode");
                    moduleValue = 1;
                    break;
            }
            if(IsNewPowerMode == true)
                SetPowerMode(moduleValue);
            MyDebug.show("Set_power_plan_immediately--");
        }

        /// <summary>
        /// Applies the scheme in m_plan to the hardware and mirrors it in the interface: it checks
        /// the matching radio button and sets the five Perf ratings.
        /// </summary>
        private void refresh_power_plan() {
            MyDebug.show("power_plan_changed++");
            uint moduleValue = 0;

            switch (m_plan.MyScheme) {
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    moduleValue = 2;
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    moduleValue = 0;
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    moduleValue = 1;
                    break;
            }

            // The hardware mode is skipped while a Type-C adapter is in, because that path already
            // holds office mode. The radio buttons and ratings below are still updated.
            if (IsNewPowerMode == true && false == IsTypeCAdapterIn)
                SetPowerMode(moduleValue);

            // Each scheme sets fixed ratings on a 0 to 100 scale. For example, gaming gives noise
            // reduction 70, energy saving 40, CPU 70, GPU 85 and cooling 80.
            switch (m_plan.MyScheme) {
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    power_audio.IsChecked = true;
                    Perf.R1_NoiseReduction  = 90.0;
                    Perf.R2_EnegrySaving    = 55.0; 
                    Perf.R3_CPU_Perf        = 50.0;
                    Perf.R4_GPU_Perf        = 65.0; 
                    Perf.R5_Cooling         = 55.0;
					break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    power_high.IsChecked = true;
                    Perf.R1_NoiseReduction  = 50.0;
                    Perf.R2_EnegrySaving    = 20.0;
                    Perf.R3_CPU_Perf        = 100.0;
                    Perf.R4_GPU_Perf        = 100.0;
                    Perf.R5_Cooling         = 100.0;
					break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    power_gaming.IsChecked = true;
                    Perf.R1_NoiseReduction  = 70.0;
                    Perf.R2_EnegrySaving    = 40.0;
                    Perf.R3_CPU_Perf        = 70.0;
                    Perf.R4_GPU_Perf        = 85.0;
                    Perf.R5_Cooling         = 80.0;
					break;
                // A scheme outside the three known ones checks power_other and sets every rating
                // to a neutral 50.
                default:
                    power_other.IsChecked = true;
                    Perf.R1_NoiseReduction  = 50.0;
                    Perf.R2_EnegrySaving    = 50.0;
                    Perf.R3_CPU_Perf        = 50.0;
                    Perf.R4_GPU_Perf        = 50.0;
                    Perf.R5_Cooling         = 50.0;
					break;
            }
            MyDebug.show("power_plan_changed--");
        }
    }
}
