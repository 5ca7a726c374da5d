/*
 * Builds the main window's whole control tree in code and holds the window's static monitoring,
 * lighting and colour state. InitializeComponent runs once, guarded by _contentLoaded: it creates
 * the scaled root grid, main_board2 with its mouse handler, the header buttons and tabControl. It
 * fills tabControl by calling BuildSystemPage, adding sep, then calling BuildLedPage and
 * BuildFontPage, and adds the TabSel strip last. Each Build method creates its controls, stores
 * them in the internal fields and hooks their events to the window's handlers, with NewModeButton,
 * NewKeyboardRegion and AddAll doing the repeated construction. The Build methods add to
 * tabControl, so it must exist before they are called.
 */
using ControlCenterSpace.Properties;
using ControlCenterSpace.BIOS;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

using System.Management;
using System.Windows.Threading;

using Field_PKG;


namespace ControlCenterSpace
{
    /// <summary>
    ///     MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 自定义事件

#region Monitor && Profile

        /// <summary>
        /// These monitor values are static, so every MainWindow instance shares one copy; their
        /// unsigned types bound them, fan speeds to 0 through 65535 and temperatures to 0 through
        /// 255, so a stored reading is never negative.
        /// </summary>
        private static bool IsGPUInitFail = false;
        private static double Value_GPUUsage = 0.0;
        private static double Value_MemoryUsage = 0;
        private static double Value_DiskUsage = 0;
        private static UInt16 CPUFanSpeed = 0;
        private static byte CPUTemperature = 0;
        private static UInt16 GPUFanSpeed = 0;
        private static byte GPUTemperature = 0;
        private static byte SysTemperature = 0;
        private static UInt16 SysFanSpeed = 0;
        /// <summary>
        /// Static initializers run before the window type is first used, so the MyWmiBase,
        /// MyGPUFunc and MySwitchHWFunc constructors run then, once per process; an exception in
        /// any of them surfaces as a TypeInitializationException from MainWindow.
        /// </summary>
        private static MyWmiBase _WMI = new MyWmiBase();


#endregion Monitor && Profile

        /// <summary>
        ///     热键ID
        /// </summary>
        public enum HotKey
        {
            /// <summary>
            /// Only the first value is explicit, so ControlCenterKey is 3 and CameraHotKey is 4;
            /// reordering the members changes those numbers.
            /// </summary>
            PerformanceKey = 2,
            ControlCenterKey,
            CameraHotKey
        }


#region Global variants
        /// <summary>
        /// Values start at 1, so a zero-initialised UserFanList, default(UserFanList), matches no
        /// named member.
        /// </summary>
        public enum UserFanList
        {
            NLXB = 1,
            NLZD = 2,
            NLZE = 3,
            NLY = 4
        }
#endregion Global variants

        #endregion 自定义事件

        #region LED一般操作

#region Global variant

        /// <summary>
        /// IsFirstInLEDCtrlPage and IsFirstSystemModePage start true and, being static, keep
        /// whatever value they are given for the life of the process, across windows.
        /// </summary>
        private static bool IsOnLEDControlPage = false;
        private static bool IsFirstInLEDCtrlPage = true;
        private static bool IsFirstSystemModePage = true;
        /// <summary>
        /// Each preset string holds five semicolon-separated entries of eight characters; static
        /// readonly fixes the reference, and the same strings are shared by every window.
        /// </summary>
        private static readonly string LED_HighPerformance = "12FF0000;12FF0000;12FF0000;12FF0000;12FF0000";
        private static readonly string LED_Gaming = "61FF0080;61FF0080;61FF0080;61FF0080;61FF0080";
        private static readonly string LED_Audio = "1000FFFF;1000FFFF;10FF0000;1000FF00;100000FF";
        private static readonly string LED_Custom = "1100FFFF;1100FFFF;1100FFFF;1100FFFF;1100FFFF";
        private static bool LockLEDCotrol = false;

        /// <summary>
        /// Members take implicit values from 0, so Restart is 0 and DiscreteToUMA is 5; inserting a
        /// member shifts every later value.
        /// </summary>
        public enum MessageType
        {
            Restart,
            HDMI,
            Adapter,
            HDMI_Exteral,
            Adapter_warning,
            DiscreteToUMA
        }



        /// <summary>
        /// IsNotToSet and IsKeyboardEvent are public static, so any code in the process can change
        /// them; IsKeyboardEvent starts true and IsNotToSet false.
        /// </summary>
        private static bool IsSelectAll = false;
        public static bool IsNotToSet = false;
        public static bool IsKeyboardEvent = true;

#endregion Global variant

#endregion LED一般操作


#region Get Color Template

