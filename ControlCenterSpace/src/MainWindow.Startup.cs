/*
 * Builds the main control window in two stages. The constructor parses the arguments and runs the
 * one-shot paths: close, reload check, power plan install or uninstall, and NVML copy. Each
 * returns early, and only a constructor that reaches its end sets MainWindow_ok. Window_Loaded
 * closes the window when that flag is false; otherwise it checks the BIOS, creates the CPU, GPU,
 * memory and disk helpers, hides the optional pages, restores the power scheme, enables scheme
 * buttons by GUID and adapter state, and starts WMI event monitoring. Non-fatal errors wait in
 * StrException and are shown once loading finishes.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using ControlCenterSpace.BIOS;
using System.ServiceProcess;
using System.Collections.Generic;
using System.Management;
using System.Windows.Interop;
using System.Windows.Forms;
using Button = System.Windows.Controls.Button;

namespace ControlCenterSpace
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    { 
        /// <summary>
        /// SendMessage waits until the target window has handled the message, while the PostMessage
        /// imports below queue it and return at once.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern nint SendMessage(nint hWnd, uint Msg, nint wParam, nint lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern nint PostMessage(nint hWnd, uint Msg, nint wParam, nint lParam);

        /// <summary>
        /// Same PostMessage entry point as the overload above, declared to take 32-bit unsigned
        /// handle and arguments directly instead of nint.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern nint PostMessage(uint hWnd, uint Msg, uint wParam, uint lParam);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
        [DllImportAttribute("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        // =================================================================
        NVGPU NV = new NVGPU();
        MemUsage _Mem;
        /// <summary>
        /// Assigned inside a try in Window_Loaded: if the CPUOC constructor throws it stays null,
        /// while a throw from Initial leaves an instance whose initialisation did not finish.
        /// </summary>
        CPUOC OC;
        DiskUsage _Disk;
        private bool IsLEDWizardCheck = false;
        /// <summary>
        /// Chooses, at the end of Window_Loaded, between first-time WMI monitoring (false) and
        /// restarting the existing monitors (true).
        /// </summary>
        public bool IsStartToHook = false;
        /// <summary>
        /// When true and no Type-C adapter is present, the gaming and high scheme buttons stay
        /// disabled.
        /// </summary>
        public bool IsOnDCMode = false;
        /// <summary>
        /// Ticks every 5 seconds once started; Window_Loaded starts it only on a normal launch, not
        /// when the first-launch argument hides the window to the tray.
        /// </summary>
        private readonly DispatcherTimer timer2 = new DispatcherTimer();
        public bool IsDefaultUseKeyboard = false;
        public bool IsVeldabexUnit = false;
        public bool IsVeldabexNLZ = false;
        public bool NotIxridexUnit = false;
        public bool IsNonKeyboardLED = false;
        private bool IsSupportHSR = true;     //MODEL before 9CC can't support HSR. ModuleDis == 0
        private byte CurrentZone = 5;
        private DispatcherTimer timer_slider1;
        private uint ModelSKUID = 0;
        private uint DisplayStatus = 0, HDMIStatus = 0, InitDisplayStatus = 0;
        private BIOS.MyArgument m_argu = new BIOS.MyArgument();
        /// <summary>
        /// Set only on the last line of the constructor; any early return leaves it false, and
        /// Window_Loaded then closes the window.
        /// </summary>
        bool MainWindow_ok = false;

        private bool IsNewPowerMode;
        private bool IsSupportDDS;
        private uint CameraStatus = 0;
        private string strDefaultLEDCustomer = string.Empty;

        private bool HotKey_Performance = false;
        private bool HotKey_ControlCenter = false;
        private bool IsNewVGAMode = false;
        private uint HSRStatus = 0;

        /* Detect TypeC adpater status.                  */
        bool IsTypeCAdapterIn = false;
        bool IsNonRGBKeyboard = false;
        bool m_init_okay = false;
        private string[] SplitStr;
        bool IsNLY = false;

        private bool tray_exit_flag = false;
        private System.Windows.Forms.NotifyIcon m_tray;
        private System.Windows.Forms.ContextMenu m_menu;

        private const UInt32 WM_CLOSE = 16;
        private const UInt32 WM_USER = 32767;
        private const UInt32 WM_SHOWWINDOW = 24;
        System.Threading.Mutex appMutex;

        uint u32DefaultValue;
        int m_slider1_ready = 0;
        double GPUClock = 0;
        // Create DispatcherTimer
        private DispatcherTimer timer_pick;

        /// <summary>
        /// 0xA1 and 0x2 are the Win32 WM_NCLBUTTONDOWN message and HTCAPTION hit-test code; sending
        /// that pair after ReleaseCapture makes Windows treat the press as one on the title bar,
        /// the usual way to drag a window without a caption.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        /// <summary>
        /// Win32 power broadcast message and the wParam event codes it carries for power-setting,
        /// power-status, suspend and resume notifications.
        /// </summary>
        private const int WM_POWERBROADCAST = 0x218;
        private const int PBT_POWERSETTINGCHANGE = 0x8013;
        private const int PBT_APMPOWERSTATUSCHANGE = 0xA;
        private const int PBT_APMRESUMEAUTOMATIC = 0x12;
        private const int PBT_APMSUSPEND = 0x4;
        private const int PBT_APMRESUMESUSPEND = 0x7;

        private uint DataArg3;
        private uint Data32;
        private uint TmpData32;
        private byte Data8;
        private byte _Alpha;
        private uint AlphaData32;
        private byte AlphaValue;
        private byte LEDModeValue;
        private System.Windows.Controls.TabItem last_page_item;
        private uint TmpLEDAlpha;
        private uint TmpRGBdata;
        private uint LogoData32;
        private bool IsHideToTray = false;

        /// <summary>
        /// root\\wmi is the WMI namespace where ACPI and driver-supplied event classes are exposed;
        /// the class name selects which event class is queried there.
        /// </summary>
        private const string WMIACPINamespace = "root\\wmi";
        private const string WMIACPIEventClass = "GMC_WMIEvent";
        private const int evBytesLength = 32;
        private ManagementEventWatcher watcher_acpi;
        private bool IsSupport3Fan = false;

        /// <summary>
        /// Fan chart geometry in pixels: x runs from 30 to 240, y from 0 at the top to 210 at the
        /// bottom, so a larger y is lower on screen; points sit 20 pixels apart.
        /// </summary>
        private const int Coordinate_LeftButtom_X = 30;
        private const int Coordinate_LeftButtom_Y = 210;
        private const int Coordinate_Y_100_percent = 210;
        private const int Coordinate_LeftTop_Y = 0;
        private const int Coordinate_RightButtom_X = 240;
        private const int EachApart_pixel = 20;
        private const int ScaleToMargin = 10;
        private System.Windows.Point pos;
        private bool IsUserFanEnabled = false;
        private bool IsStopMonitorTemperature = false;
        private int NewCPUSettingTemp;
        private int NewGPUSettingTemp;
        private int NewSYSSettingTemp;
        private int Array_CPU_Num;
        private int Array_GPU_Num;
        private int Array_SYS_Num;
        private bool IsResetCPU = false;
        private bool IsResetGPU = false;
        private bool IsResetSYS = false;
        private bool IsCPUMouseClick = false;
        private double New_x_point;
        private double New_y_point;

        private BIOS.MyScreenScale m_screen_scale = new BIOS.MyScreenScale();
        private string str_RPM = "";
        private MyPowerRegister m_power = new MyPowerRegister();
        private BIOS.MySpecialFunc m_special_func = new BIOS.MySpecialFunc();
        private BIOS.MyPowerPlan m_plan = new BIOS.MyPowerPlan();
        /// <summary>
        /// Holds CHOOSE_UNKNOWN until Window_Loaded stores the scheme loaded from m_plan.
        /// </summary>
        private BIOS.MyPowerPlan.SCHEME_SELECT last_scheme2 = BIOS.MyPowerPlan.SCHEME_SELECT.CHOOSE_UNKNOWN;
        private MY_DATA_LED_GROUP m_pick_pixel_all = new MY_DATA_LED_GROUP();
        private string _SltAllDatastr = string.Empty;
        private string ModuleLEDData = string.Empty;
        private int last_page = -1;
        private string DataStr = string.Empty;
        private string TmpStr = string.Empty;
        private char[] charsToTrim = { ';' };
        private char[] charsToTrimComma = { ',' };
        private string DefValue = string.Empty;
        private byte Event_Alpha = 255;

        private List<System.Windows.Point> dataPoints_CPU = new List<System.Windows.Point>();
        private PointCollection coordinatePoints_CPU = new PointCollection();
        private List<Ellipse> pointEllipses_CPU = new List<Ellipse>();
        private Polyline curvePolyline_CPU = new Polyline();
        /// <summary>
        /// Eight temperature points from 30 to 100 in steps of 10, matching the eight entries of
        /// each fan percent array and of standard_x_point.
        /// </summary>
        private int[] Default_Temperature = { 30, 40, 50, 60, 70, 80, 90, 100 };
        /// <summary>
        /// Each default string holds groups split by ';', each with eight comma-separated values,
        /// one per Default_Temperature point; for example the first NLY group gives 30 at
        /// temperatures 30 through 60 and 100 at 100.
        /// </summary>
        private string NLZD_default_Fan = "0,0,0,0,40,50,60,70;0,0,0,0,30,40,50,70";
        private string NLZE_default_Fan = "0,0,0,0,40,50,60,70;0,0,0,0,30,40,50,70";
        private string NLXB_default_Fan = "0,0,0,0,40,50,60,70;0,0,0,0,30,40,50,70";
        private string NLY_default_Fan = "30,30,30,30,50,60,70,100;30,30,30,30,50,60,70,100";
        private string NLY_default_Fan_sys = "30,30,30,30,50,60,70,100";
        private string Default_Fan = string.Empty;
        private string Default_Fan_SYS = string.Empty;
        private int[] CPUFanPercent = new int[8];
        private int[] GPUFanPercent = new int[8];
        private int[] SYSFanPercent = new int[8];
        private int[] Default_CPU_Fan_Y = new int[8];
        private int[] Default_GPU_Fan_Y = new int[8];
        private int[] Default_SYS_Fan_Y = new int[8];
        /// <summary>
        /// Eight x positions from 90 to 230, 20 pixels apart, one per temperature point;
        /// standard_y_point holds eleven y levels from 210 down to 10 in the same step.
        /// </summary>
        private int[] standard_x_point = { 90, 110, 130, 150, 170, 190, 210, 230 };
        private int[] standard_y_point = { 210, 190, 170, 150, 130, 110, 90, 70, 50, 30, 10 };


        #region [ *** Public Function *** ]
        /// <summary>
        /// This function is used to call this class
        /// </summary>
        public MainWindow()
        {
            MyDebug.show("MainWindow++");
            InitializeComponent();
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;  /* System detect Power Mode Changed event */
            // Replaces the field's instance and parses the arguments; each flag checked below is
            // compared against 1 and ends startup early.
            m_argu = new BIOS.MyArgument();
            m_argu.parse_args();
            MyDebug.show("1. Check exit program");
            // Close request: CloseApplication runs and the constructor returns with MainWindow_ok
            // still false, so a later Window_Loaded closes the window.
            if (m_argu.is_close_program == 1)
            {
                CloseApplication();
                return;
            }
            
            MyDebug.show("NLZ argument");
            MyDebug.show("2. check_reload");
            // A false result stops startup here; with MainWindow_ok false the loaded window closes
            // itself.
            if (check_reload() == false)
            {
                return;
            }

            MyDebug.show("3. check special argument - install");
            // Install mode loads the language strings, installs the power plans and stops, so the
            // window closes on load instead of showing; uninstall below does the same without
            // loading the language.
            if (m_argu.is_install == 1)
            {
                LoadLanguage();
                install_power_plan();
                return;
            }

            MyDebug.show("4. check special argument - is_uninstall");
            if (m_argu.is_uninstall == 1)
            {
                uninstall_power_plan();
                return;
            }

            MyDebug.show("+++++++++++++++ 5. check NVML +++++++++++++++");
            // A failed NVML copy aborts startup the same way as the argument paths above.
            if (GMRegisty.CopyNVMLProcess() == false)
            {
                return;
            }
            MyDebug.show("--------------- 5. check NVML ---------------");

            // The static and instance scaling helpers get the designed size, then
            // resolution_changed fills x and y by reference with the size to use, which replaces
            // Width and Height.
            BIOS.MyScreenScale.init(Width, Height);
            m_screen_scale.init1(Width, Height);
            double x = 0, y = 0;
            m_screen_scale.resolution_changed(ref x, ref y);
            Width = x;
            Height = y;

            MyDebug.show("MyWmiBase.Init()");
            // A WMI init failure is only logged; startup continues and MainWindow_ok is still set.
            if (MyWmiBase.Init() == false)
            {
                MyDebug.show("WMI fail.");
            }

            MainWindow_ok = true;
            MyDebug.show("MainWindow--");
        }

        public void InitialNVDLL() {
            // Any nonzero code marks the GPU as failed; codes 1 and 2 add a specific log line and
            // other codes log only the generic failure. A zero result clears the flag, so a later
            // successful call resets it.
            int error = NV.InitialDLL();
            if (error != 0)
            {
                MyDebug.show("NV.InitialDLL fail");
                IsGPUInitFail = true;

                if (error == 1)
                {
                    MyDebug.show("Please install the NVDIA VGA driver first.");
                }
                else if (error == 2)
                {
                    MyDebug.show("NVDIA VGA driver function error.");
                }
            }
            else
            {
                IsGPUInitFail = false;
            }
        }

        /* Load Window Task Item                         */
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MyDebug.show("Window_Loaded++");
            // Closing here covers every early return in the constructor, including install and
            // uninstall runs.
            if (MainWindow_ok == false)
            {
                Close();
                MyDebug.show("bye bye.");
                return;
            }

            // Start time for the load-duration log written near the end of this method.
            DateTime dt_start = DateTime.Now;
            DateTime dt_end;
            TimeSpan d_time;
            string StrException = "";

            LoadLanguage();
            LoadLanguageSub();
            
            // A BIOS mismatch is fatal: the user sees an error box and the window closes before
            // any hardware helper is created.
            if (CheckBIOSVersion() == false)
            {
                MyMessageBox("BIOS version incorrect.", MessageBoxImage.Error);
                Close();
                return;
            }

            MyDebug.show("SetDefaultLED");
            // A registry failure here is not fatal; the message is kept and shown after loading. A
            // later overclocking exception overwrites it, so only the last message appears.
            if (SetDefaultLED() == false)
            {
                StrException = "Access registry fail.";
                MyDebug.show(StrException);
            }

            MyDebug.show("ActiveService");
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (uint)GMRegisty.CC_CLOSE.CC_CLOSE_QUIT);
            
            // Overclocking init errors are caught and reported like the LED error instead of
            // stopping the load.
            try
            {
                /* Add CPU OC Control initial */
                OC = new CPUOC();
                MyDebug.show("OC.Initial");
                OC.Initial();

            }
            catch (Exception)
            {
                MyDebug.show("IntelOverclockingSDK exception");
                StrException = "IntelOverclockingSDK exception";
            }

            // The GPU helper is rebuilt before InitialNVDLL, which sets IsGPUInitFail from the
            // driver init result.
            NV = new NVGPU();
            MyDebug.show("NV.InitialDLL");
            InitialNVDLL();
            _Mem = new MemUsage();
            _Disk = new DiskUsage();

            // The keyboard masks are made almost fully transparent but keep their visibility,
            // unlike the pages below, which start hidden.
            my_keyboard_mask.Opacity = 0.01;
            my_keyboard_mask_NLA.Opacity = 0.01;
            my_keyboard_mask_NLX.Opacity = 0.01;

            TabKeyboard.BorderBrush = System.Windows.Media.Brushes.Transparent;
            TabNB.BorderBrush = System.Windows.Media.Brushes.Transparent;
            KB1.Visibility = System.Windows.Visibility.Hidden;  /* NLZ : KB1 (NLZ) */
            KB2.Visibility = System.Windows.Visibility.Hidden;  /* NLA : KB2 (NLA,NLY)        */
            KB3.Visibility = System.Windows.Visibility.Hidden;  /* NLX : KB3 (NLX)  */
            page_NB_NLZ.Visibility = System.Windows.Visibility.Hidden;
            page_NB_NLA.Visibility = System.Windows.Visibility.Hidden;
            page_NB_NLX.Visibility = System.Windows.Visibility.Hidden;
            page_NB_NLY.Visibility = System.Windows.Visibility.Hidden;
            page_Cover_NLZ.Visibility = System.Windows.Visibility.Hidden;
            page_Cover_NLY.Visibility = System.Windows.Visibility.Hidden;
            my_image_mask.Visibility = System.Windows.Visibility.Hidden;
            my_arrow.Visibility = System.Windows.Visibility.Hidden;
            page_trunk.Visibility = System.Windows.Visibility.Hidden;
            page_ambient.Visibility = System.Windows.Visibility.Hidden;

            TabTrunk.BorderBrush = System.Windows.Media.Brushes.Transparent;

            TabFive.BorderBrush = System.Windows.Media.Brushes.Transparent;
            TabFive1.Visibility = System.Windows.Visibility.Hidden;
            TabFive2.Visibility = System.Windows.Visibility.Hidden;
            TabDisplayHSR.Visibility = System.Windows.Visibility.Hidden;
            TabFanControl.Visibility = System.Windows.Visibility.Hidden;
            // The system page is hidden too, although it is made the selected tab further down.
            page1_system.Visibility = System.Windows.Visibility.Hidden;
            page2_led.Visibility = System.Windows.Visibility.Hidden;
            page_font.Visibility = System.Windows.Visibility.Hidden;
            TabFanStatus_2Fan.Visibility = System.Windows.Visibility.Hidden;
            TabFanStatus_3Fan.Visibility = System.Windows.Visibility.Hidden;
            User_Define_Fan.Visibility = System.Windows.Visibility.Hidden;

            // Veldabex unit hides the temperature monitor
            IsVeldabexUnit = GMRegisty.IsVeldabexUnit();

            // Veldabex units count as non-Ixridex too, along with standard units.
            if ((GMRegisty.IsStandardUnit() == true) || (IsVeldabexUnit == true))
            {
                NotIxridexUnit = true;
            }

            if (IsVeldabexUnit)
            {
                my_cpu_temperature.Visibility = System.Windows.Visibility.Hidden;
                my_cpu_temperature_text.Visibility = System.Windows.Visibility.Hidden;
                my_gpu_temperature.Visibility = System.Windows.Visibility.Hidden;
                my_gpu_temperature_text.Visibility = System.Windows.Visibility.Hidden;
                MyDebug.show("===========  Veldabex Unit ===========");
            }
            
            GetHardwareStatus();
            // CameraStatus is tested right after GetHardwareStatus; a nonzero value makes
            // _HWDevice search with Camera.ini and CAMERA, and zero skips the search.
            if (CameraStatus != 0)
            {
                MyDebug.show("================ Window_Loaded : Camera event support ================");
                _HWDevice.FindDeviceWithIni("Camera.ini", "CAMERA");

            }
            else
            {
                MyDebug.show("================ Window_Loaded : Not support Camera event ================");
            }

            // The result is only logged, and it is read even when the search above was skipped.
            if (_HWDevice.IsFoundHWDevice)
            {
                MyDebug.show("================ Camera found ================");
            }
            else
            {
                MyDebug.show("================ Camera not found ================");
            }

            tabControl.SelectedItem = page1_system;

            HiddenLEDControlPage();
            // The tick handler is attached on every load, but the timer only starts in the
            // normal-launch branch below.
            timer2.Tick += new EventHandler(timer2_Tick);
            timer2.Interval = new TimeSpan(0, 0, 5);

            // First launch: the window hides to the tray and timer2 stays stopped; otherwise the
            // 5-second timer starts.
            if (m_argu.is_launch_first_time == 1)
            {
                MyDebug.show("------------  Hide to tray ------------ ");
                IsHideToTray = true;
                this.Hide();
            }
            else
            {
                MyDebug.show("------------  Restart timer and monitor event------------ ");
                timer2.Start();
            }

            // Set before the WndProc hook is attached on the next line and before the saved
            // scheme's click handler is replayed.
            m_init_okay = true;

            (PresentationSource.FromVisual(this as Visual) as HwndSource).AddHook(new HwndSourceHook(WndProc));
            // The saved scheme checks its radio button and replays its click handler; any other
            // scheme value, such as CHOOSE_UNKNOWN, leaves all three unchecked.
            switch (m_plan.MyScheme)
            {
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
            // The scheme is remembered before init_scheme_guid fills m_choose_guid.
            last_scheme2 = m_plan.MyScheme;
            m_plan.init_scheme_guid();

            // GUID slots are 2 audio, 1 gaming, 0 high, and an empty GUID disables that button.
            // These checks run after the replayed clicks above, so a scheme can be applied and
            // still have its button disabled.
            if (m_plan.m_choose_guid[2] == Guid.Empty)
            {
                power_audio.IsEnabled = false;
            }

            if (m_plan.m_choose_guid[1] == Guid.Empty)
            {
                power_gaming.IsEnabled = false;
            }

            if (m_plan.m_choose_guid[0] == Guid.Empty)
            {
                power_high.IsEnabled = false;
            }

            u32DefaultValue = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.OEMMODE);
            // OEM mode happens once: the flag is cleared right away, then the plan is forced to
            // gaming in both the registry and m_plan before the refresh below.
            if (u32DefaultValue == 1)
            {
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.OEMMODE, 0);

                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.GAMING);
                m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;

                // The LED policy value is read only for the log line.
                uint module = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.LED_POLICY);
                MyDebug.show(string.Format("=========== Module_value : {0} ============", module));

                // Marks the LED page as entered for the first time; module LEDs are switched on
                // only when the keyboard has LEDs.
                IsFirstInLEDCtrlPage = true;
                if (IsNonKeyboardLED == false)
                {
                    LEDModuleControl(true);
                }
            }            
            // First refresh applies the scheme chosen so far, before the adapter rules below can
            // change it.
            refresh_power_plan();

            // Check Adapter and adjust mode
            PowerLineStatusCheck();
            // A Type-C adapter forces the audio scheme and disables gaming and high, overriding
            // both the saved and the OEM choice; PowerLineStatusCheck runs first so IsOnDCMode is
            // current for the other branch.
            IsTypeCAdapterIn = DetectAdapterStatus();
            if (IsTypeCAdapterIn)
            {
                power_audio.IsChecked = true;
                power_audio_click_func();
                power_gaming.IsEnabled = false;
                power_high.IsEnabled = false;
            }
            else
            {
                // A scheme without a GUID stays disabled, and on battery PowerLineStatusCheck
                // left both disabled.
                power_gaming.IsEnabled = !IsOnDCMode && m_plan.m_choose_guid[1] != Guid.Empty;
                // Example: on AC power with GUID slot 0 empty, gaming is enabled while high stays
                // disabled.
                power_high.IsEnabled = !IsOnDCMode && m_plan.m_choose_guid[0] != Guid.Empty;
            }
           
            // Second refresh applies any scheme change made by the adapter branch.
            refresh_power_plan();

            // Three-fan hardware selects the three-fan status tab, otherwise the two-fan tab is
            // shown.
            if (IsSupport3Fan)
            {
                TabFanStatus.SelectedItem = TabFanStatus_3Fan;
            }
            else
            {
                TabFanStatus.SelectedItem = TabFanStatus_2Fan;
            }

            refresh_info();
            dt_end = DateTime.Now;
            d_time = dt_end.Subtract(dt_start);
            // Elapsed milliseconds are divided by 1000 and printed with three decimals, so 1234 ms
            // logs as 1.234s; GPU setup and WMI monitoring below are not counted.
            MyDebug.show($@"Loading time cost {d_time.TotalMilliseconds / 1000:0.000}s");
            
            // Shown only once the window is set up, and as a single message: the last error
            // stored.
            if (StrException != "")
            {
                MyMessageBox(StrException, MessageBoxImage.Error);
            }

            InitialGPUSetting();
            // First-time loads start WMI ACPI monitoring; otherwise the existing monitor is
            // restarted, and the alpha monitor restarts only when keyboard LEDs exist.
            if (IsStartToHook == false)
            {
                MyDebug.show("--------- MonitorWMIACPIEvent ---------");
                MonitorWMIACPIEvent();

            }
            else
            {
                MyDebug.show("--------- RestartMonitorWMIEvent ---------");
                RestartMonitorWMIEvent();
                if (!IsNonKeyboardLED)
                {
                    MonitorAlpha();
                }
            }

            MyDebug.show("Window_Loaded--");
        }
        #endregion
    }
}
