/*
 * Reads model and board data from firmware through _WMI and adapts the main window's LED, display,
 * fan and tab layout to what the firmware reports. It also subscribes to a firmware WMI event,
 * decodes each event's byte array into keyboard backlight, HDMI, adapter, camera, performance-mode
 * or ControlCenter actions, and acknowledges handled hot keys back to firmware through
 * SetEventStatus. Every firmware call uses the shared _WMI.data buffer in the same order: clear
 * it, set a0 to GET_FUNC or SET_FUNC and a1 to an ID, call ACPIPerformSMI, then read results from
 * the same fields, a0 included. The LED page handlers choose a zone or color and hand it on, and
 * the GPU handlers set the display mode UI and start a reboot switch.
 */
using System;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Timers;
using ControlCenterSpace.LEDInterface;

namespace ControlCenterSpace{
    public partial class MainWindow : Window
    {  
        /// <summary>
        /// Queries the model SKU and then, in a fixed order, picks per-SKU pages and LED zones,
        /// applies the DDS layout, preselects a default zone, sets IsNewPowerMode, loads fan data
        /// and sets IsNonKeyboardLED. IsSupportDDS is only read here; it holds whatever
        /// GetHardwareStatus last stored, so the DDS layout depends on that call having run first.
        /// </summary>
        private void HiddenLEDControlPage()
        {
            // Clearing first keeps values left in a2..a6 by an earlier call out of this request.
            _WMI.data.clear();
            _WMI.data.a0 = (uint)BIOS.MyWmiBase.ACPIWMI_CMD.GET_FUNC;
            _WMI.data.a1 = (uint)BIOS.MyWmiBase.PARA_SYSTEMCTRL_ID.MODELSKUID;
            // On a failed call the method returns before ModelSKUID is stored, so no later step
            // runs and IsNonKeyboardLED, IsNewPowerMode and the fan tab keep their earlier state.
            if (false == _WMI.ACPIPerformSMI())
            {
                return;
            }
            // The SKU comes back in a2 and is kept in ModelSKUID for the CheckIsNonKeyboardLED
            // call at the end.
            ModelSKUID = _WMI.data.a2;
            MyDebug.show(string.Format("=========== _WMI.data.a0={0:X} ===========", _WMI.data.a0));
            MyDebug.show(string.Format("=========== _WMI.data.a2={0} ===========", _WMI.data.a2));
            // This relies on the SKU enum being numerically ordered: any SKU below CYBEREL_M17A
            // returns here without the DDS, fan or IsNonKeyboardLED steps below, so new models
            // need values at or above it.
            if (_WMI.data.a2 < (uint)ModelSKUID_list.CYBEREL_M17A)
            {   //exclude series before M17 support ModelSKUID
                return;
            }
            // Each case selects the notebook and cover picture pages, hides the LED zones the
            // model lacks and sets capability flags; several cases swap in different images when
            // NotIxridexUnit is true.
            switch (_WMI.data.a2)
            {
                // The whole LED page and its tab are hidden here, and the positive top with equal
                // negative bottom margins shift System_mode, sep1 and Display_mode down by 25, 75
                // and 100 without changing the space each takes in the layout.
                case (uint)ModelSKUID_list.CYBEREL_M17A: // M17 / M18 non-RGB Keyboard & non-RGB AIP
                    page2_led.Visibility = Visibility.Hidden;
                    LED_Control.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;
                    sep2.Visibility = Visibility.Hidden;
                    sep2.IsEnabled = false;
                    System_mode.Margin = new Thickness(0, 25, 0, -25);
                    sep1.Margin = new Thickness(0, 75, 0, -75);
                    Display_mode.Margin = new Thickness(0, 100, 0, -100);
                    break;
                // This SKU pairs the NLX notebook page with the NLZ cover page and hides the logo
                // and trunk zones, leaving led1 to led3.
                case (uint)ModelSKUID_list.CYBEREL_M17B: // M17/ M18
                    page_NB_NLX.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    IsDefaultUseKeyboard = true;
                    led_logo.Visibility = Visibility.Hidden;
                    led_trunk.Visibility = Visibility.Hidden;
                    break;
                case (uint)ModelSKUID_list.CYBEREL_M15A: // M15 / M15R5
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;//21FEB2020
                    IsDefaultUseKeyboard = false;
                    // With NotIxridexUnit the cover picture is replaced and the logo zone hidden;
                    // the keyboard backlight picture is swapped only when IsVeldabexUnit is also
                    // true.
                    if (true == NotIxridexUnit)
                    {
                        image1.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (true == IsVeldabexUnit) {
                            image_nlz_kb.Source = new BitmapImage(new Uri("res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }
                    break;
                // led1 to led3 are hidden, so a zone is checked explicitly: trunk when
                // NotIxridexUnit hides the logo, otherwise logo.
                case (uint)ModelSKUID_list.VELDABEX_COMMON: // M15 / M15R5 / N4213D
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;//21FEB2020
                    led1.Visibility = Visibility.Hidden;
                    led2.Visibility = Visibility.Hidden;
                    led3.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;
                    if (true == NotIxridexUnit)
                    {
                        image1.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (true == IsVeldabexUnit)
                        {
                            image_nlz_kb.Source = new BitmapImage(new Uri("res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }
                    break;
                // IsSupport3Fan decides later whether the SYS fan data is parsed and which fan
                // status tab TabSel_SelectionChanged shows; IsNewVGAMode changes what
                // discrete_mode_OnClick does before a reboot.
                case (uint)ModelSKUID_list.CYBEREL_M15B:   // M15X
                    IsNLY = true;
                    IsNewVGAMode = true;
                    IsSupport3Fan = true;
                    HotKey_Performance = true;
                    HotKey_ControlCenter = true;
                    page_NB_NLY.IsSelected = true;
                    page_Cover_NLY.IsSelected = true;
                    IsDefaultUseKeyboard = false;
                    led_trunk.Visibility = Visibility.Hidden;
                    if (true == NotIxridexUnit)
                    {
                        image1.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (true == IsVeldabexUnit) {
                            image_nly.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        } else {
                            image_nly.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }
                    break;
                // Same flags and pages as CYBEREL_M15B, but led1 to led3 and the trunk zone are
                // hidden and the keyboard is marked non-RGB.
                case (uint)ModelSKUID_list.VELDABEX_COMMON_LOGO:   // M15X / N4212D
                    IsNLY = true;
                    IsNewVGAMode = true;
                    IsSupport3Fan = true;
                    HotKey_Performance = true;
                    HotKey_ControlCenter = true;
                    page_NB_NLY.IsSelected = true;
                    page_Cover_NLY.IsSelected = true;
                    led1.Visibility = Visibility.Hidden;
                    led2.Visibility = Visibility.Hidden;
                    led3.Visibility = Visibility.Hidden;
                    led_trunk.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;
                    if (true == NotIxridexUnit)
                    {
                        image1.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (true == IsVeldabexUnit) {
                            image_nly.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        } else {
                            image_nly.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }
                    break;
                // Follows the CYBEREL_M15A steps and also sets IsNewVGAMode.
                case (uint)ModelSKUID_list.CYBEREL_M15_RTX3000A: // M15 RTX30 / N4212D RTX3080
                    IsNewVGAMode = true;
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;//21FEB2020
                    IsDefaultUseKeyboard = false;
                    if (true == NotIxridexUnit)
                    {
                        image1.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (true == IsVeldabexUnit) {
                            image_nlz_kb.Source = new BitmapImage(new Uri("res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }
                    break;
                // Unlike CYBEREL_M15A, the logo zone is hidden only on NotIxridexUnit units that
                // are not Veldabex units.
                case (uint)ModelSKUID_list.CYBEREL_M15_RTX3000B: // M15 RTX30 / N4212D RTX3080 PVT
                    IsNewVGAMode = true;
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    led1.Visibility = Visibility.Hidden;
                    led2.Visibility = Visibility.Hidden;
                    led3.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;
                    if (true == NotIxridexUnit)
                    {
                        image1.Source = new BitmapImage(new Uri("res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (true == IsVeldabexUnit) {
                            image_nlz_kb.Source = new BitmapImage(new Uri("res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        } else { //M15 RTX3080 PVT
                            led_logo.Visibility = Visibility.Hidden;
                        }
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }
                    break;
                // A SKU at or above CYBEREL_M17A with no case only logs here; the DDS, fan and
                // IsNonKeyboardLED steps below still run for it.
                default:
                    MyDebug.show(string.Format("Unknown series. model SKU = {0:X}", _WMI.data.a2));
                    break;
            }

            // In DDS mode the display tab and header are hidden, the system tab is shifted down
            // and the LED tab is moved up by 50 to fill the gap.
            if (IsSupportDDS)
            {
                Display_mode.Visibility = Visibility.Hidden;
                sep2.Visibility = Visibility.Hidden;
                sep2.IsEnabled = false;
                System_mode.Margin = new Thickness(0, 25, 0, -25);
                sep1.Margin = new Thickness(0, 75, 0, -75);
                LED_Control.Margin = new Thickness(0, -50, 0, 50);
                header2.Visibility = Visibility.Hidden;
            }
            // When led1 is hidden, the first visible zone of logo then trunk is checked so the LED
            // page opens with a zone selected. Example: VELDABEX_COMMON with NotIxridexUnit false
            // hides led1 to led3, leaves the logo visible, and the logo ends up checked.
            if (led1.Visibility == Visibility.Hidden)
            {
                if (led_logo.Visibility == Visibility.Visible)
                {
                    led_logo.IsChecked = true;
                }
                else if (led_trunk.Visibility == Visibility.Visible)
                {
                    led_trunk.IsChecked = true;
                }
            }
            // a0 is read back after the MODELSKUID query; SUPPORT_PLATFORM_POWER_MODE is the
            // inclusive lower bound for the new power mode.
            if (_WMI.data.a0 >= (uint)BIOS.MyWmiBase.support_status.SUPPORT_PLATFORM_POWER_MODE)
            {
                IsNewPowerMode = true;
            }
            else
            {
                IsNewPowerMode = false;
            }
            // For a returned a0 of SUPPORT_NEW_USER_FAN or more, the fan data is set up, fetched and
            // then parsed in this order; the parse steps read Default_Fan and Default_Fan_SYS.
            if (_WMI.data.a0 >= (uint)BIOS.MyWmiBase.support_status.SUPPORT_NEW_USER_FAN)
            {
                // The tab is made visible before the fan data is loaded; the Veldabex step below
                // can hide it again.
                User_Define_Fan.Visibility = Visibility.Visible;
                SetInitialFanControl();
                GetDefaultFanData();
                ParsingDefaultFanData(Default_Fan);
                if (IsSupport3Fan)
                {
                    ParsingDefaultSYSFanData(Default_Fan_SYS);
                }
                else {
                    // RemoveAt throws ArgumentOutOfRangeException if the combo box holds fewer
                    // than three items at this point.
                    combo_UserFanType.Items.RemoveAt(2);//3 fan speed mmdels => CPU+DGPU+SYS
                }
            }
            // This runs after the fan block, so on Veldabex units the fan tab is hidden even when
            // the SUPPORT_NEW_USER_FAN check has just shown it.
            if (IsVeldabexUnit) {
                User_Define_Fan.Visibility = Visibility.Hidden;
                sep3.Visibility = Visibility.Hidden;
            }
            // The returned value is not used here; the IsNonKeyboardLED field it sets is what
            // ParseWMIEventData reads to skip backlight handling.
            CheckIsNonKeyboardLED(ModelSKUID);
        }

        /// <summary>
        /// Only CYBEREL_M17A sets the flag; any other SKU clears it, and the stored value is also
        /// returned.
        /// </summary>
        private bool CheckIsNonKeyboardLED(uint SKUID) {
            if (SKUID == (uint)ModelSKUID_list.CYBEREL_M17A)                   //M17R5
            {
                IsNonKeyboardLED = true;
            } else {
                IsNonKeyboardLED = false;
            }
            MyDebug.show(string.Format("==================  IsNonKeyboardLED = {0} ===================",IsNonKeyboardLED));
            return IsNonKeyboardLED;
        }

        /// <summary>
        /// Reads the BOARD_BIT data: a4 decides HSR support, a6 decides DDS support and a5 is kept
        /// as CameraStatus. On a failed call nothing is changed, so the flags and CameraStatus keep
        /// their earlier values.
        /// </summary>
        private void GetHardwareStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = (uint)BIOS.MyWmiBase.ACPIWMI_CMD.GET_FUNC;
            _WMI.data.a1 = (uint)BIOS.MyWmiBase.PARA_SYSTEMCTRL_ID.BOARD_BIT;
            if (_WMI.ACPIPerformSMI())
            {
                if (_WMI.data.a4 == (uint)BIOS.MyWmiBase.Display_Control.Display_HSR)
                {
                    IsSupportHSR = true;
                }
                else
                {
                    IsSupportHSR = false;
                }
                if(_WMI.data.a6 == (uint)BIOS.MyWmiBase.Display_Control.Display_DDS)
                {
                    IsSupportDDS = true;
                }
                else
                {
                    IsSupportDDS = false;
                }

                // ParseWMIEventData treats a CameraStatus of 0 as no camera switch support and
                // compares later camera events against this stored value.
                CameraStatus = _WMI.data.a5;
            }
        }

        /// <summary>
        /// Writes the four LED module strings from their LED_ fields and resets POWER_STATUS to 1
        /// and FAN_POLICY, LED_POLICY and POWERPLAN_ORIG to 0.
        /// </summary>
        public void SetDefaultRegistry()
        {
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.GAME, LED_Gaming);
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.PERF, LED_HighPerformance);
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.AUDIO, LED_Audio);
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.CUSTOM, LED_Custom);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWER_STATUS, 1);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.FAN_POLICY, 0);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.LED_POLICY, 0);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN_ORIG, 0);
        }

        /// <summary>
        /// Sends the same MODELSKUID query as HiddenLEDControlPage but only compares the returned
        /// a0 with 260; a failed call also gives false.
        /// </summary>
        public bool CheckBIOSVersion()
        {
            _WMI.data.clear();
            _WMI.data.a0 = (uint)BIOS.MyWmiBase.ACPIWMI_CMD.GET_FUNC;
            _WMI.data.a1 = (uint)BIOS.MyWmiBase.PARA_SYSTEMCTRL_ID.MODELSKUID;

            if (_WMI.ACPIPerformSMI())
            {
                if (_WMI.data.a0 >= 260)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts one WMI event watcher for the ACPI event class. IsStartToHook is set only after
        /// Start succeeds, so if a ManagementException is thrown the flag stays false and a later
        /// call tries again; once true, further calls do nothing.
        /// </summary>
        private void MonitorWMIACPIEvent()
        {
            try
            {
                if (!IsStartToHook)
                {
                    MyDebug.show("IsStartToHook");
                    WqlEventQuery query_acpi = new WqlEventQuery(WMIACPIEventClass);
                    ManagementScope scope_acpi = new ManagementScope(WMIACPINamespace);
                    watcher_acpi = new ManagementEventWatcher(scope_acpi, query_acpi);
                    // The handler is attached before Start so no event arriving right after Start
                    // is missed.
                    watcher_acpi.EventArrived += new EventArrivedEventHandler(HandleWMIACPIEvent);
                    watcher_acpi.Start();
                    IsStartToHook = true;
                }
            }

            /* WMI error code check */
            catch (ManagementException err)
            {
                // The WMI error code is logged in decimal and again in hex.
                MyDebug.show("ManagementException: " + err.ErrorCode + " (0x" + err.ErrorCode.ToString("X") + ")");
            }
        }

        /* triggered by WMI ACPI event */
        private void HandleWMIACPIEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // A missing EventDetail property or a value that is not a byte array throws here
                // and is only logged.
                ParseWMIEventData((byte[])e.NewEvent["EventDetail"]);
            }
            catch (Exception ex)
            {
                MyDebug.show(string.Format("{0:X8}", ex.HResult));
            }
        }

        /// <summary>
        /// Byte 0 carries the backlight level and doubles as a reference value, bytes 4 to 8 flag
        /// HDMI, adapter, camera, performance and ControlCenter events. Bytes 4 to 8 are handled
        /// only when byte 0 equals Event_Alpha; a different byte 0 is stored as the new Event_Alpha
        /// with nothing dispatched. Example: with Event_Alpha 3, an event whose byte 0 is 5 only
        /// adjusts the backlight and sets Event_Alpha to 5; the next event with byte 0 of 5 has its
        /// event bytes dispatched.
        /// </summary>
        private void ParseWMIEventData(byte[] evBytes)
        {
            MyDebug.show("++++++ Event Trigger ++++++");
            try
            {
                // Arrays of any other length are rejected; the logging loop below reads indexes 0
                // to 8, so evBytesLength under 9 would end in the catch block.
                if (evBytesLength == evBytes.GetLength(0))
                {
                    // 0xFF marks the reference as unset, so the first event adopts its own byte 0
                    // and passes the comparison below.
                    if (Event_Alpha == 0xFF)//userstation start the monitor->HandleWMIACPIEvent get event and evBytes value = 0
                    {
                        Event_Alpha = evBytes[0];
                    }
                    for (int i = 0; i < 9; i++)
                    {
                        MyDebug.show(string.Format("evBytes[{0}] = {1}", i, evBytes[i]));
                    }

                    // Backlight changes from events are skipped while the window is hidden to the
                    // tray.
                    if (!IsHideToTray)
                    {
                        MyDebug.show("============  Brightness event  ============");
                        MyDebug.show(string.Format("Brightness value={0}", evBytes[0]));
                        MyDebug.show(string.Format("IsKeyboardEvent = {0}", IsKeyboardEvent));
                        if (!IsNonKeyboardLED) {
                            // Only an event with bytes 4 to 8 all zero counts as a backlight
                            // event. Example: bytes 4 to 8 of 0,0,0,0,0 pass, while a 1 in byte 4
                            // (HDMI) blocks the backlight change.
                            bool IsBacklightEvent = true;
                            for (int i = 0; i < 5; i++) {
                                if (evBytes[i + 4] != 0) {
                                    IsBacklightEvent = false;
                                }
                            }
                            // IsKeyboardEvent must be set and LockLEDCotrol clear; byte 0 is then
                            // passed on as the backlight level.
                            if (IsBacklightEvent && IsKeyboardEvent && !LockLEDCotrol)
                            {
                                MyDebug.show("==================== Adjust keyboard backlight with event ====================");
                                m_special_func.func_backlight(evBytes[0]);
                            }
                        }
                    }
                    // Only the first nonzero event byte in the order 4, 5, 6, 7, 8 is handled; the
                    // else-if chain drops any others in the same event.
                    if (Event_Alpha == evBytes[0])
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            MyDebug.show(string.Format("evBytes[{0}] = {1}", i + 4, evBytes[4 + i]));
                        }
                        if (evBytes[4] == 1) //HDMI Event 
                        {
                            MyDebug.show("============  HDMI event  ============");
                            MyDebug.show(string.Format("HDMI value={0}", evBytes[4]));
                            // HDMI events only act when the current display status reads UMA; the
                            // mode is then switched to hybrid and the UI updated.
                            if (!IsSupportDDS) //APUMA NO NEED to change to hybrid mode when HDMI plug
                            {
                                GetDisplayStatus();
                                if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.UMA)
                                {
                                    SetHybridMode();
                                    m_special_func.func_sethybridUI();
                                }
                            }
                        }
                        else if (evBytes[5] == 0x9F) //Power Adapter Event
                        {
                            MyDebug.show("===================== Adapter insert event =====================");
                            MyDebug.show(string.Format("Adapter insert event = {0}", evBytes[5]));
                            m_special_func.func_ShowAdapterWarning();
                        }
                        else if (evBytes[6] != 0) //Camear Event 
                        {
                            MyDebug.show(string.Format("CameraStatus = {0:X}, evBytes[6] = {1:X}", CameraStatus, evBytes[6]));
                            // A camera value is acted on only when it differs from the stored
                            // CameraStatus and that status is nonzero, so a repeated value is
                            // ignored. Example: stored status equal to CAMERA_ON and an event
                            // carrying CAMERA_OFF switches the device, while a second CAMERA_OFF
                            // event does nothing.
                            if ((CameraStatus != evBytes[6]) && (0 != CameraStatus))
                            {

                                if (_HWDevice.IsFoundHWDevice)
                                {
                                    MyDebug.show("===================== Camera ON/OFF event =====================");
                                    MyDebug.show(string.Format("Camera ON/OFF event = {0}", evBytes[6]));
                                    if (evBytes[6] == (byte)GM_TABLE.HID_DATA.CAMERA_OFF)
                                    {
                                        MyDebug.show("Camera Event : Camera OFF");
                                        // SwitchDevice gets true for CAMERA_OFF and false for
                                        // CAMERA_ON; the new value is stored and event 4 is
                                        // cleared in firmware.
                                        _HWDevice.SwitchDevice("Camera", _HWDevice.Device_HWID, true);
                                        CameraStatus = evBytes[6];
                                        SetEventStatus(4, 1);
                                    }
                                    else if (evBytes[6] == (byte)GM_TABLE.HID_DATA.CAMERA_ON)
                                    {
                                        MyDebug.show("Camera Event : Camear ON");
                                        _HWDevice.SwitchDevice("Camera", _HWDevice.Device_HWID, false);
                                        CameraStatus = evBytes[6];
                                        SetEventStatus(4, 1);
                                    }
                                    else
                                    {
                                        // An unknown camera value only shows a message box;
                                        // CameraStatus is not updated and the event is not
                                        // cleared.
                                        MessageBox.Show(string.Format("Camera Event : Unknow event data {0:X}", evBytes[6]));
                                    }

                                }
                                else
                                {
                                    MessageBox.Show("Can't find tartget specific camera");
                                }
                            }
                            else if (CameraStatus == 0)
                            {
                                MyDebug.show("Camera Event : Not support Camear ON/OFF function");
                            }

                        }
                        else if (evBytes[7] != 0) // Performance Event , FN_ESC 
                        {
                            MyDebug.show("============  Performance event  ============");
                            // On DC power or with a Type-C adapter the performance key is ignored
                            // and the event is not cleared.
                            if ((false == IsOnDCMode) && (false == IsTypeCAdapterIn))
                            {
                                UInt32 current_power_mode = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN);
                                MyDebug.show(string.Format("Old CurrentMode = {0}", current_power_mode));

                                // The stored POWERPLAN value steps down by one and wraps from 0 to
                                // 2. Example: 2 gives 1, 1 gives 0, 0 gives 2; a stored 5 gives 4,
                                // which matches no case and falls to the default branch.
                                if (current_power_mode == 0)
                                {
                                    current_power_mode = 2;
                                }
                                else
                                {
                                    current_power_mode--;
                                }
                                MyDebug.show(string.Format("New CurrentMode = {0}", current_power_mode));

                                switch (current_power_mode)
                                {
                                    // func_performance_mode_event receives 2, 1 and 0 for AUDIO,
                                    // GAMING and PERF; the default branch applies the audio mode
                                    // without calling it.
                                    case (uint)MY_DATA_FAN_CONTROL.TABCTRL_PERF.AUDIO: // CHOOSE_CUS_AUDIO:
                                        MyDebug.show("======================== CHOOSE_CUS_AUDIO ========================");
                                        m_special_func.func_performance_mode_event(2);
                                        power_audio_click_func();
                                        break;
                                    case (uint)MY_DATA_FAN_CONTROL.TABCTRL_PERF.GAMING: // CHOOSE_CUS_GAMING:
                                        MyDebug.show("======================== CHOOSE_CUS_GAMING ========================");
                                        m_special_func.func_performance_mode_event(1);
                                        power_gaming_click_func();
                                        break;

                                    case (uint)MY_DATA_FAN_CONTROL.TABCTRL_PERF.PERF: // CHOOSE_CUS_HIGH:
                                        MyDebug.show("======================== CHOOSE_CUS_HIGH ========================");
                                        m_special_func.func_performance_mode_event(0);
                                        power_high_click_func();
                                        break;

                                    default:
                                        power_audio_click_func();
                                        break;
                                }
                                // Clears event 2 in firmware after any mode is applied, including
                                // the default branch.
                                SetEventStatus(2, 1);
                            }
                        }
                        else if (evBytes[8] != 0)// ControlCenter Event
                        {
                            // The UI is already running, so this event is only acknowledged as
                            // event 3.
                            MyDebug.show("ControlCenter Event : UI already exist, no function to do");
                            SetEventStatus(3, 1);
                        }
                    }
                    else
                    {
                        // A new byte 0 becomes the reference for the next event; the event bytes
                        // of this one are not dispatched.
                        Event_Alpha = evBytes[0];
                    }
                }
                else
                {
                    // A size error leaves Event_Alpha unchanged.
                    MyDebug.show(string.Format("Size Error!! Currrnt data size is {0}, but default data size is {1}", evBytes.GetLength(0), evBytesLength));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an index out of range on a short array, is logged by
                // HResult and the closing log line still runs.
                MyDebug.show(string.Format("{0:X8}", ex.HResult));
            }

            MyDebug.show("----- Event Trigger -----");
        }

        /// <summary>
        /// Sends a NOTIFYCLEAREVENT request with EventData in a2 for event 2, a3 for event 3 or a4
        /// for event 4. Any other EventID still sends the request with those fields left zero. A
        /// failed call is only logged.
        /// </summary>
        public void SetEventStatus(byte EventID, byte EventData)
        {
            MyDebug.show("++++++++++++ SetEventStatus ++++++++++++");
            _WMI.data.clear();
            _WMI.data.a0 = (uint)BIOS.MyWmiBase.ACPIWMI_CMD.SET_FUNC;
            _WMI.data.a1 = (uint)BIOS.MyWmiBase.PARA_SYSTEMCTRL_ID.NOTIFYCLEAREVENT;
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

            if (!_WMI.ACPIPerformSMI())
            {
                MyDebug.show("WMI Error");
                return;
            }
            MyDebug.show("------------ SetEventStatus ------------");
        }

        /// <summary>
        /// Stop, restart and close all act only once MonitorWMIACPIEvent has set IsStartToHook.
        /// </summary>
        public void StopMonitorWMIEvent()
        {
            MyDebug.show("StopMonitorWMIEvent");
            if (IsStartToHook)
            {
                watcher_acpi.Stop();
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
        /// <summary>
        /// IsStartToHook stays true after Dispose, so a later MonitorWMIACPIEvent call does not
        /// create a new watcher.
        /// </summary>
        public void CloseMonitorWMIACPIEvent()
        {
            MyDebug.show("CloseMonitorWMIACPIEvent");
            if (IsStartToHook)
            {
                watcher_acpi.Dispose();
            }
        }


        //PageLed
        private void Led1_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
                return;
            if (!IsFirstInLEDCtrlPage)
            {
                CurrentZone = 5;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }

        private void Led2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
                return;
            if (!IsFirstInLEDCtrlPage)
            {
                CurrentZone = 5;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }

        private void Led3_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
                return;
            if (!IsFirstInLEDCtrlPage)
            {
                CurrentZone = 5;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }

        /// <summary>
        /// The logo zone is zone 1.
        /// </summary>
        private void Led_logo_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
                return;
            MyDebug.show("led_logo_Checked led_logo_Checked led_logo_Checked led_logo_Checked");
            if (!IsFirstInLEDCtrlPage)
            {
                CurrentZone = 1;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }

        /// <summary>
        /// The trunk zone is zone 2.
        /// </summary>
        private void Led_trunk_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
                return;
            MyDebug.show("led_trunk_Checked led_trunk_Checked led_trunk_Checked led_trunk_Checked");
            if (!IsFirstInLEDCtrlPage)
            {
                CurrentZone = 2;
                ResetSingleZoneLEDMode(CurrentZone);
            }
        }

        private void assert(bool check)
        {
        }

        /// <summary>
        /// Each of the four LED module handlers sets m_updated_check to 0 before calling
        /// LEDModuleControl(false).
        /// </summary>
        private void LEDModule_Audio_Click(object sender, RoutedEventArgs e)
        {
            assert(true != IsFirstInLEDCtrlPage);
            GMRegisty.m_updated_check = 0; //force to update = true
            LEDModuleControl(false);
        }

        /// <summary>
        /// Only a left button press picks a color.
        /// </summary>
        private void Test_color_input_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;
            test_pick_color();
        }

        /// <summary>
        /// Maps the click position on the swatch to one of eight fixed colors, paints every checked
        /// zone, or all zones when LED_select_all is checked, and records the color in
        /// m_pick_pixel_all. When several zones are painted, LED_cur_index ends on the last one in
        /// the order led1, led2, led3, logo, trunk.
        /// </summary>
        private void test_pick_color()
        {
            try
            {
                Point pos1 = Mouse.GetPosition(test_color_input);
                // Width/4 is used as the cell size on both axes, so the swatch is read as a 4x2
                // grid of square cells. Example: Width 200 gives a cell of 50, and a click at
                // (120, 60) gives column 2 and row 1, so index 6, which is (255, 255, 0).
                double cellSize = test_color_input.Width / 4.0f;
                int column = (int)(pos1.X / cellSize);
                int row = (int)(pos1.Y / cellSize);
                // The clamps keep clicks outside the swatch on the edge cells, so colorIndex stays
                // within 0..7.
                if (column < 0)
                    column = 0;
                if (row < 0)
                    row = 0;
                if (column > 3)
                    column = 3;
                if (row > 1)
                    row = 1;
                int colorIndex = row * 4 + column;
                // Index order runs row by row: 0 to 3 on the top row, 4 to 7 on the bottom row.
                System.Drawing.Color[] system_color_4 = new System.Drawing.Color[]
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
                System.Drawing.Color color = system_color_4[colorIndex];
                // Copies the System.Drawing color channels into a WPF brush, since the LED
                // controls take a WPF Brush.
                Brush brush = new SolidColorBrush()
                {
                    Color = new System.Windows.Media.Color()
                    {
                        R = color.R,
                        G = color.G,
                        B = color.B,
                        A = color.A
                    }
                };
                MyDebug.show(string.Format("p1: ({0:0},{1:0}) R{2}-G{3}-B{4}", pos1.X, pos1.Y, color.R, color.G, color.B));
                if ((true == led1.IsChecked) || (true == LED_select_all.IsChecked))
                {
                    set_LED(led1, brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED1;
                    m_pick_pixel_all.LED_cur.color = color;
                }
                if ((true == led2.IsChecked) || (true == LED_select_all.IsChecked))
                {
                    set_LED(led2, brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED2;
                    m_pick_pixel_all.LED_cur.color = color;
                }
                if ((true == led3.IsChecked) || (true == LED_select_all.IsChecked))
                {
                    set_LED(led3, brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED3;
                    m_pick_pixel_all.LED_cur.color = color;
                }
                if ((true == led_logo.IsChecked) || (true == LED_select_all.IsChecked))
                {
                    set_LED(led_logo, brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LOGO;
                    m_pick_pixel_all.LED_cur.color = color;
                }
                if ((true == led_trunk.IsChecked) || (true == LED_select_all.IsChecked))
                {
                    set_LED(led_trunk, brush);
                    m_pick_pixel_all.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.TRUNK;
                    m_pick_pixel_all.LED_cur.color = color;
                }
                // The timer is created once with a 300 ms interval; stopping and starting it on
                // each pick means timer_pick_Tick fires 300 ms after the last click, not once per
                // click.
                if (null == timer_pick)
                {
                    timer_pick = new DispatcherTimer();
                    timer_pick.Tick += new EventHandler(timer_pick_Tick);
                    timer_pick.Interval = new TimeSpan(0, 0, 0, 0, 300);
                }
                timer_pick.Stop();
                timer_pick.Start();
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and a fixed marker.
                MyDebug.show("Exception: " + ex.Message + ". 2217");
            }
        }

        /// <summary>
        /// Maps the selected tab to the inner tab pages. The two-fan status tab is set first and
        /// replaced by the three-fan one when IsSupport3Fan is true. The display tab is ignored in
        /// DDS mode, and the fan tab reloads its state from the registry on each selection.
        /// </summary>
        private void TabSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyDebug.show("+++ TabSel_SelectionChanged +++");
            if (TabSel.SelectedItem.Equals(System_mode))
            {
                TabFive.SelectedItem = TabFive1;
                tabControl.SelectedItem = page1_system;
                TabFanStatus.SelectedItem = TabFanStatus_2Fan;
                if (IsSupport3Fan) {
                    TabFanStatus.SelectedItem = TabFanStatus_3Fan;
                }
            }
            else if (TabSel.SelectedItem.Equals(Display_mode) && !IsSupportDDS)
            {
                // HSR models show the HSR display page instead of TabFive2.
                if (IsSupportHSR)
                {
                    TabFive.SelectedItem = TabDisplayHSR;
                }
                else
                {
                    TabFive.SelectedItem = TabFive2;
                }

                tabControl.SelectedItem = page1_system;
                TabFanStatus.SelectedItem = TabFanStatus_2Fan;
                if (IsSupport3Fan) {
                    TabFanStatus.SelectedItem = TabFanStatus_3Fan;
                }
            }

            else if (TabSel.SelectedItem.Equals(LED_Control))
            {
                tabControl.SelectedItem = page2_led;
        }
        else if (TabSel.SelectedItem.Equals(User_Define_Fan))
        {
            //cpu
            SetFanContorlCheckImage((int)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CPU_CONTROL));
            //user type
            ShowUserDefineFan((byte)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FAN_CONTROL_TYPE), 0);
        }
        MyDebug.show("--- TabSel_SelectionChanged ---");
    }

        private void LEDModule_Gaming_Click(object sender, RoutedEventArgs e)
        {
            assert(true != IsFirstInLEDCtrlPage);
            GMRegisty.m_updated_check = 0; //force to update = true
            LEDModuleControl(false);
        }

        private void LEDModule_Performance_Click(object sender, RoutedEventArgs e)
        {
            assert(true != IsFirstInLEDCtrlPage);
            GMRegisty.m_updated_check = 0; //force to update = true
            LEDModuleControl(false);
        }

        private void LEDModule_Custom_Click(object sender, RoutedEventArgs e)
        {
            assert(true != IsFirstInLEDCtrlPage);
            GMRegisty.m_updated_check = 0; //force to update = true
            LEDModuleControl(false);
        }

        /// <summary>
        /// Builds the GPU and refresh rate UI from firmware status at startup. Any state other than
        /// HYBRID, DISCRETE or UMA is shown as hybrid.
        /// </summary>
        private void InitialGPUSetting()
        {
            MyDebug.show("+++ InitialGPUSetting +++");
            InitDisplayStatus = GetDisplayStatus();
            switch (InitDisplayStatus)
            {
                case (uint)GM_TABLE.DISPLAY_STATE_V2.HYBRID:
                    SetHybridModeUI();
                    break;
                case (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE:
                    SetDiscreteModeUI();
                    break;
                case (uint)GM_TABLE.DISPLAY_STATE_V2.UMA:
                    SetUMAModeUI();
                    break;
                default:
                    SetHybridModeUI();
                    break;
            }

            // When both the initial and the current status are 0, the GPU device is switched and
            // both fields are set to HYBRID so later handlers see a known mode.
            if ((0 == InitDisplayStatus) && (0 == DisplayStatus))
            {
                _GPU.SwitchDevice(false);   //default to high performance
                InitDisplayStatus = (uint)GM_TABLE.DISPLAY_STATE_V2.HYBRID; //Hybrid
                DisplayStatus = (uint)GM_TABLE.DISPLAY_STATE_V2.HYBRID; //Hybrid mode
            }
            else if (!IsSupportDDS && InitDisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.UMA && HDMIStatus == (uint)GM_TABLE.HDMI_STATE.CONNECT)
            {
                ShowCPUSwtichMessage(MainWindow.MessageType.HDMI_Exteral);
            }

            // The 240 Hz UI is used only for STATUS_240Hz; any other HSR status shows the 120 Hz
            // UI.
            if (IsSupportHSR)
            {
                if ((uint)GM_TABLE.HSR_STATUS.STATUS_240Hz == GetHSRStauts())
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

        /// <summary>
        /// Does nothing when the mode is already discrete. The discrete UI is shown before the
        /// restart prompt, so declining the prompt must restore the UI for the current mode.
        /// </summary>
        private void discrete_mode_OnClick(object sender, RoutedEventArgs e)
        {
            GetDisplayStatus();
            if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE)
            {
                return;
            }

            SetDiscreteModeUI();
            if (ShowCPUSwtichMessage_Restart())
            {
                // Only models without IsNewVGAMode that are leaving UMA switch the GPU device and
                // run InitialNVDLL before the display control is set and the system reboots.
                if ((false == IsNewVGAMode) && ((uint)GM_TABLE.DISPLAY_STATE_V2.UMA == DisplayStatus))
                {
                    _GPU.SwitchDevice(false);   //default to high performance
                    InitialNVDLL();
                }
                SetDisplayControl((uint)GM_TABLE.DISPLAY_CONTROL.DISCRETE);
                ForceSystemReboot();
            }
            else // abort reboot
            {
                // If the current mode is neither UMA nor hybrid, the discrete UI set above stays
                // in place.
                if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.UMA)
                {
                    SetUMAModeUI();
                }
                else if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.HYBRID)
                {
                    SetHybridModeUI();
                }
            }
        }
    }
}