        /// <summary>
        /// The colour channels are bytes, so each holds 0 through 255, and all start at 0.
        /// </summary>
        private static byte Color_R = 0;
        private static byte Color_G = 0;
        private static byte Color_B = 0;
        private static byte Color_Alpha = 0;
        private static byte M_Alpha = 0;

        #endregion Get Color Template


#region GPU

        private static MyGPUFunc _GPU = new MyGPUFunc();

#endregion GPU


#region Hardware device

        private static MySwitchHWFunc _HWDevice = new MySwitchHWFunc();

#endregion Hardware device


#region Layout

        /// <summary>
        /// Set on the first InitializeComponent call; any later call returns at once, so controls
        /// are not rebuilt and no handler is attached twice.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// The control fields below stay null until InitializeComponent has built them; code
        /// reading them before that call gets a NullReferenceException.
        /// </summary>
        internal Grid main_board;
        /// <summary>
        /// Used as the root grid's LayoutTransform, so a change of scale also changes the measured
        /// layout size, unlike a RenderTransform, which only affects drawing.
        /// </summary>
        internal ScaleTransform main_board_scale;
        internal Grid main_board2;
        internal StackPanel stackPanel23;
        internal Button header2;
        internal Button header3;
        internal TabControl tabControl;

        /// <summary>
        /// page1_system, sep, page2_led and page_font become the tabControl items in that order, so
        /// their indexes are 0 to 3.
        /// </summary>
        internal TabItem page1_system;
        internal TabControl TabFive;
        internal TabItem TabFive1;
        internal RadioButton power_audio;
        internal RadioButton power_gaming;
        internal RadioButton power_high;
        internal RadioButton power_other;
        internal Five Perf;
        internal TextBlock label_perf_cpu;
        internal TextBlock label_perf_gpu;
        internal TextBlock label_energy_saving;
        internal TextBlock label_cooling;
        internal TextBlock label_noise;

        internal TabItem TabFive2;
        internal Button discrete_mode;
        internal Image discrete_mode_check;
        internal TextBlock discrete_mode_name;
        internal Button hybrid_mode;
        internal Image hybrid_mode_check;
        internal TextBlock hybrid_mode_name;
        internal Button uma_mode;
        internal Image uma_mode_check;
        internal TextBlock uma_mode_name;

        internal TabItem TabDisplayHSR;
        internal Button discrete_mode1;
        internal Image discrete_mode_check1;
        internal TextBlock discrete_mode_name1;
        internal Button hybrid_mode1;
        internal Image hybrid_mode_check1;
        internal TextBlock hybrid_mode_name1;
        internal Button uma_mode1;
        internal Image uma_mode_check1;
        internal TextBlock uma_mode_name1;
        internal Button HSR_240_mode;
        internal Image HSR_240_mode_check;
        internal TextBlock HSR_240_mode_name;
        internal Button HSR_120_mode;
        internal Image HSR_120_mode_check;
        internal TextBlock HSR_120_mode_name;

        internal TabItem TabFanControl;
        internal Canvas chartCanvas_CPU;
        internal Line cpu_x_axis;
        internal Line cpu_y_axis;
        internal Line cpu_x_scale1;
        internal Line cpu_y_scale1;
        internal TextBlock Lable_Fan_Name;
        internal TextBlock Label_CPU_Temp;
        internal ComboBox combo_UserFanMode;
        internal ComboBoxItem Cbx_User_define_fan_1;
        internal ComboBoxItem Cbx_User_define_fan_2;
        internal ComboBoxItem Cbx_User_define_fan_3;
        internal ComboBox combo_UserFanType;
        internal ComboBoxItem Cbx_User_define_fan_CPU;
        internal ComboBoxItem Cbx_User_define_fan_GPU;
        internal ComboBoxItem Cbx_User_define_fan_SYS;
        internal Button fan_control_default;
        internal TextBlock Tbx_fan_control_default;
        internal Button fan_control_save;
        internal TextBlock fan_control_enabled;
        internal Button Fan_control_check;
        internal Button fan_control_back;

