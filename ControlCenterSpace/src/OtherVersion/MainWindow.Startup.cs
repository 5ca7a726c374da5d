/*
 * A WPF window class that sets up the app in its constructor and holds the state the rest of the
 * window uses. The constructor hooks power-mode changes and parses launch arguments. It then
 * either closes the app, installs or uninstalls the power plan and stops, or runs the full
 * startup: NVML copy, screen scaling, WMI setup and keyboard-hook handlers. Later steps run only
 * if the earlier checks pass, and MainWindow_ok is set only at the end of the full path. The
 * fields hold shared state for the fan-curve graph, GPU clock offset monitoring, LED lighting, the
 * tray icon and macro key recording.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Runtime.InteropServices;

using System.IO;
using System.Media;
using System.Windows.Interop;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Timers;
using System.Resources;

using Microsoft.Windows.Themes;
using System.Net.Sockets;
using System.Windows.Markup;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Management;
using System.Windows.Forms;
using NavigatorDataSubscriberNameSpace;
using System.Diagnostics.Eventing.Reader;
using System.Security.Principal;

using ControlCenterSpace.Module;
using ControlCenterSpace.BIOS;
using System.Drawing.Text;


namespace ControlCenterSpace
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 SendMessage with handle-sized parameters; the int-typed overload further down
        /// binds the same user32 export.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// PostMessage queues the message and returns without waiting, unlike SendMessage; both
        /// overloads map to the same user32 entry point and differ only in parameter types.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr PostMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr PostMessage(uint hWnd, uint Msg, uint wParam, uint lParam);
        


        /// <summary>
        /// NV starts as null, so it must be assigned before InitialNVDLL runs or that call throws
        /// NullReferenceException.
        /// </summary>
        NVGPU NV;
        MemUsage _Mem;
        CPUOC OC;
        DiskUsage _Disk;

        private DispatcherTimer timer2 = new DispatcherTimer();

        private DispatcherTimer timer_slider1;
        private UInt32 ModelSKUID = new UInt32();
        private UInt32 DisplayStatus;
        private UInt32 HDMIStatus;
        private UInt32 InitDisplayStatus;

        private MyArgument m_argu = new MyArgument();

        private bool MainWindow_ok = false;
        public bool IsHaveTrunkLED = true;
        public bool IsHaveLogoLED = true;
        private bool IsNewPowerMode = false;        // true: using new power mode; false using old power mode, e.g. performance, balance, power saving. determined by "get_flag_versions()"


        private bool IsSupportDDS = false;       // True: support; False: not support(BIOS_Check)


        //Add for 2022 Intel HSR / DDS feature
        private UInt32 CameraStatus = 0;            // 0=connect outside, -1=disable outside or internal
        private bool IsSupportHSR = true;           //Here is used for fail safe (not support HSR if BIOS call funcion is fail) 
                                                    //True: support, False: not support(BIOS_Check)

        private bool HotKey_Performance = false;
        private bool HotKey_ControlCenter = false;
        private bool IsNewVGAMode = false;           //Altered Intel HSR using / Nvidia DDS using(IsNewVGAMode=false) 
        private uint HSRStatus = 0;
        private bool IsTypeCAdapterIn = false;
        //Indicate type of Keyboard 2022/4/12
        private bool IsNonRGBKeyboard = false;
        private bool IsSingleZoneLED = false;        //[NL51003802],[NLA003032]일 경우 Cherry Device 사용하되 RGB은 Single Zone으로 사용 하기 때문
        private bool IsSupportMarcoKey = false;
        private bool IsMarcoKeyEnabled = false;

        private String sStart;
        private String sStop;
        private String sSaveOK;
        private String sResetOK;

        private bool m_init_okay;
        private uint u32DefaultValue;
        private byte CurrentZone = 5;
        private string strDefaultLEDCustomer = string.Empty;
        private MyScreenScale m_screen_scale = new MyScreenScale();
        private string str_RPM = "";
        private MyPowerRegister m_power = new MyPowerRegister();
        private MySpecialFunc m_special_func = new MySpecialFunc();
        private MyPowerPlan m_plan = new MyPowerPlan();
        /// <summary>
        /// Starts as CHOOSE_UNKNOWN until a real scheme is recorded into it.
        /// </summary>
        private MyPowerPlan.SCHEME_SELECT last_scheme2 = MyPowerPlan.SCHEME_SELECT.CHOOSE_UNKNOWN;

        public MainWindow()
        {
            MyDebug.show("MainWindow++");
            InitializeComponent();
            // Subscribed before any argument check, so the handler is attached on every path,
            // including the close and install paths. SystemEvents is static and keeps the window
            // referenced while subscribed.
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);

            // read argument from the running trigger
            m_argu = new MyArgument();
            // parse_args fills the is_close_program, is_install and is_uninstall flags tested
            // below.
            m_argu.parse_args();

            // if the argument is close app, then close it and ends program
            MyDebug.show("1. Check exit program");
            // The close path returns at once, so no later setup runs and MainWindow_ok stays
            // false.
            if(m_argu.is_close_program == 1)
            {
                CloseApplication();
                return;
            }
            else
            {
                MyDebug.show("NLZ argument");
                MyDebug.show("2. check_reload");
                // If check_reload returns false, the constructor ends here with the window only
                // partly set up.
                if (!check_reload())
                    return;

                MyDebug.show("3. check special argument - install");
                if (m_argu.is_install == 1)
                {
                    // Language strings are loaded only on the install path; the uninstall path
                    // below goes straight to uninstall_power_plan.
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
                // A failed NVML copy ends construction before scaling, WMI setup and keyboard-hook
                // wiring.
                if (!GMRegisty.CopyNVMLProcess())
                    return;
                MyDebug.show("--------------- 5. check NVML ---------------");


                // support different size
                MyScreenScale.init(this.Width, this.Height);
                // Both the static and the instance scaler are seeded with the design-time Width
                // and Height before resolution_changed computes the new size.
                m_screen_scale.init1(this.Width, this.Height);

                // w and h must be assigned before being passed by ref; resolution_changed writes
                // the scaled size into them, and that size replaces the window size.
                double w = 0;
                double h = 0;
                m_screen_scale.resolution_changed(ref w, ref h);
                this.Width = w;
                this.Height = h;


                MyDebug.show("MyWmiBase.Init()");
                // A WMI setup failure is only logged, and construction continues.
                if (!MyWmiBase.Init())
                {
                    MyDebug.show("WMI fail.");
                }

                

                // Set only after every early return has been passed, so false means the
                // constructor left early.
                MainWindow_ok = true;

                // The hook gets its back-reference to this window before the key handlers are
                // attached.
                keyboardHook.m_MainWindow = this;
                keyboardHook.eventKeyDown += new RawKeyEventHandler(KeyboardHook_KeyDown);
                keyboardHook.eventKeyUp += new RawKeyEventHandler(KeyboardHook_KeyUp);

                MyDebug.show("MainWindow--");
            }            
        }

        




        private System.Threading.Mutex appMutex = null;
        /// <summary>
        /// NV.InitialDLL returns 0 on success, which clears IsGPUInitFail. Any nonzero code sets
        /// IsGPUInitFail. Codes 1 and 2 also log a message; other codes log only the generic
        /// failure line.
        /// </summary>
        public void InitialNVDLL()
        {
            int bResult = NV.InitialDLL();
            if (bResult != 0)
            {
                MyDebug.show("NV.InitialDLL fail");
                IsGPUInitFail = true;

                switch (bResult)
                {
                    case 1:
                        MyDebug.show("Please install the NVDIA VGA driver first.");
                        break;

                    case 2:
                        MyDebug.show("NVDIA VGA driver function error.");
                        break;
                }

            }
            else
            {
                // check initial process is ok or not
                IsGPUInitFail = false;
                return;
            }
        }


        // tray
        private NotifyIcon m_tray;
        private System.Windows.Forms.ContextMenu m_menu;
        /// <summary>
        /// Standard Windows message codes: WM_CLOSE asks a window to close, and WM_SHOWWINDOW
        /// reports a window being shown or hidden.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private const uint WM_USER = 0x7FFF;
        private const uint WM_SHOWWINDOW = 0x0018;
        private bool tray_exit_flag = false;

        private int m_slider1_ready = 0;
        private double GPUClock;
        public bool IsStartToHook = false;

        public bool IsOnDCMode = false;
        public bool IsDefaultUseKeyboard = false;
        public bool IsVeldabexUnit = false;
        public bool NotIxridexUnit = false;
        public bool IsNonKeyboardLED = false;
        public bool IsBlockBitLocker = false;
        private bool IsLEDWizardCheck = false;
        

        private DispatcherTimer timer_pick;
        /// <summary>
        /// The fan strings use ';' between fan groups and ',' between points, and these arrays are
        /// the matching separator sets.
        /// </summary>
        private char[] charsToTrim = {';'};
        private char[] charsToTrimComma = { ',' };

        /// <summary>
        /// Used with ReleaseCapture and SendMessage, WM_NCLBUTTONDOWN with HT_CAPTION is the common
        /// way to make Windows treat a mouse press as a press on the title bar, which starts a
        /// window drag.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        /// <summary>
        /// Same user32 SendMessage export as the IntPtr overload above, declared with int
        /// parameters.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        private UInt32 DataArg3 = new UInt32();
        private UInt32 Data32 = new UInt32();
        private UInt32 TmpData32 = new UInt32();
        private UInt32 gpu = new UInt32();
        private byte Data8 = new byte();
        private byte _Alpha;
        private byte Event_Alpha = 255;
        private UInt32 AlphaData32 = new UInt32();
        private byte AlphaValue = new byte();
        private byte LEDModeValue = new byte();
        private TabItem last_page_item;


        private bool SelectAll_Not_Set_LED = false;

        UInt32 TmpLEDAlpha;
        UInt32 TmpRGBdata;
        string _SltAllDatastr = string.Empty;
        string ModuleLEDData = string.Empty;
        string DefValue = string.Empty;

        MY_DATA_LED_GROUP m_pick_pixel_all = new MY_DATA_LED_GROUP();

        UInt32 LogoData32 = new UInt32();
        private Boolean IsHideToTray = false;

        private Boolean IsStopMonitorTemperature;

        // page = 0 : system page
        // page = 1 : led page
        private int last_page = -1;     // last_page=-1, while controlcenter st
        private string[] SplitStr;
        private string DataStr = string.Empty;        
        private string TmpStr = string.Empty;
        private bool IsBrightMin5Percent = false;

        //semantic of constants for accessing WMIACPIFuncCN
        private const string WMIACPINamespace = @"root\wmi";
        // WMIACPIEvent provides WQL access to system events
        // Namespace	WMI namespace: root\wmi
        // Class name	GMC_WMIEvent
        // Functions supported	 Static
        // Properties implemented	WMIEvent
        private const string WMIACPIEventClass = "GMC_WMIEvent";
        //Instance name	 GMC_Event
        //ID	 Dynamic: No
        //Unique	Type: WMIEvent
        //Event type	Type: System.Array of UInt8, OID: SYSTEM_ARRAY_OID.UI8
        //    Identifies the event that was asserted
        //Minimum event data size	Type: UInt32, OID: CIM_ET_UI32
        //    Minimum size for each incoming event (in bytes)
        const int evBytesLength = 32;

        private ManagementEventWatcher watcher_acpi;

        // main page
        // boolean
        private Boolean IsBrightnessEvent = false;
        // default fan settings

        private bool IsSupport3Fan = false;

        /// <summary>
        /// Eight temperature points, 30 to 100 in steps of 10. Each fan-percent array has eight
        /// entries matched to these by index.
        /// </summary>
        private int[] Default_Temperature = { 30, 40, 50, 60, 70, 80, 90, 100 };
        /// <summary>
        /// Two groups of eight comma-separated percentages, split by ';'. Each value pairs with
        /// Default_Temperature at the same index. For example, the fifth value here, 40, goes with
        /// Default_Temperature[4], which is 70.
        /// </summary>
        private string NLZD_default_Fan = "0,0,0,0,40,50,60,70;0,0,0,0,30,40,50,70";
        private string NLZE_default_Fan = "0,0,0,0,40,50,60,70;0,0,0,0,30,40,50,70";
        private string NLXB_default_Fan = "0,0,0,0,40,50,60,70;0,0,0,0,30,40,50,70";               // for 2022/3/16 new model
        private string NLY_default_Fan = "30,30,30,30,50,60,70,100;30,30,30,30,50,60,70,100";      // for 2022/3/28 new model
        /// <summary>
        /// A single group of eight, for the third fan, in the same per-index layout.
        /// </summary>
        private string NLY_default_Fan_sys = "30,30,30,30,50,60,70,100";                            // for 2022/3/28 new model

        /// <summary>
        /// Empty until a model's default string is chosen.
        /// </summary>
        private string Default_Fan = string.Empty;
        private string Default_Fan_SYS = string.Empty;      // for 3 fan
        // default percentage height
        private int[] CPUFanPercent = { 0, 0, 0, 0, 0, 0, 0, 0 };
        private int[] GPUFanPercent = { 0, 0, 0, 0, 0, 0, 0, 0 };
        private int[] SYSFanPercent = { 0, 0, 0, 0, 0, 0, 0, 0 };   // for 3 fan
        private int[] Default_CPU_Fan_Y = { 0, 0, 0, 0, 0, 0, 0, 0 };   // 30,40,50,60,70,80,90,100
        private int[] Default_GPU_Fan_Y = { 0, 0, 0, 0, 0, 0, 0, 0 };
        private int[] Default_SYS_Fan_Y = { 0, 0, 0, 0, 0, 0, 0, 0 };   // for 3 fan

        // offset
        private const int Coordinate_LeftButtom_X = 30;
        /// <summary>
        /// Graph geometry in pixels. WPF Y grows downward, so the bottom edge sits at Y 210 and the
        /// top at Y 0, while X runs from 30 to 240.
        /// </summary>
        private const int Coordinate_LeftButtom_Y = 210;
        private const int Coordinate_Y_100_percent = 210;
        private const int Coordinate_LeftTop_Y = 0;
        private const int Coordinate_RightButtom_X = 240;
        /// <summary>
        /// Horizontal and vertical spacing between grid points in the fan graph.
        /// </summary>
        private const int EachApart_pixel = 20;
        // screen to margin
        private const int ScaleToMargin = 10;

        // X point
        private int[] standard_x_point = { 90, 110, 130, 150, 170, 190, 210, 230 };
        // Y point
        private int[] standard_y_point = { 210, 190, 170, 150, 130, 110, 90, 70, 50, 30, 10 };

        // save point
        private Point pos = new Point();

        // graph CPU
        private List<Point> dataPoints_CPU = new List<Point>();
        /// <summary>
        /// A PointCollection, the type Polyline.Points takes, kept beside the List of data points.
        /// </summary>
        private PointCollection coordinatePoints_CPU = new PointCollection();
        private List<System.Windows.Shapes.Ellipse> pointEllipses_CPU = new List<System.Windows.Shapes.Ellipse>();
        private Polyline curvePolyline_CPU = new Polyline();

        /// <summary>
        /// Whether the user-defined fan curve is enabled; starts false.
        /// </summary>
        private bool IsUserFanEnabled = false;

        private int NewCPUSettingTemp;                  // fan control : set new temperature, dragging cpu slider position
        private int NewGPUSettingTemp;                  // fan control : set new temperature, dragging gpu slider position
        private int NewSYSSettingTemp;                  // fan control : set new temperature, dragging sys slider position

        private int Array_CPU_Num;                      // fan control : the selected coordinate point (0-7)
        private int Array_GPU_Num;                      // fan control : the selected coordinate point (0-7)
        private int Array_SYS_Num;                      // fan control : the selected coordinate point (0-7)

        private bool IsResetCPU;                        // fan control : click reset button to reset cpu fan curve
        private bool IsResetGPU;                        // fan control : click reset button to reset gpu fan curve
        private bool IsResetSYS;                        // fan control : click reset button to reset sys fan curve

        private bool IsCPUMouseClick;

        private double New_x_point;                     // fan control : set new position
        private double New_y_point;                     // fan control : set new position


        // monitor
        // OC MONITOR START
        int GpuFreq = 0;
        int MemFreq = 0;
        int GpuMin = 0;
        int MemMin = 0;
        int GpuMax = 200;
        int MemMax = 1000;
        int CurGpuDelta = 0;
        int CurMemDelta = 0;
        int GpuDelta = 0;
        int MemDelta = 0;
        /// <summary>
        /// IsInit and MonitorOCData both start false.
        /// </summary>
        bool IsInit = false;
        bool MonitorOCData = false;
        DispatcherTimer MsgTimer;
        // OC MONITOR END

        KeyboardHook keyboardHook = new KeyboardHook();
        bool RecordButton = true;
        int RecordCount = 1;
        int lastTimeRecorded;

        //Host Key Record Start
        string KEYSAVEBYTE_NAME = string.Format("{0}KeySaveByte.data", appStartupPath);
        /// <summary>
        /// Nine key slots. KeySaveBufbyte, KeySaveBufchar and KeySaveSelect are index-aligned, and
        /// the char slots start as spaces.
        /// </summary>
        byte[] KeySaveBufbyte = new byte[9]; 

        string KEYSAVECHAR_NAME = string.Format("{0}KeySaveChar.data", appStartupPath);
        char[] KeySaveBufchar = new char[9]{' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ', ' ' };
        
        int[] KeySaveSelect = new int[9];

        int HKeyIndex = 0, GameX = 0, KeyY = 0;
        /// <summary>
        /// Stream and writer/reader pairs for the two key-save files, one set per file.
        /// </summary>
        FileStream fs3;
        BinaryWriter w3;
        BinaryReader r3;

        FileStream fs4;
        BinaryWriter w4;
        BinaryReader r4;

        /// <summary>
        /// Static, so this stream and writer are shared by every MainWindow instance rather than
        /// held per window.
        /// </summary>
        public static FileStream fsBuf;
        public static BinaryWriter bwBuf;

        /// <summary>
        /// Windows virtual-key codes for Delete (0x2E) and Backspace (0x08).
        /// </summary>
        protected const int VK_DELETE = 46;
        protected const int VK_BACK = 8;

        /// <summary>
        /// Buffer of int values for the key-recording file data; starts empty.
        /// </summary>
        List<int> FileBufArray = new List<int>();
        //Host Key Record End
        
    }
}
