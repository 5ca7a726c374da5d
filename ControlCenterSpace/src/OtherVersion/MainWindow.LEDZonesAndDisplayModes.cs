/*
 * Turns firmware hotkey events and user clicks into hardware actions and matching UI state for the
 * main window. ParseWMIEventData receives an event buffer and dispatches on its second byte. For
 * some events it acknowledges back to firmware through SetEventStatus. SetEventStatus and
 * GetDisplayStatus share the _WMI.data block, and each call clears it, fills its command fields
 * and then calls ACPIPerformSMI, so those steps must stay in that order. Graphics-mode and
 * refresh-rate clicks refresh the shared DisplayStatus, HDMIStatus or HSRStatus, paint the chosen
 * option and ask for a restart; they then either write the setting and reboot, or repaint from the
 * refreshed status. LED zone and colour-picker handlers update the lighting controls and the
 * m_pick_pixel_all selection, and tab changes pick the sub-pages to show.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Forms = System.Windows.Forms;
using System.Windows.Threading;
using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Reflection;
using System.ServiceProcess;
using System.Management;
using System.Threading;
using RBTEventWatcher;

namespace ControlCenterSpace
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /*
         * ----------------- EventTrigger -----------------
         * 
         * Here is to parse data after received an event 
         * and action a specific item.
         * 
         * 
         */
        private void ParseWMIEventData(Byte[] evBytes)
        {
            MyDebug.show("++++++ Event Trigger ++++++");

            // The try covers the whole dispatch. Any exception is reduced to a log of its HResult
            // as eight hex digits, so a failing handler never escapes to the caller and the
            // closing log line still runs.
            try
            {
                // A buffer whose length differs from evBytesLength is rejected whole and only
                // logged. Past this check, byte 1 names the event type and the other bytes hold
                // per-type data read by index: byte 0 is brightness, 4 is HDMI, 5 is adapter and 6
                // is camera. A type value that no branch below matches falls through with no
                // action and no acknowledgement.
                if (evBytesLength == evBytes.GetLength(0))
                {
                    for (int i = 0; i < 9; i++) 
                    {
                        MyDebug.show(string.Format("evBytes[{0}] = {1}", i, evBytes[i]));
                    }

                    // Response Keyboard Back light event
                    if (evBytes[1] == 0x00)
                    {
                        // IsBrightnessEvent is set for every keyboard backlight event, before and
                        // regardless of the tray and LED checks that follow, so it is true even
                        // when the level is not applied.
                        IsBrightnessEvent = true;
                        MyDebug.show("++++++++++ Adjust keyboard backlight with event ++++++++++");

                        MyDebug.show(string.Format("Event_Alpha = {0}", Event_Alpha));
                        // No backlight level is applied while the window is hidden to the tray,
                        // and Event_Alpha stays as it was.
                        if (!IsHideToTray)
                        {
                            MyDebug.show("============  Brightness event  ============");
                            MyDebug.show(string.Format("Brightness value={0}", evBytes[0]));

                            MyDebug.show(string.Format("IsKeyboardEvent = {0}", IsKeyboardEvent));
                            // The level is applied only when the machine has a keyboard LED,
                            // IsKeyboardEvent is set and LED control is not locked. If any of
                            // these fails, Event_Alpha is left unchanged, so a later event with
                            // the same level is still compared against the older value.
                            if (!IsNonKeyboardLED 
                                && IsKeyboardEvent 
                                && !LockLEDCotrol)
                            {
                                MyDebug.show("==================== Adjust keyboard backlight with event ====================");

                                // Event_Alpha caches the last level sent. With Event_Alpha = 3 and
                                // byte 0 = 3 there is no call, while byte 0 = 4 calls
                                // func_backlight(4) and then stores 4. The cache is updated only
                                // after the call returns, so an exception from func_backlight
                                // leaves the old value in place.
                                if (Event_Alpha != evBytes[0]) // 只有數值不同的時候才需要呼叫func_backlight
                                {
                                    m_special_func.func_backlight(evBytes[0]);
                                    Event_Alpha = evBytes[0];
                                }
                            }
                        }
                    }
                    else if (evBytes[1] == 0x04)  //HDMI
                    {
                        MyDebug.show("============  HDMI event  ============");
                        MyDebug.show(string.Format("HDMI value={0}", evBytes[4]));

                        // HDMI events act only on machines without DDS support. GetDisplayStatus
                        // refreshes DisplayStatus first, and when it reports UMA mode the machine
                        // is moved to hybrid at once, with no restart prompt. The hybrid UI is
                        // then refreshed through m_special_func. No acknowledgement is sent for
                        // this event type.
                        if (!IsSupportDDS)
                        {
                            GetDisplayStatus();

                            if (DisplayStatus == (byte)DisplayMode.UMA_Mode)
                            {
                                SetHybridMode();
                                m_special_func.func_sethybridUI();
                            }
                        }
                    }
                    else if (evBytes[1] == 0x05)  //adapter insert
                    {
                        MyDebug.show("===================== Adapter insert event =====================");
                        MyDebug.show(string.Format("Adapter insert event = {0}", evBytes[5]));

                        // The adapter event only shows a warning. Byte 5 is logged but not
                        // otherwise used, and no acknowledgement is sent.
                        m_special_func.func_ShowAdapterWarning();
                    }
                    else if (evBytes[1] == 0x06)  //camera
                    {
                        MyDebug.show(string.Format("CameraStatus = {0:X}, evBytes[6] = {1:X}", CameraStatus, evBytes[6]));
                        // A camera event acts only when byte 6 differs from the stored
                        // CameraStatus and CameraStatus is nonzero. A stored 0 is treated as no
                        // camera on/off support, and an equal value is treated as a repeat and
                        // ignored.
                        if (CameraStatus != evBytes[6] && CameraStatus != 0)
                        {
                            // When the target device is not found, a message box is shown,
                            // CameraStatus is not updated and nothing is acknowledged, so the next
                            // event carrying the same byte is processed again.
                            if (_HWDevice.IsFoundHWDevice)
                            {
                                MyDebug.show("===================== Camera ON/OFF event =====================");
                                MyDebug.show(string.Format("Camera ON/OFF event = {0}", evBytes[6]));
                                // Byte 6 = 0x02 is handled as camera off and calls SwitchDevice
                                // with true; 0x01 is camera on and calls it with false. In both
                                // cases CameraStatus takes the new byte and event ID 4 is
                                // acknowledged. Any other byte only shows a message box, with no
                                // state change and no acknowledgement.
                                if (evBytes[6] == 0x02)
                                {
                                    MyDebug.show("Camera Event : Camera OFF");
                                    // 執行裝置
                                    _HWDevice.SwitchDevice("Camera", _HWDevice.Device_HWID, true);
                                    // 更新 EC CameraStatus
                                    CameraStatus = evBytes[6];
                                    // 回覆 Clear WMI HotKey event Status
                                    SetEventStatus(4, 1);
                                }
                                else if (evBytes[6] == 0x01)
                                {
                                    MyDebug.show("Camera Event : Camear ON");
                                    _HWDevice.SwitchDevice("Camera", _HWDevice.Device_HWID, false);
                                    CameraStatus = evBytes[6];
                                    SetEventStatus(4, 1);
                                }
                                else
                                {
                                    MessageBox.Show(string.Format("Camera Event : Unknow event data {0:X}", evBytes[6]));
                                }

                            }
                            else
                            {
                                MessageBox.Show("Can't find tartget specific camera");
                            }
                            

                        }
                        else
                        {
                            if (CameraStatus == 0)
                                MyDebug.show("Camera Event : Not support Camear ON/OFF function");
                        }
                    }
                    //For EC triger
                    else if (evBytes[1] == 0x07)
                    {
                        MyDebug.show("============  Performance event  ============");
                        // Performance hotkeys act only on AC power with no Type-C adapter
                        // reported. Otherwise the event is dropped without acknowledgement.
                        if (!IsOnDCMode)
                        {
                            if (!IsTypeCAdapterIn)
                            {
                                // The next mode is derived from the stored power plan by stepping
                                // down one. A stored 0 wraps to MODE_THREE, and any other stored
                                // value n becomes n - 1.
                                uint CurrentMode = (uint)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN);
                                MyDebug.show(string.Format("Old CurrentMode = {0}", CurrentMode));
                                if (CurrentMode == 0)
                                {
                                    CurrentMode = (int)PRORITY_MODE.MODE_THREE; // Audio
                                }
                                else
                                {
                                    CurrentMode--; // sub one
                                }
                                // Each of the three recognised modes first sets the firmware mode
                                // through func_performance_mode_event and then runs the matching
                                // UI handler. A value matching none of them only runs the audio UI
                                // handler. After the switch, event ID 2 is acknowledged whichever
                                // branch ran.
                                MyDebug.show(string.Format("New CurrentMode = {0}", CurrentMode));

                                // switch to the assigned funcion
                                switch (CurrentMode)
                                {
                                    case (int)PRORITY_MODE.MODE_THREE:
                                        MyDebug.show("======================== CHOOSE_CUS_AUDIO ========================");
                                        // set performance mode
                                        m_special_func.func_performance_mode_event((uint)PRORITY_MODE.MODE_THREE);
                                        // switch other relation UI
                                        power_audio_click_func();
                                        break;
                                    case (int)PRORITY_MODE.MODE_TWO:
                                        MyDebug.show("======================== CHOOSE_CUS_GAMING ========================");
                                        // set performance mode
                                        m_special_func.func_performance_mode_event((uint)PRORITY_MODE.MODE_TWO);
                                        // switch other relation UI
                                        power_gaming_click_func();
                                        break;
                                    case (int)PRORITY_MODE.MODE_ONE:
                                        MyDebug.show("======================== CHOOSE_CUS_HIGH ========================");
                                        // set performance mode
                                        m_special_func.func_performance_mode_event((uint)PRORITY_MODE.MODE_ONE);
                                        // switch other relation UI
                                        power_high_click_func();
                                        break;
                                    default:
                                        power_audio_click_func();
                                        break;
                                }
                                // 回覆 Clear WMI HotKey event Status
                                SetEventStatus(2, 1);
                            }
                        }
                    }
                    //For Control Center triger
                    else if (evBytes[1] == 0x08)
                    {
                        // The log states that the UI already exists; the only action for this
                        // event type is acknowledging event ID 3.
                        MyDebug.show("ControlCenter Event : UI already exist, no function to do");
                        // 回覆 Clear WMI HotKey event Status
                        SetEventStatus(3, 1);
                    }
                }
                else
                {
                    MyDebug.show(string.Format("Size Error!! Currrnt data size is {0}, but default data size is {1}",evBytes.GetLength(0),evBytesLength));
                }
            }
            catch (Exception ee)
            {
                MyDebug.show(string.Format("{0:X8}", ee.HResult));
            }

            MyDebug.show("----- Event Trigger -----");
        }
        /// <summary>
        /// Acknowledges a handled hotkey event back to firmware through _WMI. The shared data block
        /// is cleared and given the command and sub-command. EventData then goes into one slot
        /// chosen by EventID: 2 (performance) to a2, 3 (Control Center) to a3, 4 (camera) to a4.
        /// Any other ID sends the command with no slot filled. Callers in this file always pass
        /// EventData 1.
        /// </summary>
        public void SetEventStatus(byte EventID, byte EventData)
        {
            MyDebug.show("++++++++++++ SetEventStatus ++++++++++++");
            _WMI.data.clear();
            _WMI.data.a0 = 0xfb00; //command
            _WMI.data.a1 = 0x400; // sub-command
            // input
            if (EventID == 2)
            {
                _WMI.data.a2 = EventData;
                MyDebug.show(string.Format("Clear performance mode hot key event {0}", _WMI.data.a2));
            }
            else if (EventID == 3)
            {
                _WMI.data.a3 = EventData;
                MyDebug.show(string.Format("Clear ControlCenter hot key event {0}", _WMI.data.a3));
            }
            else if (EventID == 4)
            {
                _WMI.data.a4 = EventData;
                MyDebug.show(string.Format("Clear Camera hot key event {0}", _WMI.data.a4));
            }

            // On a failed call the method logs and returns before the closing log line. The
            // failure is not reported to the caller, since the method returns void.
            if (!(_WMI.ACPIPerformSMI()))
            {
                MyDebug.show("WMI Error");
                return;
            }

            MyDebug.show("------------ SetEventStatus ------------");
        }
        /// <summary>
        /// The three watcher methods act on watcher_acpi only when IsStartToHook is true and do
        /// nothing otherwise. Stop and Restart pause and resume the watcher, while Close disposes
        /// it rather than stopping it.
        /// </summary>
        public void StopMonitorWMIEvent()
        {
            MyDebug.show("StopMonitorWMIEvent");
            if (IsStartToHook)
            {
                watcher_acpi.Stop(); // WMI監控
            }
        }
        public void RestartMonitorWMIEvent()
        {
            MyDebug.show("RestartMonitorWMIEvent");
            if (IsStartToHook)
            {
                watcher_acpi.Start();
            }
        }
        public void CloseMonitorWMIACPIEvent()
        {
            MyDebug.show("CloseMonitorWMIACPIEvent");
            if (IsStartToHook)
            {
                watcher_acpi.Dispose();
            }
        }
        /// <summary>
        /// The LED zone handlers ignore clicks until m_init_okay is set and while
        /// IsFirstInLEDCtrlPage is true. Otherwise they set CurrentZone and reset that one zone's
        /// mode: Led1, Led2 and Led3 all use zone 5, the logo uses zone 1 and the trunk uses zone
        /// 2.
        /// </summary>
        private void Led1_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;

            if (IsFirstInLEDCtrlPage == false)
            {
                CurrentZone = 5;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }
        private void Led2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;

            if (IsFirstInLEDCtrlPage == false)
            {
                CurrentZone = 5;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }
        private void Led3_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;

            if (IsFirstInLEDCtrlPage == false)
            {
                CurrentZone = 5;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }
        private void Led_logo_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;

            MyDebug.show("led_logo_Checked led_logo_Checked led_logo_Checked led_logo_Checked");
            if (IsFirstInLEDCtrlPage == false)
            {
                CurrentZone = 1;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }
        private void Led_trunk_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay) return;

            MyDebug.show("led_trunk_Checked led_trunk_Checked led_trunk_Checked led_trunk_Checked");
            if (IsFirstInLEDCtrlPage == false)
            {
                CurrentZone = 2;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }
        private void assert(bool check)
        {
        }
        private void LEDModule_Audio_Click(object sender, RoutedEventArgs e)
        {
            assert(!IsFirstInLEDCtrlPage);

            // The four LED module handlers (Audio, Gaming, Performance, Custom) run the same two
            // steps: clear GMRegisty.m_updated_check, then call LEDModuleControl(false), so that
            // call always sees the check value at 0.
            GMRegisty.m_updated_check = 0;
            LEDModuleControl(false);
        }
        private void Test_color_input_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press picks a colour; other buttons are ignored.
            if (e.LeftButton != MouseButtonState.Pressed) return;
            test_pick_color();
        }
        /// <summary>
        /// Maps the mouse position on test_color_input to one of eight colours. The colours are
        /// laid out as four columns by two rows of square cells, each a quarter of the control's
        /// width on a side. The chosen colour is applied to every selected LED zone, then the pick
        /// timer is restarted.
        /// </summary>
        private void test_pick_color()
        {
            try
            {
                System.Windows.Point p1 = Mouse.GetPosition(test_color_input);
                // Columns are clamped to 0-3 and rows to 0-1, so clicks past the last column or
                // below the second row still select an edge cell. With Width 200 each cell is 50;
                // a click at (120, 70) gives column 2 and row 1.
                double square = test_color_input.Width / 4;
                int xx = (int)(p1.X / square);
                int yy = (int)(p1.Y / square);
                if (xx < 0) xx = 0;
                if (yy < 0) yy = 0;
                if (xx > 3) xx = 3;
                if (yy > 1) yy = 1;
                // Row-major index from 0 to 7. In the example above, 1 * 4 + 2 = 6 selects the
                // (255, 255, 0) entry.
                int index = yy * 4 + xx;
                System.Drawing.Color[] picker_colors = new System.Drawing.Color[]
                {
                    System.Drawing.Color.FromArgb(0, 0, 0),
                    System.Drawing.Color.FromArgb(0, 0, 255),
                    System.Drawing.Color.FromArgb(0, 255, 0),
                    System.Drawing.Color.FromArgb(255, 0, 0),
                    System.Drawing.Color.FromArgb(0, 255, 255),
                    System.Drawing.Color.FromArgb(255, 0, 255),
                    System.Drawing.Color.FromArgb(255, 255, 0),
                    System.Drawing.Color.FromArgb(255, 255, 255)
                };
                System.Drawing.Color clc = picker_colors[index];
                // The System.Drawing colour is copied channel by channel into a WPF brush.
                // FromArgb with three arguments gives alpha 255, so the brush is opaque.
                System.Windows.Media.Brush xfill = new System.Windows.Media.SolidColorBrush(new System.Windows.Media.Color() { R = clc.R, G = clc.G, B = clc.B, A = clc.A });
                MyDebug.show(string.Format("p1: ({0:0},{1:0}) R{2}-G{3}-B{4}", p1.X, p1.Y, clc.R, clc.G, clc.B));


                // Each zone that is checked, or every zone when LED_select_all is checked, gets
                // the brush on its control and has the colour recorded in m_pick_pixel_all.
                // LED_cur_index is reassigned in each branch before its colour is set. With
                // several zones checked it therefore ends on the last one in the order led1, led2,
                // led3, logo, trunk.
                if (led1.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led1, xfill);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED1;
                    m_pick_pixel_all.LED_cur.color = clc;
                }
                if (led2.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led2, xfill);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED2;
                    m_pick_pixel_all.LED_cur.color = clc;
                }
                if (led3.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led3, xfill);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED3;
                    m_pick_pixel_all.LED_cur.color = clc;
                }

                if (led_logo.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led_logo, xfill);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LOGO;
                    m_pick_pixel_all.LED_cur.color = clc;
                }
                if (led_trunk.IsChecked == true || LED_select_all.IsChecked == true)
                {
                    set_LED(led_trunk, xfill);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.TRUNK;
                    m_pick_pixel_all.LED_cur.color = clc;
                }


                // timer_pick is created once, on the first pick, with a 300 ms interval and
                // timer_pick_Tick as its handler.
                if (timer_pick == null)
                {
                    timer_pick = new System.Windows.Threading.DispatcherTimer();
                    timer_pick.Tick += new EventHandler(timer_pick_Tick);
                    timer_pick.Interval = new TimeSpan(0, 0, 0, 0, 300);    //(hour, minutes, seconds, milliseconds)
                }
                // Stopping before starting restarts the 300 ms interval on every pick. A quick run
                // of clicks therefore gets its first tick 300 ms after the last click rather than
                // one per click.
                timer_pick.Stop();
                timer_pick.Start();
            }
            catch (Exception e)
            {
                MyDebug.show("Exception: " + e.Message + ". 2217");
            }
        }

        /*
         * ----------------- TabSel -----------------
         * 
         * Here is to switch the specific function 
         * for tab selecet event.
         * 
         * 
         */
        private void TabSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting a top-level tab chooses which sub-pages are shown. The fan status starts
            // on the two-fan page and switches to the three-fan page when IsSupport3Fan is set.
            MyDebug.show("+++ TabSel_SelectionChanged +++");
            if (TabSel.SelectedItem == System_mode)
            {
                TabFive.SelectedItem = TabFive1;
                tabControl.SelectedItem = page1_system;
                TabFanStatus.SelectedItem = TabFanStatus_2Fan;
                if (IsSupport3Fan) TabFanStatus.SelectedItem = TabFanStatus_3Fan;
            }
            else if (TabSel.SelectedItem == Display_mode)
            {
                if (IsSupportDDS == false)
                {
                    // On DDS machines the Display tab changes no sub-page. Otherwise the HSR
                    // display page is used when IsSupportHSR is set, the same flag that makes the
                    // SetXModeUI methods paint the controls with suffix 1.
                    if (IsSupportHSR) TabFive.SelectedItem = TabDisplayHSR;
                    else TabFive.SelectedItem = TabFive2;
                    tabControl.SelectedItem = page1_system;
                    TabFanStatus.SelectedItem = TabFanStatus_2Fan;
                    if (IsSupport3Fan) TabFanStatus.SelectedItem = TabFanStatus_3Fan;
                }
            }
            else if (TabSel.SelectedItem == LED_Control)
            {
                tabControl.SelectedItem = page2_led;
            }
            else if (TabSel.SelectedItem == User_Define_Fan)
            {
                int checkfan = 0;
                int tabfan = 0;
                // The User Define Fan tab reads two stored values from GMRegisty. The first sets
                // the fan control check image, and the second, cast to a byte, chooses which
                // user-defined fan view to show.
                checkfan = (int)GMRegisty.GetRegistry((byte)16);
                SetFanContorlCheckImage(checkfan);
                tabfan = (int)GMRegisty.GetRegistry((byte)17);
                ShowUserDefineFan((byte)tabfan, 0);
            }
            else if (TabSel.SelectedItem == Marco_key)
            {
                // The macro key layout is built before its page is selected.
                SetupKeyMarcoLayout();
                tabControl.SelectedItem = page_key_marco;
            }

            // Any selection other than TabOverclock clears MonitorOCData. Selecting TabOverclock
            // leaves the flag as it was.
            if (TabSel.SelectedItem != TabOverclock)
            {
                MyDebug.show("Timer OC stop.+++++++++++++++++++++++++++++++++++++++++++++");
                MonitorOCData = false;
                MyDebug.show("Timer OC stop.-----------------------------");
            }

            MyDebug.show("--- TabSel_SelectionChanged ---");
        }
        /*
         * ----------------- LEDModule_Gaming_Click -----------------
         * 
         * Here is to change to specific setting for module tab gaming be selected
         * user input: mouse click LEDModule_Gaming_Click
         * 
         * 
         * ----------------- End -----------------
         */
        private void LEDModule_Gaming_Click(object sender, RoutedEventArgs e)
        {
            assert(!IsFirstInLEDCtrlPage);

            // Same reset-then-control sequence as the Audio module handler.
            GMRegisty.m_updated_check = 0;
            LEDModuleControl(false);
        }
        /*
         * ----------------- LEDModule_Performance_Click -----------------
         * 
         * Here is to change to specific setting for module tab performance be selected
         * user input: mouse click LEDModule_Performance_Click
         * 
         * 
         * ----------------- End -----------------
         */
        private void LEDModule_Performance_Click(object sender, RoutedEventArgs e)
        {
            assert(!IsFirstInLEDCtrlPage);

            // Same reset-then-control sequence as the Audio module handler.
            GMRegisty.m_updated_check = 0;
            LEDModuleControl(false);
        }
        /*
         * ----------------- LEDModule_Custom_Click -----------------
         * 
         * Here is to change to specific setting for module tab custom be selected
         * user input: mouse click LEDModule_Custom_Click
         * 
         * 
         * ----------------- End -----------------
         */
        private void LEDModule_Custom_Click(object sender, RoutedEventArgs e)
        {
            assert(!IsFirstInLEDCtrlPage);

            // Same reset-then-control sequence as the Audio module handler.
            GMRegisty.m_updated_check = 0;
            LEDModuleControl(false);
        }
        /// <summary>
        /// Sets the graphics and refresh-rate UI at startup. GetDisplayStatus returns the boot-time
        /// status, which is kept in InitDisplayStatus, and as a side effect refreshes DisplayStatus
        /// and HDMIStatus. A status matching no known mode is painted as hybrid.
        /// </summary>
        private void InitialGPUSetting()
        {
            MyDebug.show("+++ InitialGPUSetting +++");

            InitDisplayStatus = GetDisplayStatus();

            switch (InitDisplayStatus)
            {
                case (byte)DisplayMode.Hybrid_Mode:
                    SetHybridModeUI();
                    break;
                case (byte)DisplayMode.Discrete_Mode:
                    SetDiscreteModeUI();
                    break;
                case (byte)DisplayMode.UMA_Mode:
                    SetUMAModeUI();
                    break;
                default:
                    SetHybridModeUI();
                    break;
            }
            // When both the boot-time and current status read as 0, SwitchDevice(false) is called
            // and both fields are recorded as hybrid. GetDisplayStatus returns 0 when the firmware
            // call fails, and in that case it leaves DisplayStatus untouched.
            if (InitDisplayStatus == 0 && DisplayStatus == 0)
            {
                _GPU.SwitchDevice(false);
                InitDisplayStatus = (byte)DisplayMode.Hybrid_Mode;
                DisplayStatus = (byte)DisplayMode.Hybrid_Mode;
            }
            // no DDS support device, then check if show alert mesage for now mode is UMA and external panel is connected
            else if ((!IsSupportDDS) && (InitDisplayStatus == (byte)DisplayMode.UMA_Mode && HDMIStatus == 1))
            {
                // Without DDS, booting in UMA mode with an external display connected (HDMIStatus
                // 1) shows a warning.
                ShowWarningMessage(MessageType.HDMI_Exteral);
            }

            if (IsSupportHSR)
            {
                // An HSR status of 2 is painted as the 240 option, and any other value as 120.
                if (GetHSRStauts() == 2)
                {
                    SetHSROn240UI();
                }
                else
                {
                    SetHSROff120UI();
                }
            }
            MyDebug.show("--- InitialGPUSetting ---");
        }
        /*
         * ----------------- Discrete_Mode_OnClick -----------------
         * 
         * Here is to change to specific setting for discrete graphic be selected
         * user input: mouse click discrete_mode_OnClick
         * 
         * ----------------- End -----------------
         */
        private void discrete_mode_OnClick(object sender, RoutedEventArgs e)
        {
            // Switching to discrete is blocked when BitLocker blocking is enabled and
            // DetectBitLocker reports true. Unlike the hybrid and UMA handlers, this check does
            // not depend on the boot-time mode.
            if (IsBlockBitLocker)
            { // Bitlock
                if (DetectBitLocker())
                {
                    ShowWarningMessage(MessageType.BitLocker_warning);
                    return;
                }
            }

            // The live status is re-read, so the decision and the later cancel repaint use the
            // current firmware state.
            GetDisplayStatus();

            if (DisplayStatus == (byte)DisplayMode.Discrete_Mode)
            {
                /* already discrete mode */
                return;
            }
            else
            {
                // The discrete option is painted before the prompt. On cancel it is repainted as
                // UMA or hybrid from DisplayStatus; any other value leaves the discrete painting
                // in place.
                SetDiscreteModeUI();

                //restart
                if ((ShowWarningMessage_Restart() == true))
                {
                    // UMA -> DISCRETE: the discrete GPU must be enabled first
                    if (!IsNewVGAMode && DisplayStatus == (byte)DisplayMode.UMA_Mode)
                    {
                        // InitialNVDLL follows the device switch, and both come before
                        // SetDisplayControl writes the discrete mode and the reboot. SetHybridMode
                        // keeps the same ordering.
                        _GPU.SwitchDevice(false);
                        InitialNVDLL();
                    }

                    SetDisplayControl((uint)DisplayMode.Discrete_Mode);
                    // The reboot is forced only after the new mode has been written.
                    ForceSystemReboot();
                }
                else//cancle
                {
                    if (DisplayStatus == (byte)DisplayMode.UMA_Mode) SetUMAModeUI();
                    else if (DisplayStatus == (byte)DisplayMode.Hybrid_Mode) SetHybridModeUI();
                }
            }
        }
        private void SetDiscreteModeUI()
        {
            if (IsSupportHSR)
            {
                discrete_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_choose.png", UriKind.Relative));
                discrete_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                hybrid_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
            else
            {
                discrete_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_choose.png", UriKind.Relative));
                discrete_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                hybrid_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
        }
        /*
         * ----------------- Hybrid_Mode_OnClick -----------------
         * 
         * Here is to change to specific setting for hybrid graphic be selected
         * user input: mouse click hybrid_mode_OnClick
         * 
         * ----------------- End -----------------
         */
        private void hybrid_mode_OnClick(object sender, RoutedEventArgs e)
        {
            // Here the BitLocker check applies only when the machine booted in discrete mode.
            if (IsBlockBitLocker && InitDisplayStatus == (byte)DisplayMode.Discrete_Mode)
            { // Bitlock
                if (DetectBitLocker())
                {
                    ShowWarningMessage(MessageType.BitLocker_warning);
                    return;
                }
            }

            GetDisplayStatus();

            if (DisplayStatus == (byte)DisplayMode.Hybrid_Mode)
            {
                /* already hybrid mode */
                return;
            }
            else
            {
                // As with discrete, the hybrid option is painted before the user decides and
                // repainted on cancel.
                SetHybridModeUI();

                // Under the older scheme, only a move away from a boot-time discrete mode needs a
                // restart. The test uses InitDisplayStatus, not the refreshed DisplayStatus. From
                // any other boot mode SetHybridMode runs at once with no prompt. Under the newer
                // scheme every change prompts for a restart.
                if (!IsNewVGAMode)
                {
                    // Discrete -> Hybrid mode
                    if ((InitDisplayStatus == (byte)DisplayMode.Discrete_Mode))
                    {
                        //restart
                        if ((ShowWarningMessage_Restart() == true))
                        {
                            SetHybridMode();
                            ForceSystemReboot();
                        }
                        else // ignore
                        {
                            if (DisplayStatus == (byte)DisplayMode.Discrete_Mode) SetDiscreteModeUI();
                        }
                    }
                    else//UMA->Hybrid don't need to restart
                    {
                        SetHybridMode();
                    }
                }
                else  // if (IsNewVGAMode == true)
                {
                    //restart
                    if ((ShowWarningMessage_Restart() == true))
                    {
                        SetDisplayControl((uint)DisplayMode.Hybrid_Mode);
                        ForceSystemReboot();
                    }
                    else//cancle
                    {
                        if (DisplayStatus == (byte)DisplayMode.Discrete_Mode) SetDiscreteModeUI();
                        else if (DisplayStatus == (byte)DisplayMode.UMA_Mode) SetUMAModeUI();
                    }
                }
            }
        }
        /// <summary>
        /// Writes hybrid mode without rebooting. It relies on DisplayStatus being fresh, which both
        /// callers in this file ensure by calling GetDisplayStatus just before. Coming from UMA,
        /// the GPU device is switched with false and InitialNVDLL is run before SetDisplayControl.
        /// </summary>
        private void SetHybridMode()
        {
            MyDebug.show("+++++++++++++++++ SetHybridMode +++++++++++++++++++++");
            MyDebug.show(string.Format("DisplayStatus = {0}", DisplayStatus));

            if (DisplayStatus == (byte)DisplayMode.UMA_Mode)
            {
                _GPU.SwitchDevice(false);
                InitialNVDLL();
            }

            /* Select Hybrid mode */
            SetDisplayControl((uint)DisplayMode.Hybrid_Mode);
        }
        /// <summary>
        /// Each SetXModeUI painter sets one option to its choose images and the other two to
        /// normal. It paints the suffix-1 controls when IsSupportHSR is set and the plain controls
        /// otherwise, and it changes only images, never firmware state.
        /// </summary>
        private void SetHybridModeUI()
        {
            if (IsSupportHSR)
            {
                hybrid_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_choose.png", UriKind.Relative));
                hybrid_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
            else
            {
                hybrid_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_choose.png", UriKind.Relative));
                hybrid_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
        }
        /// <summary>
        /// The BitLocker check again applies only when the machine booted in discrete mode.
        /// </summary>
        private void uma_mode_OnClick(object sender, RoutedEventArgs e)
        {
            if (IsBlockBitLocker && InitDisplayStatus == (byte)DisplayMode.Discrete_Mode)
            { // Bitlock
                if (DetectBitLocker())
                {
                    ShowWarningMessage(MessageType.BitLocker_warning);
                    return;
                }
            }

            GetDisplayStatus();

            if (DisplayStatus == (byte)DisplayMode.UMA_Mode)
            {
                /* already UMA mode */
                return;
            }
            else
            {
                //*****Check HDMI port to show warning message****//
                if (HDMIStatus == 1)
                {
                    ShowWarningMessage(MessageType.HDMI);
                    return;
                }

                // Under the older scheme, a machine that booted discrete only gets a warning and
                // nothing changes. From any other boot mode the GPU device is switched with true,
                // UMA is written and the UI painted, with no restart. Under the newer scheme UMA
                // is painted and a restart is asked for, as in the other handlers.
                if (!IsNewVGAMode)
                {
                    // Discrete -> UMA
                    if (InitDisplayStatus == (byte)DisplayMode.Discrete_Mode)
                    {
                        ShowWarningMessage(MessageType.DiscreteToUMA);
                        return;
                    }
                    else//hybrid->UMA don't need to restart
                    {
                        _GPU.SwitchDevice(true);
                        SetDisplayControl((uint)DisplayMode.UMA_Mode);
                        SetUMAModeUI();
                    }
                }
                else  // if (IsNewVGAMode == true)
                {
                    SetUMAModeUI();
                    //restart
                    if ((ShowWarningMessage_Restart() == true))
                    {
                        SetDisplayControl((uint)DisplayMode.UMA_Mode);
                        ForceSystemReboot();
                    }
                    else//cancle
                    {
                        if (DisplayStatus == (byte)DisplayMode.Discrete_Mode) SetDiscreteModeUI();
                        else if (DisplayStatus == (byte)DisplayMode.Hybrid_Mode) SetHybridModeUI();
                    }
                }
            }
        }
        private void SetUMAModeUI()
        {
            if (IsSupportHSR)
            {
                uma_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_uma_mode_choose.png", UriKind.Relative));
                uma_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                hybrid_mode1.Content = new BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check1.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
            else
            {
                uma_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_uma_mode_choose.png", UriKind.Relative));
                uma_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                hybrid_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
        }
        //*****HSR Module*****//
        private void HSR_ON_240_OnClick(object sender, RoutedEventArgs e)
        {
            // Both refresh-rate handlers re-read HSRStatus through GetHSRStauts and return if the
            // chosen rate is already set. They then paint the chosen option and either write the
            // new status and reboot, or repaint the other option on cancel.
            MyDebug.show("+++++++++ HSR_ON_240_OnClick +++++++++");
            GetHSRStauts();

            if (HSRStatus == (uint)HSR_Mode.ON_240)
            {
                /* already is HSR On Mode */
                return;
            }

            SetHSROn240UI();

            //restart
            if ((ShowWarningMessage_Restart() == true))
            {
                MyDebug.show("================ HSR Click restart ================");
                // The new HSR status is written before the reboot is forced.
                SetHSRStatus((byte)HSR_Mode.ON_240);
                MyDebug.show("================ HSR Click Force restart ===================");
                ForceSystemReboot();
            }
            else//cancle
            {
                SetHSROff120UI();
            }
            MyDebug.show("--------- HSR_ON_240_OnClick ---------");
        }
        private void SetHSROn240UI()
        {
            HSR_240_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_hsr_240_mode_choose.png", UriKind.Relative));
            HSR_240_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
            HSR_120_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_hsr_120_mode_normal.png", UriKind.Relative));
            HSR_120_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
        }
        private void HSR_OFF_120_OnClick(object sender, RoutedEventArgs e)
        {
            MyDebug.show("+++++++++ HSR_OFF_120_OnClick +++++++++");
            GetHSRStauts();

            if (HSRStatus == (byte)HSR_Mode.OFF_120)
            {
                /* already is HSR off Mode */
                return;
            }

            SetHSROff120UI();

            //restart
            if ((ShowWarningMessage_Restart() == true))
            {
                // The new HSR status is written before the reboot is forced.
                SetHSRStatus((byte)HSR_Mode.OFF_120);
                ForceSystemReboot();
            }
            else//cancle
            {
                SetHSROn240UI();
            }
            MyDebug.show("--------- HSR_OFF_120_OnClick ---------");
        }
        private void SetHSROff120UI()
        {
            HSR_120_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_hsr_120_mode_choose.png", UriKind.Relative));
            HSR_120_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_hsr_120_mode_choose.png", UriKind.Relative));
            HSR_240_mode.Content = new BitmapImage(new Uri("res3/System Mode/ic_hsr_240_mode_normal.png", UriKind.Relative));
            HSR_240_mode_check.Source = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
        }
        //function
        private uint GetDisplayStatus()
        {
            // Reads graphics state through the shared _WMI block: a2 becomes DisplayStatus and a3
            // HDMIStatus. a4, the boot-time status, is returned without being stored here. On a
            // failed call it returns 0 and leaves both fields as they were, so callers that read
            // DisplayStatus afterwards see the last good value.
            _WMI.data.clear();
            _WMI.data.a0 = 0xfa00; //command
            _WMI.data.a1 = 0x203; // sub command
            if (!(_WMI.ACPIPerformSMI()))
            {
                return 0;
            }
            DisplayStatus = _WMI.data.a2; // AGPU_DGPU_MODE
            HDMIStatus = _WMI.data.a3; // HDMI
            MyDebug.show(string.Format("DisplayStatus = {0}", _WMI.data.a2));
            MyDebug.show(string.Format("HDMIStatus = {0}", _WMI.data.a3));
            MyDebug.show(string.Format("InitDisplayStatus = {0}", _WMI.data.a4));
            return _WMI.data.a4;
        }
    }
}