        /// <summary>
        /// TabFanStatus_2Fan and TabFanStatus_3Fan hold separate label sets for two and three fans,
        /// and the _fan3 fields appear only in the second.
        /// </summary>
        internal TabControl TabFanStatus;
        internal TabItem TabFanStatus_2Fan;
        internal TextBlock label2_cpu;
        internal TextBlock label2_gpu;
        internal Label Label_CPU_Fan;
        internal Label Label_GPU_Fan;
        internal TextBlock label_fan_speed;
        internal TabItem TabFanStatus_3Fan;
        internal TextBlock label2_cpu_fan3;
        internal TextBlock label2_gpu_fan3;
        internal TextBlock label2_sys_fan3;
        internal Label Label_CPU_Fan_fan3;
        internal Label Label_GPU_Fan_fan3;
        internal Label Label_SYS_Fan_fan3;
        internal TextBlock label_fan_speed_fan3;

        internal TextBlock label_CPU_GPU;
        internal TextBlock label1_cpu;
        internal TextBlock azonix_track;
        internal ProgressBar my_cpu_usage;
        internal TextBlock my_cpu_temperature_text;
        internal ProgressBar my_cpu_temperature;
        internal TextBlock label1_gpu;
        internal ProgressBar my_gpu_usage;
        internal TextBlock my_gpu_temperature_text;
        internal ProgressBar my_gpu_temperature;
        internal Label Label_CPU_Frequency;
        internal Label Label_GPU_Frequency;
        internal TextBlock label_mem_disk;
        internal TextBlock label_memory;
        internal Label Label_MEM_Size;
        internal ProgressBar my_memory_usage;
        internal TextBlock label_ssd;
        internal Label Label_SSD_Size0;
        internal ProgressBar my_disk_usage;

        internal TabItem sep;

        internal TabItem page2_led;
        internal RadioButton led1;
        internal RadioButton led2;
        internal RadioButton led3;
        internal RadioButton led_logo;
        internal RadioButton led_trunk;
        internal TabControl TabKeyboard;
        internal TabItem KB1;
        internal TabControl TabNB;
        internal TabItem page_NB_NLZ;
        internal Image image1;
        internal Image image_nlz_kb;
        internal Border my_keyboard_mask;
        internal TabItem page_NB_NLA;
        internal Image image_NLA;
        internal Border my_keyboard_mask_NLA;
        internal TabItem page_NB_NLX;
        internal Image image_NLX;
        internal Border my_keyboard_mask_NLX;
        internal TabItem page_NB_NLY;
        internal Image image_nly;
        internal Border my_keyboard_mask_nly;
        internal TabItem KB2;
        internal TabControl TabACover;
        internal TabItem page_Cover_NLZ;
        internal TabItem page_Cover_NLY;
        internal TabItem KB3;
        internal TabControl TabTrunk;
        internal TabItem page_trunk;
        internal Image image_trunk;
        internal TabItem page_ambient;
        internal Image image_ambient;
        internal CheckBox LED_select_all;
        internal Button LED_default_reload;
        internal RadioButton LEDMode_1;
        internal RadioButton LEDMode_2;
        internal RadioButton LEDMode_3;
        internal RadioButton LEDMode_4;
        internal RadioButton LEDMode_off;
        internal Grid my_palette_shield;
        internal Image my_image;
        internal Image my_image_mask;
        internal Image my_arrow;
        internal TranslateTransform target_shift;
        internal Label label_brightness;
        internal Slider my_brightness;
        internal TextBlock my_brightness_level;
        internal RadioButton LEDModule_Audio;
        internal RadioButton LEDModule_Gaming;
        internal RadioButton LEDModule_Performance;
        internal RadioButton LEDModule_Custom;
        internal CheckBox LED_on_off;

        internal TabItem page_font;
        internal Grid test_color_input;
        internal Grid test_color_check;

        /// <summary>
        /// TabSel's seven items alternate with sep1, sep2 and sep3, so System_mode, Display_mode,
        /// LED_Control and User_Define_Fan sit at indexes 0, 2, 4 and 6.
        /// </summary>
        internal TabControl TabSel;
        internal TabItem System_mode;
        internal TabItem sep1;
        internal TabItem Display_mode;
        internal TabItem sep2;
        internal TabItem LED_Control;
        internal TabItem sep3;
        internal TabItem User_Define_Fan;

        /// <summary>
        ///     建立主窗口的控件并挂接事件
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            // The design size: the constructor fits it to the screen (MyScreenScale) and the layout scales from it.
            Width = 1280;
            Height = 720;

            Loaded += Window_Loaded;
            Closed += Window_Closed;
            SizeChanged += Window_SizeChanged;
            IsVisibleChanged += Window_IsVisibleChanged;
            StateChanged += Window_StateChanged;
            Closing += Window_Closing;

