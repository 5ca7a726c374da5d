/*
 * Connects the window's markup to its code. The WPF loader passes each numbered element to
 * Connect, which stores it in a field and, for interactive controls, attaches the handlers behind
 * the power, graphics, refresh-rate, fan, overclock, lighting and macro features. Each connection
 * ID must refer to an element of the type its case casts to, or the cast throws
 * InvalidCastException while the window loads. Several controls share one handler, so those
 * handlers must tell controls apart by sender. A field stays null until its ID has been connected,
 * and no handler can fire before its case has run.
 */
using System.IO.Pipes;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Management;
using WMPLib;
using WinForms = System.Windows.Forms;


namespace ControlCenterSpace
{
	/// <summary>
	/// MainWindow.xaml 的互動邏輯
	/// </summary>
	public partial class MainWindow : Window, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// This is an explicit interface implementation, so it can be called only through an
		/// IComponentConnector reference and not through a MainWindow variable. target is the
		/// element that connectionId names in markup, and each case either stores that element,
		/// hooks events on it, or does both.
		/// </summary>
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			// IDs 1 to 227 each have exactly one case. The numbering follows the order of elements
			// in markup, so moving or inserting a named element in the markup shifts every later
			// ID and the casts below would no longer match.
			switch (connectionId)
			{
				case 1:
					{
						// For ID 1 the target is the window itself, so these six lifecycle events
						// are hooked on this same instance. Closing runs before the window closes
						// and can still cancel it through its event args. Closed runs after the
						// close and cannot stop it.
						MainWindow window = (MainWindow)target;
						window.Loaded += Window_Loaded;
						window.Closed += Window_Closed;
						window.SizeChanged += Window_SizeChanged;
						window.IsVisibleChanged += Window_IsVisibleChanged;
						window.StateChanged += Window_StateChanged;
						window.Closing += Window_Closing;
					}
					break;
				case 2: main_board = (Grid)target; break;
				// main_board and its ScaleTransform are only stored. No events are attached here,
				// so any scaling of the board has to be driven from handlers such as
				// Window_SizeChanged.
				case 3: main_board_scale = (ScaleTransform)target; break;
				case 4:
					main_board2 = (Grid)target;
					// Pressing the left mouse button on main_board2 calls move_window, so this
					// grid acts as the area the user grabs to move the window.
					main_board2.MouseLeftButtonDown += move_window;
					break;
				case 5: stackPanel23 = (StackPanel)target; break;
				case 6:
					header2 = (Button)target;
					header2.Click += header2_Click;
					break;
				case 7:
					header3 = (Button)target;
					header3.Click += header3_Click;
					break;
				case 8:
					tabControl = (TabControl)target;
					// SelectionChanged is a bubbling routed event. A selection change in a
					// selector nested under this tab control, such as an inner TabControl or a
					// ComboBox, also reaches tabControl_SelectionChanged unless a handler marks it
					// handled. The handler can use e.Source to tell those cases apart.
					tabControl.SelectionChanged += tabControl_SelectionChanged;
					break;
				case 9: page1_system = (TabItem)target; break;
				case 10: TabFive = (TabControl)target; break;
				case 11: TabFive1 = (TabItem)target; break;
				case 12:
					power_audio = (RadioButton)target;
					power_audio.Click += power_audio_Click;
					break;
				case 13:
					power_gaming = (RadioButton)target;
					power_gaming.Click += power_gaming_Click;
					break;
				case 14:
					power_high = (RadioButton)target;
					power_high.Click += power_high_Click;
					break;
				// power_other is stored but gets no Click handler, unlike the other three power
				// radio buttons. Clicking it runs no code wired in this method.
				case 15: power_other = (RadioButton)target; break;
				case 16: Perf = (BIOS.Five)target; break;
				case 17: label_perf_cpu = (TextBlock)target; break;
				case 18: label_perf_gpu = (TextBlock)target; break;
				case 19: label_energy_saving = (TextBlock)target; break;
				case 20: label_cooling = (TextBlock)target; break;
				case 21: label_noise = (TextBlock)target; break;
				case 22: TabFive2 = (TabItem)target; break;
				case 23:
					discrete_mode = (Button)target;
					discrete_mode.Click += discrete_mode_OnClick;
					break;
				case 24: discrete_mode_check = (Image)target; break;
				case 25: discrete_mode_name = (TextBlock)target; break;
				case 26:
					hybrid_mode = (Button)target;
					hybrid_mode.Click += hybrid_mode_OnClick;
					break;
				case 27: hybrid_mode_check = (Image)target; break;
				case 28: hybrid_mode_name = (TextBlock)target; break;
				case 29:
					uma_mode = (Button)target;
					uma_mode.Click += uma_mode_OnClick;
					break;
				case 30: uma_mode_check = (Image)target; break;
				case 31: uma_mode_name = (TextBlock)target; break;
				case 32: TabDisplayHSR = (TabItem)target; break;
				case 33:
					discrete_mode1 = (Button)target;
					// The graphics-mode buttons on TabDisplayHSR share discrete_mode_OnClick,
					// hybrid_mode_OnClick and uma_mode_OnClick with the buttons on TabFive2 (IDs
					// 23, 26, 29). One handler serves both tabs, and it can tell which button was
					// pressed only through sender. Each set has its own check image and name
					// fields.
					discrete_mode1.Click += discrete_mode_OnClick;
					break;
				case 34: discrete_mode_check1 = (Image)target; break;
				case 35: discrete_mode_name1 = (TextBlock)target; break;
				case 36:
					hybrid_mode1 = (Button)target;
					hybrid_mode1.Click += hybrid_mode_OnClick;
					break;
				case 37: hybrid_mode_check1 = (Image)target; break;
				case 38: hybrid_mode_name1 = (TextBlock)target; break;
				case 39:
					uma_mode1 = (Button)target;
					uma_mode1.Click += uma_mode_OnClick;
					break;
				case 40: uma_mode_check1 = (Image)target; break;
				case 41: uma_mode_name1 = (TextBlock)target; break;
				case 42:
					HSR_240_mode = (Button)target;
					// The 240 and 120 buttons each get their own handler, HSR_ON_240_OnClick and
					// HSR_OFF_120_OnClick, and the check images and names in the next cases are
					// stored without events.
					HSR_240_mode.Click += HSR_ON_240_OnClick;
					break;
				case 43: HSR_240_mode_check = (Image)target; break;
				case 44: HSR_240_mode_name = (TextBlock)target; break;
				case 45:
					HSR_120_mode = (Button)target;
					HSR_120_mode.Click += HSR_OFF_120_OnClick;
					break;
				case 46: HSR_120_mode_check = (Image)target; break;
				case 47: HSR_120_mode_name = (TextBlock)target; break;
				case 48: TabFanControl = (TabItem)target; break;
				case 49:
					chartCanvas_CPU = (Canvas)target;
					// Press, move and release on the CPU chart canvas go to three separate
					// handlers. Any drag state they share must live in fields. Unless a handler
					// captures the mouse, a release outside the canvas never reaches
					// ChartCanvas_CPU_MouseUp.
					chartCanvas_CPU.MouseDown += chartCanvas_CPU_MouseDown;
					chartCanvas_CPU.MouseMove += ChartCanvas_CPU_MouseMove;
					chartCanvas_CPU.MouseUp += ChartCanvas_CPU_MouseUp;
					break;
				case 50: cpu_x_axis = (Line)target; break;
				case 51: cpu_y_axis = (Line)target; break;
				case 52: cpu_x_scale1 = (Line)target; break;
				case 53: cpu_y_scale1 = (Line)target; break;
				case 54: Lable_Fan_Name = (TextBlock)target; break;
				case 55: Label_CPU_Temp = (TextBlock)target; break;
				case 56:
					combo_UserFanMode = (ComboBox)target;
					// SelectionChanged also fires when SelectedIndex or SelectedItem is set from
					// code. Code that sets combo_UserFanMode or combo_UserFanType during setup
					// therefore runs these handlers again.
					combo_UserFanMode.SelectionChanged += Combo_UserFanMode_SelectionChanged;
					break;
				case 57: Cbx_User_define_fan_1 = (ComboBoxItem)target; break;
				case 58: Cbx_User_define_fan_2 = (ComboBoxItem)target; break;
				case 59: Cbx_User_define_fan_3 = (ComboBoxItem)target; break;
				case 60:
					combo_UserFanType = (ComboBox)target;
					combo_UserFanType.SelectionChanged += Combo_UserFanType_SelectionChanged;
					break;
				case 61: Cbx_User_define_fan_CPU = (ComboBoxItem)target; break;
				case 62: Cbx_User_define_fan_GPU = (ComboBoxItem)target; break;
				case 63: Cbx_User_define_fan_SYS = (ComboBoxItem)target; break;
				case 64:
					fan_control_default = (Button)target;
					fan_control_default.Click += Fan_control_default_Click;
					break;
				case 65: Tbx_fan_control_default = (TextBlock)target; break;
				case 66:
					fan_control_save = (Button)target;
					fan_control_save.Click += Fan_control_save_Click;
					break;
				case 67: fan_control_enabled = (TextBlock)target; break;
				case 68:
					Fan_control_check = (Button)target;
					Fan_control_check.Click += Fan_control_check_Click;
					break;
				case 69:
					fan_control_back = (Button)target;
					fan_control_back.Click += Fan_control_back_Click;
					break;
				case 70: TabOverclock = (TabItem)target; break;
				case 71: GPU_OC_Title = (TextBlock)target; break;
				case 72: GPU_CURRENT_CLOCK = (TextBlock)target; break;
				case 73: MEM_CURRENT_CLOCK = (TextBlock)target; break;
				case 74: GPUOC_GPU_CLOCK_OFFSET = (TextBlock)target; break;
				// The two offset sliders get no ValueChanged handler here. Their values change the
				// UI only through the add and subtract buttons or the handlers that read them,
				// such as GPU_OCSET_Click.
				case 75: GPU_OFFSET_Slider = (Slider)target; break;
				case 76: GPUOC_GPU_CLOCK_VALUE = (TextBlock)target; break;
				case 77: GPUOC_MEM_CLOCK_OFFSET = (TextBlock)target; break;
				case 78: MEM_OFFSET_Slider = (Slider)target; break;
				case 79: GPUOC_MEM_CLOCK_VALUE = (TextBlock)target; break;
				case 80:
					GPUOC_RESET = (Button)target;
					GPUOC_RESET.Click += GPU_OC_RESET_Click;
					break;
				case 81: Tbx_GPUOC_RESET = (TextBlock)target; break;
				case 82:
					GPUOC_SET = (Button)target;
					GPUOC_SET.Click += GPU_OCSET_Click;
					break;
				case 83:
					GPU_OFFSET_Slider_Add = (Button)target;
					// Each slider has one add button and one subtract button, each with its own
					// handler. None of them shares a handler with the other slider.
					GPU_OFFSET_Slider_Add.Click += GPU_OFFSET_Slider_Add_Click;
					break;
				case 84:
					GPU_OFFSET_Slider_Sub = (Button)target;
					GPU_OFFSET_Slider_Sub.Click += GPU_OFFSET_Slider_Sub_Click;
					break;
				case 85:
					MEM_OFFSET_Slider_Add = (Button)target;
					MEM_OFFSET_Slider_Add.Click += MEM_OFFSET_Slider_Add_Click;
					break;
				case 86:
					MEM_OFFSET_Slider_Sub = (Button)target;
					MEM_OFFSET_Slider_Sub.Click += MEM_OFFSET_Slider_Sub_Click;
					break;
				case 87: TabFanStatus = (TabControl)target; break;
				case 88: TabFanStatus_2Fan = (TabItem)target; break;
				case 89: label2_cpu = (TextBlock)target; break;
				case 90: label2_gpu = (TextBlock)target; break;
				case 91: Label_CPU_Fan = (Label)target; break;
				case 92: Label_GPU_Fan = (Label)target; break;
				case 93: label_fan_speed = (TextBlock)target; break;
				case 94: TabFanStatus_3Fan = (TabItem)target; break;
				case 95: label2_cpu_fan3 = (TextBlock)target; break;
				case 96: label2_gpu_fan3 = (TextBlock)target; break;
				case 97: label2_sys_fan3 = (TextBlock)target; break;
				case 98: Label_CPU_Fan_fan3 = (Label)target; break;
				case 99: Label_GPU_Fan_fan3 = (Label)target; break;
				case 100: Label_SYS_Fan_fan3 = (Label)target; break;
				case 101: label_fan_speed_fan3 = (TextBlock)target; break;
				case 102: label_CPU_GPU = (TextBlock)target; break;
				case 103: label1_cpu = (TextBlock)target; break;
				case 104: azonix_track = (TextBlock)target; break;
				case 105: my_cpu_usage = (ProgressBar)target; break;
				case 106: my_cpu_temperature_text = (TextBlock)target; break;
				case 107: my_cpu_temperature = (ProgressBar)target; break;
				case 108: label1_gpu = (TextBlock)target; break;
				case 109: my_gpu_usage = (ProgressBar)target; break;
				case 110: my_gpu_temperature_text = (TextBlock)target; break;
				case 111: my_gpu_temperature = (ProgressBar)target; break;
				case 112: Label_CPU_Frequency = (Label)target; break;
				case 113: Label_GPU_Frequency = (Label)target; break;
				case 114: label_mem_disk = (TextBlock)target; break;
				case 115: label_memory = (TextBlock)target; break;
				case 116: Label_MEM_Size = (Label)target; break;
				case 117: my_memory_usage = (ProgressBar)target; break;
				case 118: label_ssd = (TextBlock)target; break;
				case 119: Label_SSD_Size0 = (Label)target; break;
				case 120: my_disk_usage = (ProgressBar)target; break;
				case 121:
					GPU_OC_BTN = (Button)target;
					GPU_OC_BTN.Click += GPU_OC_BTN_Click;
					break;
				case 122: sep = (TabItem)target; break;
				case 123:
					page2_led = (TabItem)target;
					// LayoutUpdated is raised after layout passes anywhere in the window, not just
					// inside page2_led, so TabItem_LayoutUpdated can run very often. Work done in
					// it repeats on every pass.
					page2_led.LayoutUpdated += TabItem_LayoutUpdated;
					break;
				case 124:
					led1 = (RadioButton)target;
					led1.Click += Led1_Click;
					break;
				case 125:
					led2 = (RadioButton)target;
					led2.Click += Led2_Click;
					break;
				case 126:
					led3 = (RadioButton)target;
					led3.Click += Led3_Click;
					break;
				case 127:
					led_logo = (RadioButton)target;
					led_logo.Click += Led_logo_Click;
					break;
				case 128:
					led_trunk = (RadioButton)target;
					led_trunk.Click += Led_trunk_Click;
					break;
				case 129: TabKeyboard = (TabControl)target; break;
				case 130: KB1 = (TabItem)target; break;
				case 131: TabNB = (TabControl)target; break;
				case 132: page_NB_NLZ = (TabItem)target; break;
				case 133: image1 = (Image)target; break;
				// These five grids, one after each keyboard image on the NLZ, NLA, NLX, NLY and
				// NLT pages, are not stored in fields. They all call
				// my_keyboard_region_MouseLeftButtonDown, which can identify the clicked region
				// only through sender.
				case 134:
				case 139:
				case 143:
				case 147:
				case 151:
					((Grid)target).MouseLeftButtonDown += my_keyboard_region_MouseLeftButtonDown;
					break;
				case 135: image_nlz_kb = (Image)target; break;
				case 136: my_keyboard_mask = (Border)target; break;
				case 137: page_NB_NLA = (TabItem)target; break;
				case 138: image_NLA = (Image)target; break;
				case 140: my_keyboard_mask_NLA = (Border)target; break;
				case 141: page_NB_NLX = (TabItem)target; break;
				case 142: image_NLX = (Image)target; break;
				case 144: my_keyboard_mask_NLX = (Border)target; break;
				case 145: page_NB_NLY = (TabItem)target; break;
				case 146: image_nly = (Image)target; break;
				case 148: my_keyboard_mask_nly = (Border)target; break;
				case 149: page_NB_NLT = (TabItem)target; break;
				case 150: image_nlt = (Image)target; break;
				case 152: my_keyboard_mask_nlt = (Border)target; break;
				case 153: KB2 = (TabItem)target; break;
				case 154: TabACover = (TabControl)target; break;
				case 155: page_Cover_NLZ = (TabItem)target; break;
				case 156: page_Cover_NLY = (TabItem)target; break;
				case 157: KB3 = (TabItem)target; break;
				case 158: TabTrunk = (TabControl)target; break;
				case 159: page_trunk = (TabItem)target; break;
				case 160: image_trunk = (Image)target; break;
				case 161: page_ambient = (TabItem)target; break;
				case 162: image_ambient = (Image)target; break;
				case 163:
					LED_select_all = (CheckBox)target;
					LED_select_all.Unchecked += select_all_Unchecked;
					// Checked and Unchecked also fire when IsChecked is set from code. Setting
					// LED_select_all programmatically therefore runs select_all_Checked or
					// select_all_Unchecked as if the user had clicked it.
					LED_select_all.Checked += select_all_Checked;
					break;
				case 164:
					LED_default_reload = (Button)target;
					LED_default_reload.Click += MyScenario_reload_Click;
					break;
				case 165:
					LEDMode_1 = (RadioButton)target;
					LEDMode_1.Click += LEDMode_1_Click;
					break;
				case 166:
					LEDMode_2 = (RadioButton)target;
					LEDMode_2.Click += LEDMode_2_Click;
					break;
				case 167:
					LEDMode_3 = (RadioButton)target;
					LEDMode_3.Click += LEDMode_3_Click;
					break;
				case 168:
					LEDMode_4 = (RadioButton)target;
					LEDMode_4.Click += LEDMode_4_Click;
					break;
				// LEDMode_off gets no Click handler, unlike LEDMode_1 to LEDMode_4, so picking it
				// runs no code wired in this method.
				case 169: LEDMode_off = (RadioButton)target; break;
				case 170: my_palette_shield = (Grid)target; break;
				case 171:
					my_image = (Image)target;
					// my_image and, in case 173, my_arrow share the same MouseMove and
					// MouseLeftButtonDown handlers. Pointing at or clicking the arrow over the
					// palette therefore behaves the same as doing it on the image beneath.
					my_image.MouseMove += my_arrow_MouseMove;
					my_image.MouseLeftButtonDown += image_MouseLeftButtonDown;
					break;
				case 172: my_image_mask = (Image)target; break;
				case 173:
					my_arrow = (Image)target;
					my_arrow.MouseMove += my_arrow_MouseMove;
					my_arrow.MouseLeftButtonDown += image_MouseLeftButtonDown;
					break;
				case 174: target_shift = (TranslateTransform)target; break;
				case 175: label_brightness = (Label)target; break;
				case 176:
					my_brightness = (Slider)target;
					// ValueChanged fires for every change of Value, including changes made from
					// code and each step of a drag. my_brightness_ValueChanged therefore runs
					// repeatedly while the thumb moves.
					my_brightness.ValueChanged += my_brightness_ValueChanged;
					break;
				case 177: my_brightness_level = (TextBlock)target; break;
				case 178:
					LEDModule_Audio = (RadioButton)target;
					LEDModule_Audio.Click += LEDModule_Audio_Click;
					break;
				case 179:
					LEDModule_Gaming = (RadioButton)target;
					LEDModule_Gaming.Click += LEDModule_Gaming_Click;
					break;
				case 180:
					LEDModule_Performance = (RadioButton)target;
					LEDModule_Performance.Click += LEDModule_Performance_Click;
					break;
				case 181:
					LEDModule_Custom = (RadioButton)target;
					LEDModule_Custom.Click += LEDModule_Custom_Click;
					break;
				case 182:
					LED_on_off = (CheckBox)target;
					LED_on_off.Checked += Turn_LED_on_off_Checked;
					// As with LED_select_all, setting LED_on_off.IsChecked from code raises
					// Turn_LED_on_off_Checked or Turn_LED_on_off_Unchecked.
					LED_on_off.Unchecked += Turn_LED_on_off_Unchecked;
					break;
				case 183: page_font = (TabItem)target; break;
				case 184:
					test_color_input = (Grid)target;
					// MouseDown is raised for any mouse button, not only the left one used by the
					// keyboard regions. A right or middle click on test_color_input therefore also
					// reaches Test_color_input_MouseDown.
					test_color_input.MouseDown += Test_color_input_MouseDown;
					break;
				case 185: test_color_check = (Grid)target; break;
				case 186: page_key_marco = (TabItem)target; break;
				case 187:
					RadioGame1 = (RadioButton)target;
					RadioGame1.Click += RadioGame1_Click;
					break;
				case 188:
					RadioGame2 = (RadioButton)target;
					RadioGame2.Click += RadioGame2_Click;
					break;
				case 189:
					RadioGame3 = (RadioButton)target;
					RadioGame3.Click += RadioGame3_Click;
					break;
				case 190:
					Game1Key1 = (Button)target;
					Game1Key1.Click += Game1Key1_Click;
					// Each key button has its own Click handler, but all three buttons of one game
					// share a KeyDown handler: Game1Key_KeyDown here, and Game2Key_KeyDown and
					// Game3Key_KeyDown below. That shared handler has to use sender to know which
					// of the three keys received the keystroke.
					Game1Key1.KeyDown += Game1Key_KeyDown;
					break;
				case 191:
					Game1Key2 = (Button)target;
					Game1Key2.Click += Game1Key2_Click;
					Game1Key2.KeyDown += Game1Key_KeyDown;
					break;
				case 192:
					Game1Key3 = (Button)target;
					Game1Key3.Click += Game1Key3_Click;
					Game1Key3.KeyDown += Game1Key_KeyDown;
					break;
				case 193:
					Game2Key1 = (Button)target;
					Game2Key1.Click += Game2Key1_Click;
					Game2Key1.KeyDown += Game2Key_KeyDown;
					break;
				case 194:
					Game2Key2 = (Button)target;
					Game2Key2.Click += Game2Key2_Click;
					Game2Key2.KeyDown += Game2Key_KeyDown;
					break;
				case 195:
					Game2Key3 = (Button)target;
					Game2Key3.Click += Game2Key3_Click;
					Game2Key3.KeyDown += Game2Key_KeyDown;
					break;
				case 196:
					Game3Key1 = (Button)target;
					Game3Key1.Click += Game3Key1_Click;
					Game3Key1.KeyDown += Game3Key_KeyDown;
					break;
				case 197:
					Game3Key2 = (Button)target;
					Game3Key2.Click += Game3Key2_Click;
					Game3Key2.KeyDown += Game3Key_KeyDown;
					break;
				case 198:
					Game3Key3 = (Button)target;
					Game3Key3.Click += Game3Key3_Click;
					Game3Key3.KeyDown += Game3Key_KeyDown;
					break;
				case 199:
					Macro_combo1 = (ComboBox)target;
					// DropDownClosed fires whenever the drop-down list closes, even if the
					// selection did not change. A selection changed with arrow keys while the list
					// stays closed does not raise it.
					Macro_combo1.DropDownClosed += Macro_combo1_DropDownClosed;
					break;
				case 200:
					Macro_combo2 = (ComboBox)target;
					Macro_combo2.DropDownClosed += Macro_combo2_DropDownClosed;
					break;
				case 201:
					Macro_combo3 = (ComboBox)target;
					Macro_combo3.DropDownClosed += Macro_combo3_DropDownClosed;
					break;
				case 202:
					BtnRecordStart1 = (Button)target;
					BtnRecordStart1.Click += BtnRecordStart1_Click;
					break;
				case 203:
					BtnRecordStart2 = (Button)target;
					BtnRecordStart2.Click += BtnRecordStart2_Click;
					break;
				case 204:
					BtnRecordStart3 = (Button)target;
					BtnRecordStart3.Click += BtnRecordStart3_Click;
					break;
				case 205: Output_textbox1 = (TextBox)target; break;
				case 206: Output_textbox2 = (TextBox)target; break;
				case 207: Output_textbox3 = (TextBox)target; break;
				case 208:
					BtnSave1 = (Button)target;
					// Each of the three macro slots has its own record, save, hotkey and reset
					// controls, each with its own handler. The three sets are wired the same way
					// and do not share handlers.
					BtnSave1.Click += BtnSave1_Click;
					break;
				case 209:
					BtnSave2 = (Button)target;
					BtnSave2.Click += BtnSave2_Click;
					break;
				case 210:
					BtnSave3 = (Button)target;
					BtnSave3.Click += BtnSave3_Click;
					break;
				case 211:
					CbHotkey1 = (CheckBox)target;
					// The hotkey check boxes react to Checked and Unchecked, so setting IsChecked
					// from code, for example when restoring saved settings, runs these handlers as
					// well.
					CbHotkey1.Checked += CbHotkey1_Checked;
					CbHotkey1.Unchecked += CbHotkey1_Unchecked;
					break;
				case 212:
					CbHotkey2 = (CheckBox)target;
					CbHotkey2.Checked += CbHotkey2_Checked;
					CbHotkey2.Unchecked += CbHotkey2_Unchecked;
					break;
				case 213:
					CbHotkey3 = (CheckBox)target;
					CbHotkey3.Checked += CbHotkey3_Checked;
					CbHotkey3.Unchecked += CbHotkey3_Unchecked;
					break;
				case 214:
					BtnReset1 = (Button)target;
					BtnReset1.Click += BtnReset1_Click;
					break;
				case 215:
					BtnReset2 = (Button)target;
					BtnReset2.Click += BtnReset2_Click;
					break;
				case 216:
					BtnReset3 = (Button)target;
					BtnReset3.Click += BtnReset3_Click;
					break;
				case 217: lblMessage = (Label)target; break;
				case 218:
					CbTimeDelay = (CheckBox)target;
					// CbTimeDelay uses Click rather than Checked and Unchecked. Setting IsChecked
					// from code does not run CbTimeDelay_Click, while each user click does.
					CbTimeDelay.Click += CbTimeDelay_Click;
					break;
				case 219:
					TabSel = (TabControl)target;
					// TabSel_SelectionChanged also receives SelectionChanged events that bubble up
					// from selectors nested inside TabSel, unless those events are marked handled
					// first.
					TabSel.SelectionChanged += TabSel_SelectionChanged;
					break;
				// The TabItems in this last group, including the sep items between them, are only
				// stored. Switching between them is reported through TabSel's SelectionChanged
				// handler.
				case 220: System_mode = (TabItem)target; break;
				case 221: sep1 = (TabItem)target; break;
				case 222: Display_mode = (TabItem)target; break;
				case 223: sep2 = (TabItem)target; break;
				case 224: LED_Control = (TabItem)target; break;
				case 225: sep3 = (TabItem)target; break;
				case 226: User_Define_Fan = (TabItem)target; break;
				case 227: Marco_key = (TabItem)target; break;
				default:
					// Every ID without a case of its own, meaning any number below 1 or above 227,
					// ends up here. It stores no element, hooks no event and sets _contentLoaded
					// to true.
					_contentLoaded = true;
					break;
			}
		}
	}
}
