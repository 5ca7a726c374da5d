/*
 * Runs as a hidden tray form that bridges firmware events and the ControlCenter UI. It watches
 * GMC_WMIEvent in root\wmi for backlight, HDMI, adapter, camera and hot key events, applies power
 * plans as the AC/battery state changes, and runs user fan curves on a five-second timer. Every
 * firmware call goes through the static _WMI.data block: clear it, set a0 to GET or SET and a1 to
 * a code, fill arguments, call ACPIPerformSMI, then read results back from the same fields. A
 * named mutex keeps one daemon running. The registry value CONTROLCENTER_CLOSE works as a
 * handshake that pauses monitoring (QUIT) or resumes it (START), and the daemon resets it to
 * NORMAL after each one.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Management;
using Microsoft.Win32;
using ControlCenterSpace;
using ControlCenterSpace.BIOS;

namespace ControlCenterDaemon
{
    public partial class ControlCenterDaemon : Form
    {
        //member variable
        const UInt32 WM_CLOSE = 0x0010;
        const UInt32 WM_USER = 0x7fff;
        //0x7004 is CC official message ID
        const UInt32 WM_SHOWWINDOW = 0x18;
        /// <summary>
        /// Shared by every firmware read and write in this class. It is static, and results come
        /// back in the same fields that carried the request, so two calls that overlap would mix
        /// their arguments and results.
        /// </summary>
        private static MyWmiBase _WMI = new MyWmiBase();
        private static MySwitchHWFunc _HWDevice = new MySwitchHWFunc();
        private static MyGPUFunc _GPU = new MyGPUFunc();
        /// <summary>
        /// IDs passed to SetEventStatus. Each one selects which argument field (a2, a3 or a4)
        /// carries the value that clears that hot key event.
        /// </summary>
        public enum HotKey : int
        {
            PerformanceKey = 2,
            ControlCenterKey = 3,
            CameraHotKey = 4,
        }
        private MySpecialFunc m_special_func = new MySpecialFunc();

        private MyArgument m_argu;
        private NotifyIcon m_tray;
        private ContextMenu m_menu;

        NVGPU NV = new NVGPU();
        bool IsSupportDDS;                  //if is supported DDS mode
        bool IsSupportHSR;                  //if is supported HSR mode
        /// <summary>
        /// Filled from a5 of the hardware info call. Zero means camera events are unsupported.
        /// After a handled camera event it holds the last state byte, so a repeated state is
        /// ignored.
        /// </summary>
        UInt32 CameraStatus;
        UInt32 DisplayStatus;
        UInt32 HDMIStatus;
        bool IsSupporUserFan;               //if is supported user fan mode
        bool IsSupport3Fan;
        bool IsTypeCAdapterIn;
        Boolean tray_exit_flag;
        /// <summary>
        /// 0xff is the "not yet seen" mark. After the first event it tracks byte 0 of the last
        /// event whose byte 0 changed, and ParseWMIEventData dispatches hot key events only while
        /// byte 0 still matches it.
        /// </summary>
        Byte Event_Alpha = 0xff;
        /// <summary>
        /// Static flag that FormClosed reads to decide whether to call NV.ReleaseDLL. Only
        /// InitialNVDLL sets it.
        /// </summary>
        private static bool IsGPUInitFail = false;
        /// <summary>
        /// Latest temperatures from the firmware, stored as bytes. MonitorAndControlFan raises any
        /// value under 30 to 30 in place.
        /// </summary>
        private static byte CPUTemperature = 0x00;
        private static byte GPUTemperature = 0x00;
        private static byte SysTemperature = 0x00;
        String RegEventPath = String.Empty;

        /// <summary>
        /// Holds the named single-instance mutex for the life of the first daemon. It is created
        /// with initial ownership, so any later process sees createdNew as false.
        /// </summary>
        System.Threading.Mutex appMutex;
        /// <summary>
        /// A WPF DispatcherTimer, so its ticks run on the dispatcher of the thread that created
        /// this form rather than on a pool thread.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer2 = new System.Windows.Threading.DispatcherTimer();

        //WMI Namespace for bind
        const string WMIACPINamespace = "root\\wmi";
        //WMI Event Class for bind
        const string WMIACPIEventClass = "GMC_WMIEvent";

        //length of the CW stripped stream
        const int evBytesLength = 32;

        //Watchers for bind
        ManagementEventWatcher watcher_acpi;

        //flag about whether hook WMIACPIEvent succeeded. used in Window_Closed
        public Boolean IsStartToHook = false;

        //Watchers for registry
        ManagementEventWatcher watcher_registry;

        /// <summary>
        /// Read from the registry in SetInitialFanControl. GetHardwareInformation runs the fan
        /// curve only while this is true.
        /// </summary>
        Boolean IsUserFanEnabled;

        //Default temperature
        int[] Default_Temperature = new int[] { 30, 40, 50, 60, 70, 80, 90, 100 };
        /// <summary>
        /// Fan percentages for the eight temperature bands whose lower bounds are in
        /// Default_Temperature. Index i applies from Default_Temperature[i] up to 9 degrees above
        /// it, so 57 °C uses index 2 (the 50 band).
        /// </summary>
        int[] CPUFanPercent = new int[8];
        int[] GPUFanPercent = new int[8];
        int[] SYSFanPercent = new int[8];

        //Current CPU/GPU temperature
        int NewCPUSettingTemp = 0x00;
        int NewGPUSettingTemp = 0x00;
        int NewSYSSettingTemp = 0x00;
        /// <summary>
        /// Band index chosen at the last write for each fan. SetFanSpeedWMI always sends all three,
        /// so a fan whose temperature did not change is sent its previous band again.
        /// </summary>
        int Array_CPU_Num = 0x00;
        int Array_GPU_Num = 0x00;
        int Array_SYS_Num = 0x00;
        /// <summary>
        /// Reset at the start of every MonitorAndControlFan call. A true flag means that fan found
        /// a new band setting in this pass.
        /// </summary>
        bool IsResetCPU = false;
        bool IsResetGPU = false;
        bool IsResetSYS = false;

        //Flag about if on DC mode
        public Boolean IsOnDCMode;
        /// <summary>
        /// Set when the support level from firmware is at least SUPPORT_PLATFORM_POWER_MODE.
        /// refresh_power_plan sends SET_SYSTEM_POWER_MODE only when this is true.
        /// </summary>
        Boolean IsNewPowerMode;
        /// <summary>
        /// Gates SystemEvents_PowerModeChanged. It is true only while the daemon monitors on its
        /// own, and ExecuteControlCenter clears it before the UI starts.
        /// </summary>
        Boolean IsMonitorPowerPlan;

        /// <summary>
        /// Holds the chosen scheme. refresh_power_plan turns it into the firmware power mode
        /// number.
        /// </summary>
        MyPowerPlan m_plan = new MyPowerPlan();

        #region simport
        //Get the main window statue from system by Interop
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr PostMessage(UInt32 hWnd, UInt32 Msg, UInt32 wParam, UInt32 lParam);
        #endregion

        /// <summary>
        /// Parses the command line first, because the close request and the single-instance check
        /// both decide whether this process should keep running. When another daemon already holds
        /// the mutex, the path ends by writing QUIT and launching the UI, so a second start opens
        /// the interface instead of running a second monitor.
        /// </summary>
        public ControlCenterDaemon()
        {
            //Initial Interface
            InitializeComponent();

            //Initial member
            m_argu = new MyArgument();
            m_argu.parse_args();

            MyDebug.show("1. Check exit program");
            // A close-program argument makes this process only ask the running daemon to close,
            // then close itself.
            if (m_argu.is_close_program == 1)
            {
                CloseApplication();
                this.Close();
                return;
            }
            MyDebug.show("2. check_reload");            
            // check_reload returns false both when another instance owns the mutex and when
            // creating the mutex threw.
            if (!check_reload())
            {
                StopMonitorWMIEvent();

                IsMonitorPowerPlan = false;                         //Don't monitor power plan

                // Written before the UI starts, so the running daemon's registry watcher sees QUIT
                // and stops its own monitoring while the UI is open.
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (UInt32)GMRegisty.CC_CLOSE.CC_CLOSE_QUIT);   //Daemon send CC close event
                ExecuteControlCenter();                             //Start ControlCenter Interface

                return;                                             //end this daemon 
            }

            MyDebug.show("3. Finish Initial");
        }

        /// <summary>
        /// Does the heavy setup after the form exists: tray icon, capability probes, camera lookup,
        /// then one of two modes. A first-time launch hides the form and monitors events and fans
        /// itself. Any other launch hides the form and hands over to the UI. Power plan setup and
        /// the registry watcher run in both modes.
        /// </summary>
        private void ControlCenterDaemon_Load(object sender, EventArgs e)
        {
            MyDebug.show(String.Format("ControlCenterDaemon_Load IsStartToHook = {0}", IsStartToHook));
            //To show in tray
            init_tray();
            GetSupportStatus();
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (UInt32)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);

            GetHardwareStatus();

            // The camera device lookup runs only when firmware reports camera support. Otherwise
            // IsFoundHWDevice stays at whatever _HWDevice starts with.
            if (CameraStatus != 0x00)
            {
                MyDebug.show("================ Window_Loaded : Camera event support ================");
                _HWDevice.FindDeviceWithIni("Camera.ini", "CAMERA");
            }
            else
            {
                MyDebug.show("================ Window_Loaded : Not support Camera event ================");
            }

            if (_HWDevice.IsFoundHWDevice)
            {
                MyDebug.show("================ Camera found ================");
            }
            else
            {
                MyDebug.show("================ Camera not found ================");
            }
            // First-time launch: hide to the tray and take over monitoring. Otherwise the UI is
            // opened at once and WMI monitoring is stopped.
            if (m_argu.is_launch_first_time == 1)
            {
                IsMonitorPowerPlan = true;                                          //Start to monitor power plan
                SystemEventMonitor(true);

                if (IsSupporUserFan)
                    SetInitialFanControl();

                MyDebug.show("------------  Hide to tray ------------ ");
                this.Hide();

                // IsStartToHook is normally false this early. The else branch covers a watcher
                // that has already been hooked, which RestartMonitorWMIEvent restarts instead of
                // building a new one.
                if (!IsStartToHook)
                {
                    MyDebug.show("--------- MonitorWMIACPIEvent ---------");
                    MonitorWMIACPIEvent();
                }
                else
                {
                    MyDebug.show("--------- RestartMonitorWMIEvent ---------");
                    RestartMonitorWMIEvent();
                }
            }
            else
            {
                MyDebug.show("------------  Stop to monitor event and open controlcenter------------ ");
                this.Hide();

                StopMonitorWMIEvent();
                ExecuteControlCenter();
            }

            m_plan.init_scheme_guid();

            //OEM mode: customized power plan starts from Gaming.
            if (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.OEMMODE) == 1)
            {
                // OEM mode overwrites the stored plan index with GAMING before
                // PowerLineStatusCheck reads it, so on AC the gaming plan is applied right away.
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.GAMING);
                m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;
            }

            // Applies the plan for the current power source. On battery this forces the audio
            // scheme without touching the stored index.
            PowerLineStatusCheck();
            IsTypeCAdapterIn = DetectAdapterStatus();

            // With a Type-C adapter attached, PowerLineStatusCheck skips the stored plan, so the
            // audio scheme is applied here instead.
            if (IsTypeCAdapterIn)
            {
                power_audio_click_func();
            }
            // Started last, so the START/QUIT handshake is only handled after the initial mode has
            // been set up.
            WatchRegistry();
        }

        /// <summary>
        /// Stops ACPI event delivery before the NVIDIA library is released, so no event handler can
        /// reach the GPU code during teardown.
        /// </summary>
        private void ControlCenterDaemon_FormClosed(object sender, FormClosedEventArgs e)
        {
            MyDebug.show("Window_Closed++");

            CloseMonitorWMIACPIEvent();

            // Release is skipped only when the last InitialNVDLL call reported a failure.
            if (!IsGPUInitFail)
                NV.ReleaseDLL();

            if (m_tray != null)
            {
                m_tray.Dispose();
            }

            MyDebug.show("Window_Closed--");
        }

        /// <summary>
        /// Asks firmware for its support level and platform type. a0 comes back as a level compared
        /// against thresholds, and a2 as a platform code. If the call fails, every flag keeps its
        /// earlier value.
        /// </summary>
        private void GetSupportStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (UInt32)MyWmiBase.get_code.GPIO_SUPPORT_STATUS;

            if (!_WMI.ACPIPerformSMI())
                return;

            // Example: a returned level equal to or above SUPPORT_PLATFORM_POWER_MODE turns on the
            // newer power mode call.
            if (_WMI.data.a0 >= (UInt32)MyWmiBase.support_status.SUPPORT_PLATFORM_POWER_MODE)
                IsNewPowerMode = true;
            else
                IsNewPowerMode = false;

            MyDebug.show(String.Format("IsNewPowerMode = {0}", IsNewPowerMode.ToString()));

            // Only the two listed platform codes have a third (system) fan. Any other code turns
            // 3-fan handling off.
            switch (_WMI.data.a2)
            {
                case (UInt32)MyWmiBase.Is_Support.Supported_For_HG_External_Display_Control_3Fan:
                case (UInt32)MyWmiBase.Is_Support.Supported_For_G_External_Display_Control_3Fan:
                    IsSupport3Fan = true;
                    break;
                default:
                    IsSupport3Fan = false;
                    break;
            }

            // This flag is only ever raised here, never cleared, so a lower level leaves an
            // earlier true in place.
            if (_WMI.data.a0 >= (uint)MyWmiBase.support_status.SUPPORT_NEW_USER_FAN)
                IsSupporUserFan = true;
        }

        /// <summary>
        /// Enforces one daemon per session through the named mutex. It returns true when this
        /// process now owns the mutex. On a duplicate it brings the existing instance forward,
        /// drops its own handle and closes.
        /// </summary>
        private Boolean check_reload()
        {
            MyDebug.show("check_reload++");
            try
            {
                bool createdNew;
                // Passing true requests initial ownership, so a second process gets createdNew
                // false for as long as the first keeps the mutex open.
                appMutex = new System.Threading.Mutex(true, "ControlCenter_NL5_tool", out createdNew);
                // Another process already created the mutex, so this process gives up its handle
                // instead of holding a second one.
                if (!createdNew)
                {
                    set_top();              //now make reloaded item to top
                    appMutex.Close();       //our object is no used
                    appMutex = null;
                    this.Close();

                    return false;           //stop to reload
                }
            }
            catch (Exception ex)
            {
                MyDebug.show(String.Format("Catch: {0}", ex));

                // An exception creating the mutex is treated like a duplicate, so the caller falls
                // back to launching the UI.
                return false;
            }
            MyDebug.show("check_reload--");

            return true;
        }

        private void set_top()
        {
            MyDebug.show("set_top++");
            m_special_func.func_set_top();
            MyDebug.show("set_top--");
        }

        /// <summary>
        /// Builds the tray icon and its menu. The menu labels come from the stored language value,
        /// matched against Windows locale IDs. Unknown values fall back to English.
        /// </summary>
        private void init_tray()
        {
            MyDebug.show(
                "+++++++++++++++++++++ init_tray +++++++++++++++++++++");
            //set_icon
            m_tray = new NotifyIcon();
            m_tray.Icon = new System.Drawing.Icon(Properties.Resources.MainTray, SystemInformation.SmallIconSize);
            m_tray.Text = "Control Center";
            //double click
            m_tray.DoubleClick += new System.EventHandler(tray_double);
            //right click
            m_menu = new ContextMenu();
            String strExit;
            String strShow;
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.LANGUAGE))
            {
                case 2052: // 中文简体
                    strExit = "离开";
                    strShow = "显示";
                    break;
                case 1028: // 中文繁体
                    strExit = "離開";
                    strShow = "顯示";
                    break;
                case 1042: // 韩文
                    strExit = "출구";
                    strShow = "보여 주다";
                    break;
                case 1049: // 俄文
                    strExit = "Выход";
                    strShow = "Показать";
                    break;
                case 1055: // 土尔其文
                    strExit = "Çıkış";
                    strShow = "Göster";
                    break;
                default:
                    strExit = "Exit";
                    strShow = "Show";
                    break;
            }
            // Each item is inserted at index 0, so the final order is reversed: Show at the top,
            // then the separator, then Exit.
            m_menu.MenuItems.Add(0, new MenuItem(strExit, new EventHandler(tray_exit)));
            m_menu.MenuItems.Add(0, new MenuItem("-"));
            m_menu.MenuItems.Add(0, new MenuItem(strShow, new EventHandler(tray_show)));
            m_tray.ContextMenu = m_menu;
            m_tray.Visible = true;
            tray_exit_flag = true;

            MyDebug.show(
                "--------------------- init_tray ---------------------");
        }

        private void tray_double(Object sender, System.EventArgs e)
        {
            tray_show(sender, e);
        }

        /// <summary>
        /// Pauses this daemon's own work before the UI opens. Stopping timer2 halts fan curve
        /// writes, and StopMonitorWMIEvent stops hot key handling and power plan monitoring. The UI
        /// can then use the same firmware calls without interference.
        /// </summary>
        private void tray_show(Object sender, System.EventArgs e)
        {
            MyDebug.show("+++++ tray_show +++++");

            // timer2 is created in its field initializer, so this check passes whenever the form
            // has been constructed.
            if (timer2 != null)
            {
                MyDebug.show("Stop Timer2");
                timer2.Stop();
            }

            StopMonitorWMIEvent();

            //Open ControlCenter UI
            ExecuteControlCenter();
        }

        /// <summary>
        /// Kills every process named ControlCenter, then closes the form, which runs FormClosed to
        /// stop the watcher and release the GPU library.
        /// </summary>
        private void tray_exit(Object sender, System.EventArgs e)
        {
            MyDebug.show("tray_exit");

            //Terminate ControlCenter Application
            TerminateProcess("ControlCenter");
            this.Close();
            tray_exit_flag = true;
            MyDebug.show("+++++ tray_exit +++++");
            if (timer2 != null)
            {
                MyDebug.show("Stop Timer2");
                timer2.Stop();
            }
        }

        /// <summary>
        /// Launches ControlCenter.exe through the shell with the daemon's current directory as its
        /// working directory. Power plan monitoring is cleared first, so plan changes the UI makes
        /// are not also handled here.
        /// </summary>
        private void ExecuteControlCenter()
        {
            //Dont monitor power plan
            IsMonitorPowerPlan = false;

            String filename = "ControlCenter.exe";
            String strTargetPath = System.IO.Directory.GetCurrentDirectory();

            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.CreateNoWindow = false;
            process.StartInfo.FileName = filename;
            process.StartInfo.WorkingDirectory = strTargetPath;           //ControlCenter UI WorkingDirectory
            // UseShellExecute with the "open" verb starts the program through the shell rather
            // than creating the process directly.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.Verb = "open";
            process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            process.Start();

            MyDebug.show(String.Format("process.MainWindowTitle = {0}", process.MainWindowTitle));
            // Dispose only frees this Process object's handle. The started UI keeps running.
            process.Dispose();
        }

        /// <summary>
        /// Used on the close-program path. The registry watcher check matters because a process
        /// that never ran the Load setup has no watcher.
        /// </summary>
        private void CloseApplication()
        {
            MyDebug.show("CloseApplication++");
            m_special_func.func_close_window();

            // Only a running daemon has started the registry watcher.
            if (watcher_registry != null)
            {
                watcher_registry.Stop();
                watcher_registry.Dispose();
            }

            MyDebug.show("CloseApplication--");
        }

        #region wmi_acpi_event
        /// <summary>
        /// Subscribes to GMC_WMIEvent so HandleWMIACPIEvent receives each firmware event.
        /// IsStartToHook keeps it to one active watcher. A ManagementException is logged and
        /// swallowed, leaving the daemon running without events.
        /// </summary>
        private void MonitorWMIACPIEvent()
        {
            MyDebug.show("+++++++++ MonitorWMIACPIEvent +++++++++");
            try
            {
                // IsStartToHook is set before the watcher is built, so a second call while already
                // hooked does nothing.
                if (IsStartToHook == false)
                {
                    IsStartToHook = true;

                    WqlEventQuery ACPIWqlEventQuery = new WqlEventQuery(WMIACPIEventClass);
                    ManagementScope ACPIManagementScope = new ManagementScope(WMIACPINamespace);

                    // The watcher that StopMonitorWMIEvent stopped is replaced, so it is disposed.
                    if (watcher_acpi != null)
                        watcher_acpi.Dispose();
                    watcher_acpi = new ManagementEventWatcher(ACPIManagementScope, ACPIWqlEventQuery);
                    watcher_acpi.EventArrived += new EventArrivedEventHandler(HandleWMIACPIEvent);  //Event arrive interrup routine
                    watcher_acpi.Start();
                }
            }
            catch (ManagementException err)
            {
                MyDebug.show("ManagementException: " +
                                err.ErrorCode.ToString() +
                                " (0x" + err.ErrorCode.ToString("X") + ")"
                );
            }

            MyDebug.show(String.Format("IsStartToHook = {0}", IsStartToHook));
            MyDebug.show("--------- MonitorWMIACPIEvent ---------");
        }

        /// <summary>
        /// ManagementEventWatcher raises EventArrived on its own thread, not the form's UI thread.
        /// EventDetail is expected to be a byte array, and any other type fails the cast and ends
        /// up in the catch.
        /// </summary>
        private void HandleWMIACPIEvent(Object sender, EventArrivedEventArgs e)
        {
            try
            {
                // The timer's fan reads and writes share _WMI's data block, so they take turns.
                lock (_WMI)
                    ParseWMIEventData((byte[])e.NewEvent["EventDetail"]);
            }
            catch (Exception exception)
            {
                MyDebug.show(String.Format("{0:X8}", exception.HResult));
            }
        }

        /// <summary>
        /// Decodes one 32-byte event. When bytes 4 to 8 are all zero, byte 0 is a keyboard
        /// brightness. Otherwise the first non-zero field among bytes 4 to 8 picks one action: HDMI
        /// (byte 4 is 1), adapter warning (byte 5 is 0x9f), camera (byte 6), performance key (byte
        /// 7) or ControlCenter key (byte 8). Those actions run only when byte 0 equals Event_Alpha.
        /// When it differs, Event_Alpha is updated and nothing else happens.
        /// </summary>
        private void ParseWMIEventData(byte[] evBytes)
        {
            MyDebug.show("++++++ Event Trigger ++++++");
            try
            {
                // Any other length is only logged, and the event is dropped.
                if (evBytesLength == evBytes.GetLength(0))
                {
                    Boolean IsBacklightEvent = true;
                    for (int i = 0; i < 9; i++)
                    {
                        MyDebug.show(String.Format("evBytes[{0}] = {1}", i, evBytes[i]));
                    }
                    // Example: bytes 4 to 8 all 0 with byte 0 = 3 is a backlight event at level 3.
                    // If byte 7 = 1, it is not a backlight event.
                    for (int i = 0; i < 5; i++)
                    {
                        if (evBytes[4 + i] != 0x00)
                            IsBacklightEvent = false;
                    }
                    // Brightness goes both to the hardware and to the saved LED settings, so the
                    // stored profile matches the keyboard.
                    if (IsBacklightEvent)
                    {
                        // The first brightness value seen sets the reference byte. Later values
                        // only change Event_Alpha through the mismatch branch below.
                        if (Event_Alpha == 0xff)
                            Event_Alpha = evBytes[0x00];

                        MyDebug.show("==================== Adjust keyboard backlight with event ====================");

                        m_special_func.func_backlight(evBytes[0x00]);

                        SetAlphaChangeData(evBytes[0x00]);

                    }
                    // Example: Event_Alpha = 3 and an event with byte 0 = 3 and byte 7 = 1
                    // switches the plan. The same event with byte 0 = 5 only sets Event_Alpha to
                    // 5.
                    if (Event_Alpha == evBytes[0x00])
                    {
                        // The else-if chain means only one action runs per event, checked in this
                        // byte order.
                        if (evBytes[4] == 1)
                        {
                            MyDebug.show("============  HDMI event  ============");
                            MyDebug.show(String.Format("HDMI value={0}", evBytes[4]));

                            // The HDMI event is handled only without DDS support, and only
                            // switches modes when firmware reports MS hybrid display.
                            if (IsSupportDDS == false)
                            {
                                GetDisplayStatus();
                                if (DisplayStatus == (uint)MyWmiBase.Display_Status.Display_MSHybrid)
                                {
                                    SetHybridMode();

                                    m_special_func.func_sethybridUI();
                                }
                            }
                        }
                        else if (evBytes[5] == 0x9f)                                                //9f is adapter insert data
                        {
                            MyDebug.show("===================== Adapter insert event =====================");
                            MyDebug.show(String.Format("Adapter insert event = {0}", evBytes[5]));

                            m_special_func.func_ShowAdapterWarning();
                        }
                        else if (evBytes[6] != 0x00)
                        {
                            MyDebug.show(String.Format("CameraStatus = {0:X}, evBytes[6] = {1:X}", CameraStatus, evBytes[6]));
                            // The switch only runs when firmware supports camera events and the
                            // new state differs from the stored one, so a repeated state byte is
                            // ignored.
                            if ((CameraStatus != evBytes[6]) && (CameraStatus != 0x00))
                            {
                                if (_HWDevice.IsFoundHWDevice)
                                {
                                    MyDebug.show("===================== Camera ON/OFF event =====================");
                                    MyDebug.show(String.Format("Camera ON/OFF event = {0}", evBytes[6]));
                                    switch (evBytes[6])
                                    {
                                        case 0x02:
                                            // Turn OFF
                                            MyDebug.show("Camera Event : Camera OFF");
                                            _HWDevice.SwitchDevice("Camera", _HWDevice.Device_HWID, true);
                                            // Stored only for the two known states, so an unknown
                                            // byte shows a message and does not change
                                            // CameraStatus.
                                            CameraStatus = evBytes[6];
                                            // Tells firmware the camera hot key event has been
                                            // handled by setting a4 in the clear request.
                                            SetEventStatus((byte)HotKey.CameraHotKey, 0x01);
                                            break;
                                        case 0x01:
                                            // Turn ON
                                            MyDebug.show("Camera Event : Camear ON");
                                            _HWDevice.SwitchDevice("Camera", _HWDevice.Device_HWID, false);
                                            CameraStatus = evBytes[6];
                                            SetEventStatus((byte)HotKey.CameraHotKey, 0x01);
                                            break;
                                        default:
                                            System.Windows.Forms.MessageBox.Show(String.Format("Camera Event : Unknow event data {0:X}",evBytes[6]));
                                            break;
                                    }
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show("Can't find tartget specific camera");
                                }
                            }
                            else if (CameraStatus == 0x00)
                            {
                                MyDebug.show("Camera Event : Not support Camear ON/OFF function");
                            }
                        }
                        else if (evBytes[0x07] != 0x00)
                        {
                            MyDebug.show("Switch performance hot key event");
                            // The performance key is ignored on battery and with a Type-C adapter,
                            // where the audio scheme stays forced.
                            if ((IsOnDCMode == false) && (IsTypeCAdapterIn == false))
                            {
                                // Steps the stored plan index down, wrapping 0 to 2. With the
                                // values noted on the cases (H 0, GAMING 1, AUDIO 2), AUDIO goes
                                // to GAMING, GAMING to H, and H back to AUDIO. An out-of-range
                                // stored value such as 7 becomes 6 and lands on the default audio
                                // branch.
                                uint planIndex = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN);
                                if (planIndex == 0)
                                    planIndex = 2;
                                else
                                    planIndex = planIndex - 1;


                                switch (planIndex)
                                {
                                    case (uint)CC_Define.POWER_PLAN_INDEX.AUDIO://2
                                        power_audio_click_func();
                                        break;
                                    case (uint)CC_Define.POWER_PLAN_INDEX.GAMING://1
                                        power_gaming_click_func();
                                        break;
                                    case (uint)CC_Define.POWER_PLAN_INDEX.H://0
                                        power_high_click_func();
                                        break;
                                    default:
                                        power_audio_click_func();
                                        break;
                                }

                                // The clear is sent only when the key actually changed the plan. A
                                // press ignored on battery leaves the event uncleared.
                                SetEventStatus((byte)HotKey.PerformanceKey, 0x01);
                            }
                        }
                        else if (evBytes[0x08] != 0x00)
                        {
                            MyDebug.show("ControlCenter hot key event");
                            // Same hand-over as the tray Show item: stop fan writes and
                            // monitoring, then open the UI.
                            if (timer2 != null)
                            {
                                MyDebug.show("Stop Timer2");
                                timer2.Stop();
                            }
                            StopMonitorWMIEvent();
                            ExecuteControlCenter();

                            //Send HotKey event status
                            SetEventStatus((byte)HotKey.ControlCenterKey, 0x01);
                        }
                    }
                    else
                    {
                        // A mismatched byte 0 only updates the reference. The next event with this
                        // byte 0 will be dispatched.
                        Event_Alpha = evBytes[0x00];
                    }
                }
                else
                {
                    MyDebug.show(String.Format("Size Error!! Currrnt data size is {0}, but default data size is {1}", evBytes.GetLength(0), evBytesLength));
                }
            }
            catch (Exception exception)
            {
                MyDebug.show(String.Format("{0:X8}", exception.HResult));
            }
            MyDebug.show("----- Event Trigger -----");
        }

        /// <summary>
        /// Pauses hot key handling and power plan monitoring. The watcher is only stopped here, so
        /// RestartMonitorWMIEvent or MonitorWMIACPIEvent can bring events back later.
        /// </summary>
        public void StopMonitorWMIEvent()
        {
            MyDebug.show("StopMonitorWMIEvent");
            if (IsStartToHook == true)
            {
                MyDebug.show("xxxxxxxxxxxxxxxxxxxxxxxxxxx IsStartToHook == true xxxxxxxxxxxxxxxxxxxxxxxxxxx");
                // Stop keeps the watcher. The next MonitorWMIACPIEvent disposes it before it makes
                // a new one.
                watcher_acpi.Stop();
                IsStartToHook = false;
            }
            else
            {
                // Power plan monitoring is cleared directly only when no watcher was active.
                IsMonitorPowerPlan = false;
                MyDebug.show("xxxxxxxxxxxxxxxxxxxxxxxxxxx IsStartToHook == false xxxxxxxxxxxxxxxxxxxxxxxxxxx");
            }

            // Always unsubscribes from PowerModeChanged, whether or not a watcher was running.
            SystemEventMonitor(false);            
        }

        /// <summary>
        /// Resumes event delivery. A watcher still marked as hooked is restarted as it is.
        /// Otherwise fan control is set up again and a new watcher is created.
        /// </summary>
        public void RestartMonitorWMIEvent()
        {
            MyDebug.show("RestartMonitorWMIEvent");
            MyDebug.show(String.Format("IsStartToHook = {0}", IsStartToHook));
            if (IsStartToHook == true)
            {
                watcher_acpi.Start();
            }
            else
            {
                // In this branch fan setup runs before the watcher is created, so the fan curve
                // timer is running when events resume.
                if (IsSupporUserFan)
                    SetInitialFanControl();

                MonitorWMIACPIEvent();
            }
        }

        /// <summary>
        /// Final teardown used at form close. Only a watcher still marked as hooked is disposed
        /// here.
        /// </summary>
        public void CloseMonitorWMIACPIEvent()
        {
            MyDebug.show("CloseMonitorWMIACPIEvent");
            if (IsStartToHook == true)
            {
                watcher_acpi.Dispose();
                IsStartToHook = false;
            }
        }
        #endregion


        #region CW_Registry_Event

        /// <summary>
        /// Writes one brightness into the saved settings of the active LED module. The module's
        /// stored string is loaded before the brightness is set, the three LED zones are driven,
        /// then the string is written back under the same module number.
        /// </summary>
        public void SetAlphaChangeData(int value)
        {
            MyDebug.show("SetAlphaChangeData++");
            //get the keyboard mode statue stream 
            byte ledModule = (byte)GMRegisty.GetRegLEDModule();
            MY_DATA_LED_GROUP ctrl = new MY_DATA_LED_GROUP();

            // Loading the stored string first keeps the module's other saved settings when the
            // brightness is written back.
            ctrl.str_format = GMRegisty.GetRegistryStr(ledModule);

            ctrl.keyboard_brightness = value;

            ctrl.wmi_led_control(LEDCtrl.REG_LED.LED1);
            ctrl.wmi_led_control(LEDCtrl.REG_LED.LED2);
            ctrl.wmi_led_control(LEDCtrl.REG_LED.LED3);

            GMRegisty.SetRegistryStr(ledModule, ctrl.str_format);

            MyDebug.show("SetAlphaChangeData--");
        }

        /// <summary>
        /// Tells firmware a hot key event has been handled. Each ID writes EventData into its own
        /// field, and the other fields stay zero from clear. An unknown ID sends a request with all
        /// three fields zero.
        /// </summary>
        public void SetEventStatus(byte EventID, byte EventData)
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;
            _WMI.data.a1 = (UInt32)MyWmiBase.set_code.SET_CLEAR_WMI_EVENT;

            if (EventID == (byte)HotKey.PerformanceKey)
            {
                _WMI.data.a2 = EventData;
                MyDebug.show(String.Format("Clear performance mode hot key event {0}", _WMI.data.a2));
            }
            else if (EventID == (byte)HotKey.ControlCenterKey)
            {
                _WMI.data.a3 = EventData;
                MyDebug.show(String.Format("Clear ControlCenter hot key event {0}", _WMI.data.a3));
            }
            else if (EventID == (byte)HotKey.CameraHotKey)
            {
                _WMI.data.a4 = EventData;
                MyDebug.show(String.Format("Clear Camera hot key event {0}", _WMI.data.a4));
            }

            // The result is not checked. A failed clear leaves the firmware flag as it was.
            _WMI.ACPIPerformSMI();
        }

        /// <summary>
        /// Reads the current display mode into DisplayStatus and the HDMI state into HDMIStatus,
        /// and returns the initial display value from a4. On failure it returns 0 and leaves both
        /// fields unchanged.
        /// </summary>
        private UInt32 GetDisplayStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (UInt32)MyWmiBase.get_code.CTRL_CURRENT_DISPLAY_STATUS_SC_MODE;

            if (!_WMI.ACPIPerformSMI())
                return 0;

            DisplayStatus = _WMI.data.a2;
            HDMIStatus = _WMI.data.a3;
            MyDebug.show(String.Format("DisplayStatus = {0}", _WMI.data.a2));
            MyDebug.show(String.Format("HDMIStatus = {0}", _WMI.data.a3));
            MyDebug.show(String.Format("InitDisplayStatus = {0}", _WMI.data.a4));

            return _WMI.data.a4;
        }

        /// <summary>
        /// Used for the HDMI event. The GPU switch and NVIDIA library start only run when the
        /// display is MS hybrid, but the MSHybrid display control is sent either way.
        /// </summary>
        private void SetHybridMode()
        {
            MyDebug.show("+++++++++++++++++ SetHybridMode +++++++++++++++++++++");
            MyDebug.show(String.Format("DisplayStatus = {0}", DisplayStatus));
            if (DisplayStatus == (uint)MyWmiBase.Display_Status.Display_MSHybrid)
            {
                _GPU.SwitchDevice(false);

                InitialNVDLL();
            }
            SetDisplayControl((uint)MyWmiBase.Display_Ctrl.MSHybrid);
        }

        /// <summary>
        /// Starts the NVIDIA helper library and records the outcome in IsGPUInitFail. Return 0 is
        /// success, and codes 1 and 2 get their own log lines. Any other non-zero code still counts
        /// as a failure.
        /// </summary>
        public void InitialNVDLL()
        {
            int ret = NV.InitialDLL();

            if (ret != 0)
            {
                MyDebug.show("NV.InitialDLL fail");
                IsGPUInitFail = true;
                switch (ret)
                {
                    case 0x01:
                        MyDebug.show("Please install the NVDIA VGA driver first.");
                        break;
                    case 0x02:
                        MyDebug.show("NVDIA VGA driver function error.");
                        break;
                }
            }
            else
                IsGPUInitFail = false;
        }

        /// <summary>
        /// Sets the display mode through CTRL_CURRENT_DISPLAY_STATUS_SC_MODE with the mode in a2.
        /// The result is not checked.
        /// </summary>
        private void SetDisplayControl(UInt32 DSPMode)
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;
            _WMI.data.a1 = (UInt32)MyWmiBase.set_code.CTRL_CURRENT_DISPLAY_STATUS_SC_MODE;
            _WMI.data.a2 = DSPMode;
            MyDebug.show(String.Format("Set Current display mode to {0}", _WMI.data.a2));
            _WMI.ACPIPerformSMI();
        }

        //close process
        public void TerminateProcess(String fileName)
        {
            // Drops the text after the last dot to get a process name. Example: "a.b.exe" gives
            // "a.b". "ControlCenter" has no dot, so the loop never runs and the name stays
            // "ControlCenter".
            string[] nameParts = fileName.Split('.');
            string processName = nameParts[0];
            for (int i = 1; i < nameParts.Length - 1; i++)
            {
                processName += '.';
                processName += nameParts[i];
            }
            MyDebug.show(String.Format("CurrentProcessName = {0}", processName));
            Console.WriteLine(processName);
            // GetProcessesByName expects a name without an extension. Each match is killed, and
            // zero matches does nothing.
            foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName(processName))
            {
                MyDebug.show(String.Format("Kill process {0}", processName));
                process.Kill();
            }
        }

        //Create registry watcher 
        private void WatchRegistry()
        {
            MyDebug.show("+++++++++ WatchRegistry +++++++++");
            MyDebug.show(String.Format("GMRegisty.KeyName = {0}", GMRegisty.KeyName).Replace(@"\", @"\\"));
            try
            {
                // RegistryKeyChangeEvent fires on any change under the key in HKEY_LOCAL_MACHINE.
                // Backslashes in the key path are doubled because WQL string literals treat a
                // backslash as an escape.
                watcher_registry = new ManagementEventWatcher(
                new WqlEventQuery("SELECT * FROM RegistryKeyChangeEvent WHERE Hive = 'HKEY_LOCAL_MACHINE' " +
                                              "AND KeyPath ='" + String.Format(@"{0}'", GMRegisty.KeyName).Replace(@"\", @"\\")));
                watcher_registry.EventArrived += new EventArrivedEventHandler(HandleEvent);
                watcher_registry.Start();
            }
            catch (ManagementException ex)
            {
                MyDebug.show("An error occurred: " + ex.Message);
            }
            MyDebug.show("--------- WatchRegistry ---------");
        }

        /// <summary>
        /// Handles the CONTROLCENTER_CLOSE handshake. START resumes monitoring, and QUIT pauses it.
        /// Each branch writes NORMAL back, so the next change is recognised. That write fires this
        /// handler again, and a NORMAL value matches neither branch.
        /// </summary>
        private void HandleEvent(Object sender, EventArrivedEventArgs e)
        {
            if (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE) == (UInt32)GMRegisty.CC_CLOSE.CC_CLOSE_START)
            {
                MyDebug.show("++++++++++++++++++++++++ ControlCenter start event trigger ++++++++++++++++++++++++");

                IsMonitorPowerPlan = true;                  //Make those registry operation will not trigger system power plan changed event.

                // Reset to NORMAL so the same START value is not acted on again when the key next
                // changes.
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (UInt32)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);

                RestartMonitorWMIEvent();

                if (IsSupporUserFan)
                    SetInitialFanControl();

                SystemEventMonitor(true);
            }
            else if (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE) == (UInt32)GMRegisty.CC_CLOSE.CC_CLOSE_QUIT)
            {
                MyDebug.show("++++++++++++++++++++++++ ControlCenter close event trigger ------------------------");
                IsMonitorPowerPlan = false;

                // Only stops the ACPI watcher. The next START restarts it. A daemon started
                // without /1 has none.
                if (watcher_acpi != null)
                    watcher_acpi.Stop();

                // The watcher check matters because a daemon that never hooked events has no ACPI
                // watcher to stop.
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (UInt32)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);

                SystemEventMonitor(false);
            }
        }

        /// <summary>
        /// Removing with a new delegate works because delegates for the same method and target
        /// compare equal. Each true call adds one more subscription.
        /// </summary>
        private void SystemEventMonitor(Boolean IsMonitor)
        {
            if (IsMonitor)
            {
                SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            }
            else
            {
                SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            }
        }
        #endregion

        /// <summary>
        /// Reads hardware info once at load. a4 and a6 give HSR and DDS support, and a5 gives the
        /// camera state. On failure the flags keep their defaults.
        /// </summary>
        private void GetHardwareStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (UInt32)MyWmiBase.get_code.GET_HARDWARE_INFO;

            if (!_WMI.ACPIPerformSMI())
                return;

            if (_WMI.data.a4 == (uint)MyWmiBase.Display_Control.Display_HSR)
                IsSupportHSR = true;
            else
                IsSupportHSR = false;

            if (_WMI.data.a6 == (uint)MyWmiBase.Display_Control.Display_DDS)
                IsSupportDDS = true;
            else
                IsSupportDDS = false;

            CameraStatus = _WMI.data.a5;            //For Camera hotkey event.
        }

        /// <summary>
        /// Runs every five seconds with _WMI locked, so the fan reads and writes cannot interleave
        /// with an event handler's call. The system temperature is read after the CPU/GPU fan
        /// decision, so that decision uses the value from the previous tick.
        /// </summary>
        private void timer2_Tick(Object sender, System.EventArgs e)
        {
            lock (_WMI)
            {
                GetHardwareInformation();            
                if (IsSupport3Fan)
                    GetHardwareInformation2();
            }
        }

        /// <summary>
        /// Loads the active user fan profile and starts the five-second timer. With user fans
        /// disabled, nothing happens and the timer is not started here.
        /// </summary>
        public void SetInitialFanControl()
        {
            int MyFanId = 0x00;
            IsUserFanEnabled = Convert.ToBoolean(GMRegisty.GetRegistry(GMRegisty.UserFanCtrlEnableFromRegistry));
            if (IsUserFanEnabled == true)
            {
                // The stored fan profile ID picks which curve string to load. Its SYS curve lives
                // at ID + 3, so profile 1 uses stored profile 4 for the system fan.
                MyFanId = (int)GMRegisty.GetRegistry(GMRegisty.UserFanCtrlIdFromRegistry);
                String myFanData = GMRegisty.GetUserFanFromRegistry((byte)MyFanId);
                MyDebug.show(String.Format("ControlCenterDaemon SetInitialFanControl myFanData = {0}", myFanData));
                ParsingUserFanData(myFanData);
                if (IsSupport3Fan)
                {
                    myFanData = GMRegisty.GetUserFanFromRegistry((byte)(MyFanId + 3));
                    MyDebug.show(String.Format("SetInitialFanControl myFanData = {0}", myFanData));
                    ParsingUserFanData_SYS(myFanData);
                }
                // Zeroing the stored temperatures forces the next tick to write fan speeds even if
                // the temperature has not changed.
                InitFanValue();

                // Each START runs this setup, so the handler is removed before it is added once.
                timer2.Tick -= new System.EventHandler(timer2_Tick);
                timer2.Tick += new System.EventHandler(timer2_Tick);
                // The interval is reset and Start is called on every setup, including one that ran
                // before.
                timer2.Interval = new System.TimeSpan(0, 0, 5);				//Timer interval
                timer2.Start();
            }
        }

        /// <summary>
        /// Parses "c0,c1,...;g0,g1,..." into the CPU and GPU percent arrays. Each curve holds at
        /// most eight values, one per band. A text value that is not a number makes Convert.ToInt32
        /// throw, and a string without ';' throws when curves[1] is read.
        /// </summary>
        public void ParsingUserFanData(String FanData)
        {
            char[] curveSeparator = { ';' };
            char[] valueSeparator = { ',' };
            string[] curves = FanData.Split(curveSeparator);

            string[] cpuPercents = curves[0].Split(valueSeparator);

            for (int i = 0; i < cpuPercents.Length; i++)
            {
                CPUFanPercent[i] = Convert.ToInt32(cpuPercents[i]);
            }

            String[] gpuPercents = curves[1].Split(valueSeparator);

            for (int i = 0; i < cpuPercents.Length; i++)
            {
                GPUFanPercent[i] = Convert.ToInt32(gpuPercents[i]);
            }
        }

        /// <summary>
        /// Reads only the first ';' segment as the system fan curve, with at most eight
        /// comma-separated values.
        /// </summary>
        public void ParsingUserFanData_SYS(String FanData)
        {
            char[] curveSeparator = { ';' };
            char[] valueSeparator = { ',' };
            string[] curves = FanData.Split(curveSeparator);

            string[] sysPercents = curves[0].Split(valueSeparator);

            for (int i = 0; i < sysPercents.Length; i++)
            {
                SYSFanPercent[i] = Convert.ToInt32(sysPercents[i]);
            }
        }

        /// <summary>
        /// Reads CPU (a2) and GPU (a3) temperatures through GPIO_GET_FAN_STATUS and runs the fan
        /// curve when user fans are on. It returns early without the gaming WMI interface or when
        /// the call fails.
        /// </summary>
        public void GetHardwareInformation()
        {
            if (!MyWmiBase.m_GamingWmi)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (UInt32)MyWmiBase.get_code.GPIO_GET_FAN_STATUS;

            if (!_WMI.ACPIPerformSMI())
                return;

            CPUTemperature = (byte)_WMI.data.a2;
            GPUTemperature = (byte)_WMI.data.a3;

            if (IsUserFanEnabled == true)
                MonitorAndControlFan();
        }

        /// <summary>
        /// Reads the system temperature from a2 of the 3-fan speed call. MonitorAndControlFan uses
        /// it on the next tick.
        /// </summary>
        public void GetHardwareInformation2()
        {
            if (!MyWmiBase.m_GamingWmi)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (UInt32)MyWmiBase.get_code.CTRL_GMODE_GPIO_GET_FAN_SPEED_3_FAN;

            if (!_WMI.ACPIPerformSMI())
                return;

            SysTemperature = (byte)_WMI.data.a2;
        }

        /// <summary>
        /// A stored temperature of zero marks "nothing written yet". Readings are raised to at
        /// least 30 before they are stored, so zero never comes back after the first write.
        /// </summary>
        public void InitFanValue()
        {
            NewCPUSettingTemp = 0x00;
            NewGPUSettingTemp = 0x00;
            NewSYSSettingTemp = 0x00;
            Array_CPU_Num = 0x00;
            Array_GPU_Num = 0x00;
            Array_SYS_Num = 0x00;
        }

        /// <summary>
        /// For each fan, finds the band i where Default_Temperature[i] &lt;= T &lt;
        /// Default_Temperature[i] + 10, and marks it for a write on the first run or when T differs
        /// from the last written reading. Example: CPU 57 after a last write at 55 picks band 2 and
        /// writes again. A reading of 110 or more matches no band and changes nothing.
        /// </summary>
        public void MonitorAndControlFan()
        {
            IsResetCPU = false;
            IsResetGPU = false;
            IsResetSYS = false;

            MyDebug.show(String.Format("CPUTemperature = {0}", CPUTemperature));
            MyDebug.show(String.Format("GPUTemperature = {0}", GPUTemperature));

            // Clamping to 30 keeps every reading inside the first band, so a cold sensor or a 0
            // reading still maps to index 0.
            if (CPUTemperature < 30)
                CPUTemperature = 30;
            //CPU Fan
            for (int i = 0; i < Default_Temperature.Length; i++)
            {
                if ((CPUTemperature >= Default_Temperature[i]) && ((CPUTemperature - Default_Temperature[i]) < 10))
                {
                    // The stored value is the raw reading, not the band, so 57 followed by 58
                    // triggers another write with the same band percent.
                    if (NewCPUSettingTemp == 0x00)                  //Execute only once at the first time.
                    {
                        IsResetCPU = true;
                    }
                    else if (NewCPUSettingTemp != CPUTemperature)   //Execute only when condition is match.
                    {
                        IsResetCPU = true;
                    }
                }

                // Only a marked band stops the loop. When the matching band is not marked, the
                // loop runs on and no later band can match.
                if (IsResetCPU == true)
                {
                    NewCPUSettingTemp = CPUTemperature;
                    Array_CPU_Num = i;
                    break;
                }
            }
            //GPU Fan
            if (GPUTemperature < 30)
                GPUTemperature = 30;

            for (int i = 0; i < Default_Temperature.Length; i++)
            {
                if ((GPUTemperature >= Default_Temperature[i]) && ((GPUTemperature - Default_Temperature[i]) < 10))
                {
                    if (NewGPUSettingTemp == 0x00)              //Execute only once at the first time.
                    {
                        IsResetGPU = true;
                    }
                    else if (NewGPUSettingTemp != GPUTemperature)       //Execute only when condition is match.
                    {
                        IsResetGPU = true;
                    }
                }

                if (IsResetGPU)
                {
                    NewGPUSettingTemp = GPUTemperature;
                    Array_GPU_Num = i;
                    break;
                }
            }

            //System Fan
            if (IsSupport3Fan)
            {
                if (SysTemperature < 30)
                    SysTemperature = 30;

                for (int i = 0; i < Default_Temperature.Length; i++)
                {
                    if ((SysTemperature >= Default_Temperature[i]) && ((SysTemperature - Default_Temperature[i]) < 10))
                    {
                        if (NewSYSSettingTemp == 0x00)              //Execute only once at the first time.
                        {
                            IsResetSYS = true;
                        }
                        else if (NewSYSSettingTemp != SysTemperature)       //Execute only when condition is match.
                        {
                            IsResetSYS = true;
                        }
                    }

                    if (IsResetSYS)
                    {
                        NewSYSSettingTemp = SysTemperature;
                        Array_SYS_Num = i;
                        break;
                    }
                }
            }

            // One firmware write carries all three fans, so a change on any one fan resends the
            // others at their last band.
            if (IsResetCPU == true || IsResetGPU == true || IsResetSYS == true)
            {
                if (IsSupport3Fan)
                {
                    MyDebug.show(String.Format("New SYS setting temp = {0}", NewSYSSettingTemp));
                    SetFanSpeedWMI((byte)CPUFanPercent[Array_CPU_Num], (byte)GPUFanPercent[Array_GPU_Num], (byte)SYSFanPercent[Array_SYS_Num]);
                }
                else
                    SetFanSpeedWMI((byte)CPUFanPercent[Array_CPU_Num], (byte)GPUFanPercent[Array_GPU_Num], 0xFF); //0xFF == don't control SYS Fan
            }
        }

        /// <summary>
        /// Sends three fan percentages in one SET_GPIO_SET_FAN_SPEED call: a2 CPU, a3 GPU, a4
        /// system. Values are cut to bytes by the caller.
        /// </summary>
        public void SetFanSpeedWMI(byte CPU_Temp_speed, byte GPU_Temp_speed, byte SYS_Temp_speed)
        {
            MyDebug.show("+++++ ControlCenterDaemon SetFanSpeedWMI +++++");
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;
            _WMI.data.a1 = (uint)MyWmiBase.set_code.SET_GPIO_SET_FAN_SPEED;
            _WMI.data.a2 = CPU_Temp_speed;
            _WMI.data.a3 = GPU_Temp_speed;
            _WMI.data.a4 = SYS_Temp_speed;

            MyDebug.show(String.Format("New CPU speed = {0}", CPU_Temp_speed));
            MyDebug.show(String.Format("New GPU speed = {0}", GPU_Temp_speed));
            MyDebug.show(String.Format("New SYS speed = {0}", SYS_Temp_speed));

            if (!_WMI.ACPIPerformSMI())
                return;

            MyDebug.show("----- ControlCenterDaemon SetFanSpeedWMI -----");
        }

        /// <summary>
        /// Runs on AC/battery changes only while the daemon monitors on its own, then reapplies the
        /// plan for the new power source.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            // Other modes such as Suspend and Resume are ignored.
            if (e.Mode == Microsoft.Win32.PowerModes.StatusChange)
            {
                if (IsMonitorPowerPlan)
                {
                    MyDebug.show("+++++++++++ IsMonitorPowerPlan = true +++++++++++");
                }
                else
                {
                    MyDebug.show("----------- IsMonitorPowerPlan = false -----------");
                }

                if (IsMonitorPowerPlan)
                    PowerLineStatusCheck();
            }
        }

        //PowerLineStatus is an enumeration that indicates the AC power status.
        // Members
        // Name 	      Description
        // Offline	          The system is powered by a battery.
        // Online	          The system is powered by an AC charger.
        // Unknown	          The power status is unknown.
        // Reference: https://msdn.microsoft.com/en-us/library/system.windows.forms.powerlinestatus%28v=vs.110%29.aspx
        public void PowerLineStatusCheck()
        {
            // Only Offline counts as battery. Online and Unknown both take the AC path.
            if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Offline)
            {
                MyDebug.show("System.Windows.Forms.PowerLineStatus.Offline");
                IsOnDCMode = true;
                power_audio_click_func();
            }
            else
            {
                MyDebug.show("System.Windows.Forms.PowerLineStatus.online");
                IsOnDCMode = false;

                // The adapter state is read again on every AC check, and the performance hot key
                // also reads this field.
                IsTypeCAdapterIn = DetectAdapterStatus();
                MyDebug.show(String.Format("IsTypeCAdapterIn = {0}", IsTypeCAdapterIn));
                // With a Type-C adapter nothing is applied here, so the scheme already set stays
                // in place.
                if (IsTypeCAdapterIn == false)
                {
                    // Applies the stored plan index. A value outside the three known cases falls
                    // back to audio.
                    UInt32 planIndex = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN);
                    switch (planIndex)
                    {
                        case (uint)CC_Define.POWER_PLAN_INDEX.AUDIO: //2
                            power_audio_click_func();
                            break;
                        case (uint)CC_Define.POWER_PLAN_INDEX.GAMING://1
                            power_gaming_click_func();
                            break;
                        case (uint)CC_Define.POWER_PLAN_INDEX.H://0
                            power_high_click_func();
                            break;
                        default:
                            power_audio_click_func();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// On battery the audio scheme is applied without saving index AUDIO, so the user's stored
        /// plan comes back when AC returns.
        /// </summary>
        public void power_audio_click_func()
        {
            MyDebug.show("++++++++ power_audio_click_func ++++++++");

            if (IsOnDCMode == false)
            {
                GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.AUDIO);
            }

            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO;
            refresh_power_plan();

            MyDebug.show("-------- power_audio_click_func --------");
        }

        /// <summary>
        /// Always saves the GAMING index. Callers only reach this on AC.
        /// </summary>
        private void power_gaming_click_func()
        {
            MyDebug.show("++++++++ power_gaming_click_func ++++++++");

            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.GAMING);

            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING;
            refresh_power_plan();

            MyDebug.show("-------- power_gaming_click_func --------");
        }

        /// <summary>
        /// Always saves the H index before applying it.
        /// </summary>
        private void power_high_click_func()
        {
            MyDebug.show("++++++++ power_high_click_func ++++++++");

            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.H);

            m_plan.MyScheme = MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H;
            refresh_power_plan();

            MyDebug.show("-------- power_high_click_func --------");
        }

        /// <summary>
        /// Turns the selected scheme into a firmware power mode: audio 2, gaming 1, H 0. A scheme
        /// outside these three leaves 0. Firmware only receives it when the platform supports the
        /// newer power mode call.
        /// </summary>
        private void refresh_power_plan()
        {
            MyDebug.show("power_plan_changed++");
            UInt32 power_mode = 0;
            switch (m_plan.MyScheme)
            {
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_AUDIO:
                    power_mode = 2;
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_H:
                    power_mode = 0;
                    break;
                case MyPowerPlan.SCHEME_SELECT.CHOOSE_CUS_GAMING:
                    power_mode = 1;
                    break;
            }
            if (IsNewPowerMode)
                SetPowerMode(power_mode);

            MyDebug.show("power_plan_changed--");
        }

        /// <summary>
        /// Sends the mode in a2 with SET_SYSTEM_POWER_MODE. Without the gaming WMI interface it
        /// returns before touching _WMI.
        /// </summary>
        public void SetPowerMode(uint u32Mode)
        {
            if (!MyWmiBase.m_GamingWmi)
                return;

            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;
            _WMI.data.a1 = (uint)MyWmiBase.set_code.SET_SYSTEM_POWER_MODE;
            _WMI.data.a2 = u32Mode;
            MyDebug.show(String.Format("=================== ControlCenterDaemon u32Mode = {0} ===================", u32Mode));

            _WMI.ACPIPerformSMI();
        }

        /// <summary>
        /// Reads the thermal table defaults and treats a4 = 1 as a Type-C adapter being present. A
        /// failed call counts as no adapter.
        /// </summary>
        public bool DetectAdapterStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (uint)MyWmiBase.get_code.GET_THERMAL_TABLE_DEFAULT;

            if (!_WMI.ACPIPerformSMI())
                return false;

            if(_WMI.data.a4 == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