            main_board_scale = new ScaleTransform();
            main_board = new Grid { LayoutTransform = main_board_scale };
            Content = main_board;

            main_board2 = new Grid();
            main_board2.MouseLeftButtonDown += move_window;
            main_board.Children.Add(main_board2);

            header2 = new Button();
            header2.Click += header2_Click;
            header3 = new Button();
            header3.Click += header3_Click;
            stackPanel23 = new StackPanel { Orientation = Orientation.Horizontal };
            AddAll(stackPanel23, header2, header3);
            main_board2.Children.Add(stackPanel23);

            tabControl = new TabControl();
            tabControl.SelectionChanged += tabControl_SelectionChanged;
            main_board2.Children.Add(tabControl);

            BuildSystemPage();

            sep = new TabItem();
            tabControl.Items.Add(sep);

            BuildLedPage();
            BuildFontPage();

            TabSel = new TabControl();
            TabSel.SelectionChanged += TabSel_SelectionChanged;
            System_mode = new TabItem();
            sep1 = new TabItem();
            Display_mode = new TabItem();
            sep2 = new TabItem();
            LED_Control = new TabItem();
            sep3 = new TabItem();
            User_Define_Fan = new TabItem();
            TabSel.Items.Add(System_mode);
            TabSel.Items.Add(sep1);
            TabSel.Items.Add(Display_mode);
            TabSel.Items.Add(sep2);
            TabSel.Items.Add(LED_Control);
            TabSel.Items.Add(sep3);
            TabSel.Items.Add(User_Define_Fan);
            main_board2.Children.Add(TabSel);
        }

        /// <summary>
        /// Fills page1_system with one Grid holding TabFive, TabFanStatus and the monitor panel.
        /// The Grid defines no rows or columns, so all three share its single cell and later
        /// children draw over earlier ones.
        /// </summary>
        private void BuildSystemPage()
        {
            var systemGrid = new Grid();
            page1_system = new TabItem { Content = systemGrid };
            tabControl.Items.Add(page1_system);

            TabFive = new TabControl();
            systemGrid.Children.Add(TabFive);

            // 性能模式
            power_audio = new RadioButton();
            power_audio.Click += power_audio_Click;
            power_gaming = new RadioButton();
            power_gaming.Click += power_gaming_Click;
            power_high = new RadioButton();
            power_high.Click += power_high_Click;
            power_other = new RadioButton();
            Perf = new Five();
            label_perf_cpu = new TextBlock();
            label_perf_gpu = new TextBlock();
            label_energy_saving = new TextBlock();
            label_cooling = new TextBlock();
            label_noise = new TextBlock();
            var perfPanel = new StackPanel();
            AddAll(perfPanel, power_audio, power_gaming, power_high, power_other, Perf,
                label_perf_cpu, label_perf_gpu, label_energy_saving, label_cooling, label_noise);
            TabFive1 = new TabItem { Content = perfPanel };
            // TabFive's items end up as TabFive1, TabFive2, TabDisplayHSR and TabFanControl at
            // indexes 0 to 3.
            TabFive.Items.Add(TabFive1);

            // 显卡模式
            discrete_mode = NewModeButton(out discrete_mode_check, out discrete_mode_name);
            // NewModeButton returns the button and, through its out parameters, fills the check
            // image and name fields in the same call, so each trio of fields always comes from one
            // button.
            discrete_mode.Click += discrete_mode_OnClick;
            hybrid_mode = NewModeButton(out hybrid_mode_check, out hybrid_mode_name);
            hybrid_mode.Click += hybrid_mode_OnClick;
            uma_mode = NewModeButton(out uma_mode_check, out uma_mode_name);
            uma_mode.Click += uma_mode_OnClick;
            var gpuPanel = new StackPanel();
            AddAll(gpuPanel, discrete_mode, hybrid_mode, uma_mode);
            TabFive2 = new TabItem { Content = gpuPanel };
            TabFive.Items.Add(TabFive2);

            // 显卡模式与屏幕刷新率
            discrete_mode1 = NewModeButton(out discrete_mode_check1, out discrete_mode_name1);
            // This second set of mode buttons reuses the first set's handlers, so discrete_mode
            // and discrete_mode1 run the same code and only the sender tells them apart.
            discrete_mode1.Click += discrete_mode_OnClick;
            hybrid_mode1 = NewModeButton(out hybrid_mode_check1, out hybrid_mode_name1);
            hybrid_mode1.Click += hybrid_mode_OnClick;
            uma_mode1 = NewModeButton(out uma_mode_check1, out uma_mode_name1);
            uma_mode1.Click += uma_mode_OnClick;
            HSR_240_mode = NewModeButton(out HSR_240_mode_check, out HSR_240_mode_name);
            HSR_240_mode.Click += HSR_ON_240_OnClick;
            HSR_120_mode = NewModeButton(out HSR_120_mode_check, out HSR_120_mode_name);
            HSR_120_mode.Click += HSR_OFF_120_OnClick;
            var hsrPanel = new StackPanel();
            AddAll(hsrPanel, discrete_mode1, hybrid_mode1, uma_mode1, HSR_240_mode, HSR_120_mode);
            TabDisplayHSR = new TabItem { Content = hsrPanel };
            TabFive.Items.Add(TabDisplayHSR);

            // 自定义风扇
            cpu_x_axis = new Line();
            cpu_y_axis = new Line();
            cpu_x_scale1 = new Line();
            cpu_y_scale1 = new Line();
            chartCanvas_CPU = new Canvas();
            // Down, move and up are all hooked on the canvas, so a drag on the chart is handled by
            // this one trio of handlers.
            chartCanvas_CPU.MouseDown += chartCanvas_CPU_MouseDown;
            chartCanvas_CPU.MouseMove += ChartCanvas_CPU_MouseMove;
            chartCanvas_CPU.MouseUp += ChartCanvas_CPU_MouseUp;
            // The axis and scale lines are the canvas's first children, so anything added to
            // chartCanvas_CPU later draws above them unless a ZIndex says otherwise.
            AddAll(chartCanvas_CPU, cpu_x_axis, cpu_y_axis, cpu_x_scale1, cpu_y_scale1);

            Lable_Fan_Name = new TextBlock();
            Label_CPU_Temp = new TextBlock();

            Cbx_User_define_fan_1 = new ComboBoxItem();
            Cbx_User_define_fan_2 = new ComboBoxItem();
            Cbx_User_define_fan_3 = new ComboBoxItem();
            combo_UserFanMode = new ComboBox();
            combo_UserFanMode.Items.Add(Cbx_User_define_fan_1);
            combo_UserFanMode.Items.Add(Cbx_User_define_fan_2);
            combo_UserFanMode.Items.Add(Cbx_User_define_fan_3);
            // The handler is hooked after the three items are added and while no item is selected,
            // so building the list cannot call it.
            combo_UserFanMode.SelectionChanged += Combo_UserFanMode_SelectionChanged;

            Cbx_User_define_fan_CPU = new ComboBoxItem();
            Cbx_User_define_fan_GPU = new ComboBoxItem();
            Cbx_User_define_fan_SYS = new ComboBoxItem();
            combo_UserFanType = new ComboBox();
            combo_UserFanType.Items.Add(Cbx_User_define_fan_CPU);
            combo_UserFanType.Items.Add(Cbx_User_define_fan_GPU);
            combo_UserFanType.Items.Add(Cbx_User_define_fan_SYS);
            combo_UserFanType.SelectionChanged += Combo_UserFanType_SelectionChanged;

            Tbx_fan_control_default = new TextBlock();
            // The default button's content is Tbx_fan_control_default itself, so its caption is
            // changed through that TextBlock's Text.
            fan_control_default = new Button { Content = Tbx_fan_control_default };
            fan_control_default.Click += Fan_control_default_Click;
            fan_control_save = new Button();
            fan_control_save.Click += Fan_control_save_Click;
            fan_control_enabled = new TextBlock();
            Fan_control_check = new Button();
            Fan_control_check.Click += Fan_control_check_Click;
            fan_control_back = new Button();
            fan_control_back.Click += Fan_control_back_Click;

            var fanPanel = new StackPanel();
            AddAll(fanPanel, chartCanvas_CPU, Lable_Fan_Name, Label_CPU_Temp, combo_UserFanMode, combo_UserFanType,
                fan_control_default, fan_control_save, fan_control_enabled, Fan_control_check, fan_control_back);
            TabFanControl = new TabItem { Content = fanPanel };
            TabFive.Items.Add(TabFanControl);

            // 风扇状态
            TabFanStatus = new TabControl();
            systemGrid.Children.Add(TabFanStatus);

            label2_cpu = new TextBlock();
            label2_gpu = new TextBlock();
            Label_CPU_Fan = new Label();
            Label_GPU_Fan = new Label();
            label_fan_speed = new TextBlock();
            var twoFanPanel = new StackPanel();
            AddAll(twoFanPanel, label2_cpu, label2_gpu, Label_CPU_Fan, Label_GPU_Fan, label_fan_speed);
            TabFanStatus_2Fan = new TabItem { Content = twoFanPanel };
            TabFanStatus.Items.Add(TabFanStatus_2Fan);

            label2_cpu_fan3 = new TextBlock();
            label2_gpu_fan3 = new TextBlock();
            label2_sys_fan3 = new TextBlock();
            Label_CPU_Fan_fan3 = new Label();
            Label_GPU_Fan_fan3 = new Label();
            Label_SYS_Fan_fan3 = new Label();
            label_fan_speed_fan3 = new TextBlock();
            var threeFanPanel = new StackPanel();
            AddAll(threeFanPanel, label2_cpu_fan3, label2_gpu_fan3, label2_sys_fan3,
                Label_CPU_Fan_fan3, Label_GPU_Fan_fan3, Label_SYS_Fan_fan3, label_fan_speed_fan3);
            TabFanStatus_3Fan = new TabItem { Content = threeFanPanel };
            TabFanStatus.Items.Add(TabFanStatus_3Fan);

            // 系统监控
            label_CPU_GPU = new TextBlock();
            label1_cpu = new TextBlock();
            azonix_track = new TextBlock();
            my_cpu_usage = new ProgressBar();
            my_cpu_temperature_text = new TextBlock();
            my_cpu_temperature = new ProgressBar();
            label1_gpu = new TextBlock();
            my_gpu_usage = new ProgressBar();
            my_gpu_temperature_text = new TextBlock();
            my_gpu_temperature = new ProgressBar();
            Label_CPU_Frequency = new Label();
            Label_GPU_Frequency = new Label();
            label_mem_disk = new TextBlock();
            label_memory = new TextBlock();
            Label_MEM_Size = new Label();
            my_memory_usage = new ProgressBar();
            label_ssd = new TextBlock();
            Label_SSD_Size0 = new Label();
            my_disk_usage = new ProgressBar();
            var monitorPanel = new StackPanel();
            AddAll(monitorPanel, label_CPU_GPU, label1_cpu, azonix_track, my_cpu_usage, my_cpu_temperature_text,
                my_cpu_temperature, label1_gpu, my_gpu_usage, my_gpu_temperature_text, my_gpu_temperature,
                Label_CPU_Frequency, Label_GPU_Frequency, label_mem_disk, label_memory, Label_MEM_Size,
                my_memory_usage, label_ssd, Label_SSD_Size0, my_disk_usage);
            // Added last, so the monitor panel draws on top of TabFive and TabFanStatus where they
            // overlap in the shared cell.
            systemGrid.Children.Add(monitorPanel);
        }

        /// <summary>
        /// Fills page2_led with the zone buttons, the TabKeyboard tree of KB1, KB2 and KB3, and the
        /// settings panel, all in one grid cell. Every lighting control's events are hooked here,
        /// so each lighting change reaches the window through these handlers.
        /// </summary>
        private void BuildLedPage()
        {
            var ledGrid = new Grid();
            page2_led = new TabItem { Content = ledGrid };
            // LayoutUpdated is raised after every layout pass on the dispatcher, not only when
            // this tab changes, so TabItem_LayoutUpdated runs often.
            page2_led.LayoutUpdated += TabItem_LayoutUpdated;
            tabControl.Items.Add(page2_led);

            // 灯光区域
            led1 = new RadioButton();
            led1.Click += Led1_Click;
            led2 = new RadioButton();
            led2.Click += Led2_Click;
            led3 = new RadioButton();
            led3.Click += Led3_Click;
            led_logo = new RadioButton();
            led_logo.Click += Led_logo_Click;
            // The caption is the key LoadLanguageSub looks its text up by.
            led_trunk = new RadioButton { Content = "Trunk" };
            led_trunk.Click += Led_trunk_Click;
            var zonePanel = new StackPanel { Orientation = Orientation.Horizontal };
            AddAll(zonePanel, led1, led2, led3, led_logo, led_trunk);
            ledGrid.Children.Add(zonePanel);

            TabKeyboard = new TabControl();
            ledGrid.Children.Add(TabKeyboard);

            // 键盘
            TabNB = new TabControl();
            // TabNB holds one page per keyboard picture, page_NB_NLZ, page_NB_NLA, page_NB_NLX and
            // page_NB_NLY at indexes 0 to 3, each with its own mask Border.
            KB1 = new TabItem { Content = TabNB };
            TabKeyboard.Items.Add(KB1);

            image1 = new Image();
            image_nlz_kb = new Image();
            // Each mask Border shows its 800 x 300 zone mask at half size; a transparent background takes the click.
            my_keyboard_mask = new Border { Width = 400, Height = 150, Background = Brushes.Transparent };
            var nlzGrid = new Grid();
            // On the NLZ page image1 sits outside the clickable region while image_nlz_kb and the
            // mask sit inside it; on the other three pages only the mask is inside.
            AddAll(nlzGrid, image1, NewKeyboardRegion(image_nlz_kb, my_keyboard_mask));
            page_NB_NLZ = new TabItem { Content = nlzGrid };
            TabNB.Items.Add(page_NB_NLZ);

            image_NLA = new Image();
            my_keyboard_mask_NLA = new Border { Width = 400, Height = 150, Background = Brushes.Transparent };
            var nlaGrid = new Grid();
            AddAll(nlaGrid, image_NLA, NewKeyboardRegion(my_keyboard_mask_NLA));
            page_NB_NLA = new TabItem { Content = nlaGrid };
            TabNB.Items.Add(page_NB_NLA);

            image_NLX = new Image();
            my_keyboard_mask_NLX = new Border { Width = 400, Height = 150, Background = Brushes.Transparent };
            var nlxGrid = new Grid();
            AddAll(nlxGrid, image_NLX, NewKeyboardRegion(my_keyboard_mask_NLX));
            page_NB_NLX = new TabItem { Content = nlxGrid };
            TabNB.Items.Add(page_NB_NLX);

            image_nly = new Image();
            my_keyboard_mask_nly = new Border { Width = 400, Height = 150, Background = Brushes.Transparent };
            var nlyGrid = new Grid();
            AddAll(nlyGrid, image_nly, NewKeyboardRegion(my_keyboard_mask_nly));
            page_NB_NLY = new TabItem { Content = nlyGrid };
            TabNB.Items.Add(page_NB_NLY);

            // 上盖
            TabACover = new TabControl();
            KB2 = new TabItem { Content = TabACover };
            TabKeyboard.Items.Add(KB2);
            page_Cover_NLZ = new TabItem();
            page_Cover_NLY = new TabItem();
            TabACover.Items.Add(page_Cover_NLZ);
            TabACover.Items.Add(page_Cover_NLY);

            // 尾灯与氛围灯
            TabTrunk = new TabControl();
            KB3 = new TabItem { Content = TabTrunk };
            TabKeyboard.Items.Add(KB3);
            image_trunk = new Image();
            page_trunk = new TabItem { Content = image_trunk };
            TabTrunk.Items.Add(page_trunk);
            image_ambient = new Image();
            // page_trunk and page_ambient are TabTrunk's indexes 0 and 1, as KB1, KB2 and KB3 are
            // TabKeyboard's 0 to 2.
            page_ambient = new TabItem { Content = image_ambient };
            TabTrunk.Items.Add(page_ambient);

            // Checked and Unchecked are also raised when IsChecked is set from code, so setting
            // LED_select_all programmatically runs these handlers too.
            LED_select_all = new CheckBox();
            LED_select_all.Unchecked += select_all_Unchecked;
            LED_select_all.Checked += select_all_Checked;
            LED_default_reload = new Button();
            LED_default_reload.Click += MyScenario_reload_Click;

            // 灯效
            LEDMode_1 = new RadioButton();
            LEDMode_1.Click += LEDMode_1_Click;
            LEDMode_2 = new RadioButton();
            LEDMode_2.Click += LEDMode_2_Click;
            LEDMode_3 = new RadioButton();
            LEDMode_3.Click += LEDMode_3_Click;
            LEDMode_4 = new RadioButton();
            LEDMode_4.Click += LEDMode_4_Click;
            LEDMode_off = new RadioButton();

            // 调色盘
            // mouse_pick_color maps the pointer on my_image_mask onto the 380-pixel wheel and its mask, shown 190 wide.
            var wheel = new System.IO.MemoryStream();
            Properties.Resources.color_wheel_normal21.Save(wheel, System.Drawing.Imaging.ImageFormat.Png);
            wheel.Position = 0;
            my_image = new Image { Width = 190, Height = 190, Source = BitmapFrame.Create(wheel, BitmapCreateOptions.None, BitmapCacheOption.OnLoad) };
            // The wheel image and the arrow share both handlers, so pressing or moving over the
            // arrow acts as it would on the wheel beneath it.
            my_image.MouseMove += my_arrow_MouseMove;
            my_image.MouseLeftButtonDown += image_MouseLeftButtonDown;
            my_image_mask = new Image { Width = 190, Height = 190 };
            target_shift = new TranslateTransform();
            // The arrow is moved through target_shift, a RenderTransform, so shifting it does not
            // trigger a new layout of the palette grid.
            my_arrow = new Image { RenderTransform = target_shift };
            my_arrow.MouseMove += my_arrow_MouseMove;
            my_arrow.MouseLeftButtonDown += image_MouseLeftButtonDown;
            my_palette_shield = new Grid();
            // my_arrow is added last, so it draws above both wheel images and is the first of them
            // hit by the mouse.
            AddAll(my_palette_shield, my_image, my_image_mask, my_arrow);

            label_brightness = new Label();
            my_brightness = new Slider();
            // ValueChanged also fires when Value is set from code, so any code that sets
            // my_brightness.Value runs my_brightness_ValueChanged as well.
            my_brightness.ValueChanged += my_brightness_ValueChanged;
            my_brightness_level = new TextBlock();

            // 情景模式
            LEDModule_Audio = new RadioButton { GroupName = "LEDModule" };
            LEDModule_Audio.Click += LEDModule_Audio_Click;
            LEDModule_Gaming = new RadioButton { GroupName = "LEDModule" };
            LEDModule_Gaming.Click += LEDModule_Gaming_Click;
            LEDModule_Performance = new RadioButton { GroupName = "LEDModule" };
            LEDModule_Performance.Click += LEDModule_Performance_Click;
            LEDModule_Custom = new RadioButton { GroupName = "LEDModule" };
            LEDModule_Custom.Click += LEDModule_Custom_Click;

            LED_on_off = new CheckBox();
            LED_on_off.Checked += Turn_LED_on_off_Checked;
            LED_on_off.Unchecked += Turn_LED_on_off_Unchecked;

            var settingsPanel = new StackPanel();
            AddAll(settingsPanel, LED_select_all, LED_default_reload, LEDMode_1, LEDMode_2, LEDMode_3, LEDMode_4,
                LEDMode_off, my_palette_shield, label_brightness, my_brightness, my_brightness_level,
                LEDModule_Audio, LEDModule_Gaming, LEDModule_Performance, LEDModule_Custom, LED_on_off);
            ledGrid.Children.Add(settingsPanel);
        }

        /// <summary>
        /// Adds page_font with two grids; only test_color_input gets a handler, for mouse presses.
        /// </summary>
        private void BuildFontPage()
        {
            test_color_input = new Grid();
            test_color_input.MouseDown += Test_color_input_MouseDown;
            test_color_check = new Grid();
            var fontGrid = new Grid();
            AddAll(fontGrid, test_color_input, test_color_check);
            page_font = new TabItem { Content = fontGrid };
            tabControl.Items.Add(page_font);
        }

        /// <summary>
        /// Wraps the given elements, in argument order, in a new Grid whose left-button press runs
        /// my_keyboard_region_MouseLeftButtonDown, so all four keyboard pages share one handler.
        /// </summary>
        private Grid NewKeyboardRegion(params UIElement[] children)
        {
            var region = new Grid();
            region.MouseLeftButtonDown += my_keyboard_region_MouseLeftButtonDown;
            AddAll(region, children);
            return region;
        }

        /// <summary>
        /// Builds a Button whose content is a horizontal stack of an Image then a TextBlock, and
        /// hands those two back through out parameters so callers can change the check mark and
        /// caption without searching the button's content.
        /// </summary>
        private static Button NewModeButton(out Image check, out TextBlock name)
        {
            check = new Image();
            name = new TextBlock();
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(check);
            panel.Children.Add(name);
            return new Button { Content = panel };
        }

        /// <summary>
        /// Adds the children in argument order, which sets their draw order in the panel; an empty
        /// list adds nothing, a null child makes Children.Add throw, and an element that already
        /// has a parent is rejected with an exception.
        /// </summary>
        private static void AddAll(Panel panel, params UIElement[] children)
        {
            foreach (var child in children)
            {
                panel.Children.Add(child);
            }
        }

#endregion Layout
    }
}
