/*
 * Drives the lighting controls of the main window. Radio buttons, the brightness slider and the
 * checkboxes call handlers that read the packed zone string for the current LED module from the
 * registry, change one field, send the result to hardware through LEDCtrl or
 * MY_DATA_LED_GROUP.wmi_led_control, and save the string back. Each zone value is a 32-bit word:
 * the top nibble is the effect mode, the next nibble is the alpha level, and the low 24 bits are
 * RGB. Shared flags set the order of events: LockLEDCotrol blocks hardware writes while lights are
 * off, IsFirstInLEDCtrlPage holds writes until the LED page is first shown, and IsNotToSet stops
 * slider changes made by code from being written back. Fields such as DataStr, TmpData32 and
 * Data32 are scratch values that several methods overwrite.
 */
using ControlCenter;
using ControlCenter.Common;
using ControlCenter.PopWin;
using System;
using System.IO.Pipes;
using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using LRESULT = System.IntPtr;
using DWORD = System.UInt32;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Windows.Forms;

namespace ControlCenterSpace
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Applies a colour chosen in the palette to the stored zone group for the current module,
        /// then to the hardware. LEDMode is only logged here. Nothing at all happens while
        /// LockLEDCotrol is set.
        /// </summary>
        public void WMISetLED_palette(byte LEDMode, byte SltZone, MY_DATA_LED_GROUP assign)
        {
            byte LEDModule = GetLEDModule();
            MyDebug.show($"active.str_format = {GMRegisty.GetRegistryStr(LEDModule)}");
            MyDebug.show("WMISetLEDn++");
            if (!LockLEDCotrol)
            {// 一般的值寫入
                // The group starts from the saved registry string, so fields that `assign` does
                // not supply keep their stored values.
                MY_DATA_LED_GROUP active = new MY_DATA_LED_GROUP(GMRegisty.GetRegistryStr(LEDModule));
                MyDebug.show($"active.str_format = {active.str_format}");
                if (IsSelectAll == false)
                {
                    MyDebug.show($"LEDModule = {LEDModule}");
                    MyDebug.show($"LEDMode = {LEDMode}");
                    MyDebug.show($"SltZone = {SltZone}");

                    // One zone is targeted, so only the current index and its RGB are taken from
                    // `assign`.
                    active.LED_cur_index = assign.LED_cur_index;
                    active.LED_cur.rgb = assign.LED_cur.rgb;
                    if (IsSingleZoneLED)
                    {
                        // On a single-zone keyboard, the one value goes to every keyboard LED. The
                        // registry is then written three times in this order: the whole group
                        // string, then slots 4 and 5 with the same value.
                        LEDCtrl.SetAllKBLEDDevice(LEDModule, active.LED_cur.input);
                        GMRegisty.SetRegistryStr(LEDModule, active.str_format);
                        GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, 4, active.LED_cur.input));
                        GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, 5, active.LED_cur.input));
                    }
                    else
                    {
                        // On a multi-zone keyboard, only the selected zone is sent, and the whole
                        // group string is saved.
                        LEDCtrl.SetSingleDevice(SltZone, active.LED_cur.input);
                        GMRegisty.SetRegistryStr(LEDModule, active.str_format);
                    }
                }
                else
                {
                    // In select-all mode, all five RGB fields are copied. The hardware gets one
                    // value for every device, taken from the logo entry.
                    active.LED1.rgb = assign.LED1.rgb;
                    active.LED2.rgb = assign.LED2.rgb;
                    active.LED3.rgb = assign.LED3.rgb;
                    active.LED_LOGO.rgb = assign.LED_LOGO.rgb;
                    active.LED_TRUNK.rgb = assign.LED_TRUNK.rgb;
                    LEDCtrl.SetAllLEDDevice(active.LED_LOGO.input);
                    GMRegisty.SetRegistryStr(LEDModule, active.str_format);
                }
            }
            MyDebug.show("WMISetLEDn--");
            return;
        }



        /// <summary>
        /// Sends one zone value to the hardware and, when IsSetReg is true, stores it in the
        /// registry string of the current module. It then repaints that zone's radio swatch. The
        /// swatch is repainted even on the first visit to the LED page, when IsFirstInLEDCtrlPage
        /// skips the hardware and registry writes. Nothing is done while LockLEDCotrol is set. The
        /// zone is cut to a byte for the registry slot.
        /// </summary>
        public void WMISetLED(uint LEDZone, uint LEDData, bool IsSetReg)
        {
            byte LEDModule = GetLEDModule();
            uint LEDZoneIn = LEDZone;

            MyDebug.show("WMISetLED4++");
            // drive data by LEDModule
            if (LockLEDCotrol == false)
            {
                if (IsFirstInLEDCtrlPage == false)
                {
                    MyDebug.show($"Zone = {LEDZoneIn}, Data = {LEDData:X}");
                    LEDCtrl.SetSingleDevice(LEDZoneIn, LEDData);
                    if (IsSetReg)
                    {
                        GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, (byte)LEDZone, LEDData));
                    }
                }
                BrushRadioColor(LEDZone, LEDData, IsSetReg);
            }
            MyDebug.show("WMISetLED4--");
        }



        /// <summary>
        /// Maps the checked zone radio to an LEDCtrl.REG_LED value, checking in this order:
        /// single-zone board, led1, led2, led3, trunk, logo. Both a single-zone board and led1 give
        /// ALLKBLED. If no radio is checked, the result is LED1.
        /// </summary>
        public byte LEDZoneSelect()
        {
            if (IsSingleZoneLED)
            {
                return (byte)LEDCtrl.REG_LED.ALLKBLED;
            }

            if (led1.IsChecked == true)
            {
                return (byte)LEDCtrl.REG_LED.ALLKBLED;
            }
            else if (led2.IsChecked == true)
            {
                return (byte)LEDCtrl.REG_LED.LED2;
            }
            else if (led3.IsChecked == true)
            {
                return (byte)LEDCtrl.REG_LED.LED3;
            }
            else if (led_trunk.IsChecked == true)
            {
                return (byte)LEDCtrl.REG_LED.TRUNK;
            }
            else if (led_logo.IsChecked == true)
            {
                return (byte)LEDCtrl.REG_LED.LOGO;
            }
            return (byte)LEDCtrl.REG_LED.LED1;
        }



        /// <summary>
        /// Reads the checked effect-mode radio. Modes 2 to 4 are returned as plain numbers. STATIC
        /// is returned when the zone from LEDZoneSelect equals 1 or when no mode radio is checked.
        /// </summary>
        public byte LEDModeSelect()
        {
            byte LEDZone;

            LEDZone = LEDZoneSelect();
            if (LEDZone != 1)
            {
                if(LEDMode_1.IsChecked == true)
                {
                    return (byte)GMRegisty.REG_LEDMODE.STATIC;
                }
                else if (LEDMode_2.IsChecked == true)
                {
                    return 2;
                }
                else if (LEDMode_3.IsChecked == true)
                {
                    return 3;
                }
                else if (LEDMode_4.IsChecked == true)
                {
                    return 4;
                }
            }

            return (byte)GMRegisty.REG_LEDMODE.STATIC;
        }



        /// <summary>
        /// Packs mode, alpha and colour into one zone word and keeps it in DataArg3. For example,
        /// mode 2, alpha 3 and RGB 0xFF8000 give 0x23 * 0x1000000 + 0xFF8000 = 0x23FF8000. Mode and
        /// alpha must each fit in 4 bits, because anything above 0xFF in the top byte is lost in
        /// unchecked uint arithmetic. RGB bits above 24 add into the mode/alpha byte.
        /// </summary>
        public uint CombineLEDData (byte BYTE_Mode, byte BYTE_Alpha, uint RGBData)
        {
            DataArg3 = 0;
            DataArg3 = (UInt32)(BYTE_Mode * 0x10 + BYTE_Alpha);
            DataArg3 = (UInt32)(DataArg3 * 0x1000000);
            DataArg3 = (UInt32)(DataArg3 + RGBData);
            return DataArg3;
        }


        /// <summary>
        /// Prepares LED defaults from the registry string in slot 0. An empty string stops here and
        /// returns false with nothing changed. The literal "NULL" first triggers
        /// SetDefaultRegistry. Any other string goes straight to selecting policy 0 and returns
        /// true.
        /// </summary>
        public bool SetDefaultLED()
        {
            String FormatStr;
            FormatStr = GMRegisty.GetRegistryStr(0);

            if (FormatStr == "")
                return false;

            if (FormatStr.Equals("NULL") == true)
                SetDefaultRegistry();

            set_led_policy(0);
            return true;
        }


        /// <summary>
        /// The mode handlers do nothing until m_init_okay is set, so radio states set during window
        /// start-up do not write to the lights.
        /// </summary>
        private void LEDMode_1_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
            {
                return;
            }
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.STATIC);
        }


        private void LEDMode_2_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
            {
                return;
            }
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.BREATHING);
        }

        private void LEDMode_3_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
            {
                return;
            }
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.COLORFUL_CYCLE);
        }

        private void LEDMode_4_Click(object sender, RoutedEventArgs e)
        {
            if (!m_init_okay)
            {
                return;
            }
            EventLEDMode((byte)GMRegisty.REG_LEDMODE.AMBLILIGHT);
        }



        /// <summary>
        /// Overload for callers that hold registry slot numbers. Slots 1 and 2 are turned into LOGO
        /// and TRUNK for the hardware call, but the registry slot and the swatch repaint still use
        /// the number as passed in. Other zones pass through unchanged.
        /// </summary>
        public void WMISetLED(byte LEDModule, uint LEDZone, uint LEDData, bool IsSetReg)
        {
            uint LEDZoneIn = LEDZone;
            switch (LEDZone)
            {
                case 1:
                    LEDZone = (uint)LEDCtrl.REG_LED.LOGO;
                    break;
                case 2:
                    LEDZone = (uint)LEDCtrl.REG_LED.TRUNK;
                    break;
                default:
                    LEDZone = LEDZoneIn;
                    break;
            }

            MyDebug.show("WMISetLED4++");
            if (LockLEDCotrol == false)
            {
                if (IsFirstInLEDCtrlPage == false)
                {
                    MyDebug.show($"Zone = {LEDZone}, Data = {LEDData:X}");
                    LEDCtrl.SetSingleDevice(LEDZone, LEDData);
                    if (IsSetReg)
                    {
                        GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, (byte)LEDZoneIn, LEDData));
                    }
                }
                BrushRadioColor(LEDZoneIn, LEDData, IsSetReg);
            }
            MyDebug.show("WMISetLED4--");
        }



        /// <summary>
        /// Replaces only the mode nibble of one zone and keeps its alpha and colour. The shift pair
        /// clears the top 4 bits of the stored word. For example, stored 0x13FF0000 with mode 2
        /// gives 0x03FF0000 + 0x20000000 = 0x23FF0000. LEDMode must be 0 to 15, because 16 *
        /// 0x10000000 wraps to 0 in uint.
        /// </summary>
        public void SetLEDModeChangeData(byte LEDZone, byte LEDMode, bool IsSetLEDData)
        {
            DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());
            byte TmpLEDZone = LEDZone;
            TmpData32 = ParsingRegStrToLEDData(DataStr, TmpLEDZone);
            MyDebug.show($"SetLEDModeChangeData : 1. LED Zone = {LEDZone}, TmpData32 = {TmpData32:X}");

            Data32 = LEDMode * 0x10000000u;
            TmpData32 = TmpData32 << 4;
            TmpData32 = TmpData32 >> 4;
            Data32 = Data32 + TmpData32;
            MyDebug.show($"Data32 = {Data32:X}");


            MyDebug.show($"SetLEDModeChangeData : 2. LED Zone = {LEDZone}");
            // When IsSetLEDData is true, the value goes through WMISetLED, which also repaints and
            // saves. Otherwise only the registry string is updated.
            if (IsSetLEDData)
            {
                WMISetLED((byte)get_led_policy(), LEDZone, Data32, true);
            }
            else
            {
                MyDebug.show($"SetLEDModeChangeData : 3. LED Zone = {LEDZone}, Data = {Data32:X}");
                GMRegisty.SetRegistryStr((byte)get_led_policy(), ParsingLEDDataToStr((byte)get_led_policy(), LEDZone, Data32));
            }

            MyDebug.show("SetLEDModeChangeData--");
        }

        /// <summary>
        /// Same mode-nibble splice as SetLEDModeChangeData, but it works from a string the caller
        /// supplies instead of reading the registry. It only writes the registry and never touches
        /// the hardware.
        /// </summary>
        public void SetLEDModeChangeDataOnly(byte LEDZone, byte LEDMode, string DataStr)
        {
            byte TmpLEDZone = LEDZone;
            TmpData32 = ParsingRegStrToLEDData(DataStr, TmpLEDZone);
            MyDebug.show($"SetLEDModeChangeData : 1. LED Zone = {LEDZone}, TmpData32 = {TmpData32:X}");

            Data32 = LEDMode * 0x10000000u;
            TmpData32 = TmpData32 << 4;
            TmpData32 = TmpData32 >> 4;
            Data32 = Data32 + TmpData32;
            MyDebug.show($"Data32 = {Data32:X}");


            MyDebug.show($"SetLEDModeChangeData : 2. LED Zone = {LEDZone}");
            MyDebug.show($"SetLEDModeChangeData : 3. LED Zone = {LEDZone}, Data = {Data32:X}");
            GMRegisty.SetRegistryStr((byte)get_led_policy(), ParsingLEDDataToStr((byte)get_led_policy(), LEDZone, Data32));

            MyDebug.show("SetLEDModeChangeData--");
        }

        /// <summary>
        /// Applies an effect mode to the zones covered by the current selection, then always saves
        /// the group, even when no branch matched. Keyboard zones LED1 to LED3 always change
        /// together, and one wmi_led_control call with LED3 pushes them. The branches are checked
        /// in this order: select-all, logo, trunk, any keyboard radio, single-zone board.
        /// </summary>
        public void EventLEDMode (byte LEDMode)
        {
            byte LEDModule = (byte)get_led_policy();
            MY_DATA_LED_GROUP TmpLED = new MY_DATA_LED_GROUP(LEDModule);

            if (LED_select_all.IsChecked == true)
            {
                TmpLED.LED1.led_mode = LEDMode;
                TmpLED.LED2.led_mode = LEDMode;
                TmpLED.LED3.led_mode = LEDMode;
                TmpLED.wmi_led_control(LEDCtrl.REG_LED.LED3);
                // In select-all mode, AMBLILIGHT is applied to the keyboard only, and the logo and
                // trunk keep their current modes.
                if (LEDMode != (byte)GMRegisty.REG_LEDMODE.AMBLILIGHT)
                {
                    TmpLED.LED_LOGO.led_mode = LEDMode;
                    TmpLED.LED_TRUNK.led_mode = LEDMode;
                    TmpLED.wmi_led_control(LEDCtrl.REG_LED.LOGO);
                    TmpLED.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
                }
            }
            else if (led_logo.IsChecked == true)
            {
                TmpLED.LED_LOGO.led_mode = LEDMode;
                TmpLED.wmi_led_control(LEDCtrl.REG_LED.LOGO);
            }
            else if (led_trunk.IsChecked == true)
            {
                TmpLED.LED_TRUNK.led_mode = LEDMode;
                TmpLED.wmi_led_control(LEDCtrl.REG_LED.TRUNK);

            }
            else if (led1.IsChecked == true || led2.IsChecked == true || led3.IsChecked == true)
            {
                TmpLED.LED1.led_mode = LEDMode;
                TmpLED.LED2.led_mode = LEDMode;
                TmpLED.LED3.led_mode = LEDMode;
                TmpLED.wmi_led_control(LEDCtrl.REG_LED.LED3);
            }
            else if (IsSingleZoneLED)
            {
                TmpLED.LED1.led_mode = LEDMode;
                TmpLED.LED2.led_mode = LEDMode;
                TmpLED.LED3.led_mode = LEDMode;
                TmpLED.wmi_led_control(LEDCtrl.REG_LED.LED3);
            }

            TmpLED.save_reg(LEDModule);
        }


        /// <summary>
        /// Returns the alpha nibble of keyboard slot 3. The shift pair clears the mode nibble, then
        /// shifting right by 24 leaves the alpha. For example, 0x23FF0000 becomes 0x03FF0000, then
        /// 0x03. The result is also kept in _Alpha.
        /// </summary>
        public byte GetKBLEDAlpha()
        {
            DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());
            AlphaData32 = ParsingRegStrToLEDData(DataStr, 3);
            AlphaData32 = AlphaData32 << 4;
            AlphaData32 = AlphaData32 >> 4;
            _Alpha = (byte)(AlphaData32 >> 24);

            return _Alpha;
        }


        /// <summary>
        /// Paints the radio swatch for a zone from a packed word. Blue, green and red are bytes 0,
        /// 1 and 2. The brush is always fully opaque, whatever the alpha nibble is.
        /// </summary>
        public void BrushRadioColor(uint LEDZone, uint LEDData, bool IsChgBri)
        {
            Color_B = (byte)LEDData;
            Color_G = (byte)(LEDData >> 8);
            Color_R = (byte)(LEDData >> 16);
            AlphaValue = (byte)(LEDData >> 24);
            // Shifting inside a byte keeps only the low nibble of the top byte, which is the
            // alpha. For example, 0x23 gives 0x30, then 0x03.
            Color_Alpha = (byte)(AlphaValue << 4);
            Color_Alpha = (byte)(Color_Alpha >> 4);

            System.Windows.Media.Color IxridexBackgroundColor = new System.Windows.Media.Color();
            IxridexBackgroundColor.R = Color_R;
            IxridexBackgroundColor.G = Color_G;
            IxridexBackgroundColor.B = Color_B;
            IxridexBackgroundColor.A = 255;

            Brush tmpBrush = new SolidColorBrush(IxridexBackgroundColor);
            MyDebug.show($"KBZone = {LEDZone:X}");
            // Zone numbers that match none of these REG_LED cases leave every swatch unchanged.
            switch (LEDZone)
            {
                case (uint)LEDCtrl.REG_LED.LOGO:
                    set_LED(led_logo, tmpBrush);
                    break;

                case (uint)LEDCtrl.REG_LED.TRUNK:
                    set_LED(led_trunk, tmpBrush);
                    break;

                case (uint)LEDCtrl.REG_LED.LED3:
                    set_LED(led1, tmpBrush);
                    break;

                case (uint)LEDCtrl.REG_LED.LED2:
                    set_LED(led2, tmpBrush);
                    break;
                    
                case (uint)LEDCtrl.REG_LED.ALLKBLED:
                    set_LED(led3, tmpBrush);
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Sets brightness for the selected zones and pushes them through wmi_led_control. The
        /// module comes straight from the LED_POLICY registry value, not from get_led_policy. In
        /// select-all mode, all five devices are pushed. Otherwise the branches are checked in this
        /// order: single-zone board, keyboard radios, logo, trunk.
        /// </summary>
        public void SetAlphaChangeData(int value)
        {
            MyDebug.show("SetAlphaChangeData++");
            byte RGB_BOARD_MODULE = (byte)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.LED_POLICY);

            MY_DATA_LED_GROUP active = new MY_DATA_LED_GROUP();
            active.str_format = GMRegisty.GetRegistryStr(RGB_BOARD_MODULE);
            MyDebug.show($"policy.str_format = {RGB_BOARD_MODULE:X}");            
            MyDebug.show($"policy.str_format = {active.str_format}");

            if (LED_select_all.IsChecked == true)
            {
                active.keyboard_brightness = value;
                active.LED_LOGO.brightness = value;
                active.LED_TRUNK.brightness = value;
                active.wmi_led_control(LEDCtrl.REG_LED.LED1);
                active.wmi_led_control(LEDCtrl.REG_LED.LED2);
                active.wmi_led_control(LEDCtrl.REG_LED.LED3);
                active.wmi_led_control(LEDCtrl.REG_LED.LOGO);
                active.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
            }
            else
            {
                if (IsSingleZoneLED)
                {
                    active.keyboard_brightness = value;
                    active.wmi_led_control(LEDCtrl.REG_LED.ALLKBLED);
                }
                else if (led1.IsChecked == true || led2.IsChecked == true || led3.IsChecked == true)
                {
                    active.keyboard_brightness = value;

                    active.wmi_led_control(LEDCtrl.REG_LED.LED1);
                    active.wmi_led_control(LEDCtrl.REG_LED.LED2);
                    active.wmi_led_control(LEDCtrl.REG_LED.LED3);
                }
                else if (led_logo.IsChecked == true)
                {
                    active.LED_LOGO.brightness = value;
                    
                    active.wmi_led_control(LEDCtrl.REG_LED.LOGO);
                }
                else if (led_trunk.IsChecked == true)
                {
                    active.LED_TRUNK.brightness = value;

                    active.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
                }
            }
            // The group string is saved even when no branch changed anything.
            GMRegisty.SetRegistryStr(RGB_BOARD_MODULE, active.str_format);
            // On boards with a 5% minimum, the three slider steps 0, 1 and 2 are labelled 5%, 50%
            // and 100%. Any other slider value leaves the label as it was.
            if (IsBrightMin5Percent)
            {
                if (my_brightness.Value == 0)
                {
                    my_brightness_level.Text = "5%";
                }
                if (my_brightness.Value == 1)
                {
                    my_brightness_level.Text = "50%";
                }
                if (my_brightness.Value == 2)
                {
                    my_brightness_level.Text = "100%";
                }
            }
            MyDebug.show("SetAlphaChangeData--");
        }


        /// <summary>
        /// Ignores slider changes before start-up is finished and on boards without keyboard
        /// lighting.
        /// </summary>
        private void my_brightness_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_init_okay)
            {
                return;
            }
            if (IsNonKeyboardLED)
            {
                return;
            }
            MyDebug.show("+++++++++++++++ slider1_ValueChanged +++++++++++++++");
            // IsNotToSet is true while code moves the slider to show stored values, so then only
            // the label is refreshed. IsBrightnessEvent skips writing for exactly one change and
            // is then cleared below.
            if (IsNotToSet == false)
            {
                if (IsBrightnessEvent == false)
                {
                    SetAlphaChangeData((int)my_brightness.Value);
                }
            }
            else
            {
                if (IsBrightMin5Percent)
                {
                    if (my_brightness.Value == 0)
                    {
                        my_brightness_level.Text = "5%";
                    }
                    if (my_brightness.Value == 1)
                    {
                        my_brightness_level.Text = "50%";
                    }
                    if (my_brightness.Value == 2)
                    {
                        my_brightness_level.Text = "100%";
                    }
                }
            }
            IsBrightnessEvent = false;
            MyDebug.show("--------------- slider1_ValueChanged ---------------");
        }


        /// <summary>
        /// One-shot timer: the first tick stops it.
        /// </summary>
        private void timer_slider1_Tick(object sender, EventArgs e)
        {
            MyDebug.show("timer_slider1");
            timer_slider1.Stop();
        }


        /// <summary>
        /// Only acts when the selected index really changes. WPF also raises SelectionChanged when
        /// selectors inside the tabs bubble up their own changes.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            MyDebug.show("tabControl_SelectionChanged++");
            MyDebug.show("last_page = " + last_page.ToString());
            MyDebug.show("tabControl.SelectedIndex = " + tabControl.SelectedIndex.ToString());
            if (last_page == tabControl.SelectedIndex)
            {
                return;
            }

            MyDebug.show("page changed.");
            // page_changed runs before last_page_item is updated, so during that call
            // last_page_item still names the page being left.
            page_changed();
            last_page = tabControl.SelectedIndex;
            last_page_item = (System.Windows.Controls.TabItem)tabControl.SelectedItem;
            MyDebug.show("tabControl_SelectionChanged--");
        }


        /// <summary>
        /// Restores the LED page from the registry when it is entered, sets up the power page when
        /// that is entered, and clears IsOnLEDControlPage when the LED page is left.
        /// </summary>
        private void page_changed()
        {
            MyDebug.show("++++++++++ page_changed ++++++++++");
            if (tabControl.SelectedIndex == (int)GMRegisty.REG_AP_COLOR.PAGE2_LED)
            {
                // This is set first so that the Checked and Unchecked handlers raised by the
                // checkbox changes below act on the lights.
                IsOnLEDControlPage = true;
                MyDebug.show("Set LED wizard");
                System.Windows.Controls.CheckBox Wizard = null;
                System.Windows.Controls.CheckBox SelectAll = null;
                Wizard = LED_on_off;
                SelectAll = LED_select_all;
                if (GMRegisty.GetRegistry((byte)GMRegisty.REG_AP_COLOR.LED_SWITH) == 1)
                {
                    Wizard.IsChecked = true;
                    // Assigned after IsChecked, so this value overrides whatever the raised
                    // handler set.
                    IsLEDWizardCheck = true;
                }
                else
                {
                    Wizard.IsChecked = false;
                    IsLEDWizardCheck = false;
                }
                if (GMRegisty.GetRegistry((byte)GMRegisty.REG_AP_COLOR.SELECTALL) == 1)
                {
                    // Raising this flag before checking the box makes select_all_Checked only
                    // clear the flag, instead of copying one colour over every zone.
                    SelectAll_Not_Set_LED = true;
                    SelectAll.IsChecked = true;
                }
                else
                {
                    SelectAll.IsChecked = false;
                }
                // The full hardware and registry refresh runs only on the first visit. After that,
                // IsFirstInLEDCtrlPage stays false, which also lets WMISetLED write.
                if (IsFirstInLEDCtrlPage)
                {
                    LEDModuleControl(IsFirstInLEDCtrlPage);
                }
                IsFirstInLEDCtrlPage = false;
                MyDebug.show("---------- page_changed ----------");
                return;
            }
            else if(tabControl.SelectedItem == (TabItem)System_mode)
            {
                if (IsTypeCAdapterIn == true || IsOnDCMode == true)
                {
                    // With a Type-C adapter or DC mode, the audio plan is checked before gaming
                    // and high are disabled, so a disabled plan is never the one left selected.
                    power_audio.IsChecked = true;
                    power_gaming.IsEnabled = false;
                    power_high.IsEnabled = false;
                }
                else
                {
                    power_gaming.IsEnabled = true;
                    power_high.IsEnabled = true;
                }
                refresh_power_plan();
                refresh_info();

            }
            else if (last_page_item == page2_led)
            {
                IsOnLEDControlPage = false;
            }
        }
        

        /// <summary>
        /// Turns the lights back on by sending the stored value of each slot, 1 to 5, without
        /// writing to the registry. The lock is cleared before the loop, because WMISetLED does
        /// nothing while LockLEDCotrol is set.
        /// </summary>
        private void Turn_LED_on_off_Checked(object sender, RoutedEventArgs e)
        {
            MyDebug.show("ckb_Wizard_Checked++");
            if (IsOnLEDControlPage)
            {
                IsLEDWizardCheck = true;
                LockLEDCotrol = false;
                // Reads the alpha byte that was saved when the lights were turned off.
                TmpLEDAlpha = GMRegisty.GetRegistry((byte)GMRegisty.REG_AP_COLOR.KB_BRIGHTNESS);
                for (byte i = 1; i <= 5; i++)
                {
                    MyDebug.show($"(Byte)get_led_policy() = {((Byte)get_led_policy()):X}");
                    DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());
                    TmpData32 = ParsingRegStrToLEDData(DataStr, i);
                    MyDebug.show($"Data32 = {TmpData32:X}");
                    // Slots 1 and 2 are the logo and trunk. Slots 3 to 5 are sent as keyboard zone
                    // numbers, with the saved alpha byte ORed back in.
                    if (i == 1)
                    {
                        WMISetLED((uint)LEDCtrl.REG_LED.LOGO, TmpData32, false);
                    }
                    else if (i == 2)
                    {
                        WMISetLED((uint)LEDCtrl.REG_LED.TRUNK, TmpData32, false);
                    }
                    else
                    {
                        TmpData32 = TmpData32 | TmpLEDAlpha;
                        WMISetLED(i, TmpData32, false);
                    }
                }
                GMRegisty.SetRegistry((byte)GMRegisty.REG_AP_COLOR.LED_SWITH, 1);
                // Afterwards the mode radios and slider are synced to CurrentZone.
                ResetSingleZoneLEDMode(CurrentZone);
            }
            MyDebug.show("ckb_Wizard_Checked--");
        }

        

        /// <summary>
        /// Turns the lights off. Each slot is sent with its top byte cleared, so mode and alpha are
        /// 0 and only the RGB is kept. For example, 0x23FF8000 becomes 0x00FF8000. The registry
        /// strings are not changed.
        /// </summary>
        private void Turn_LED_on_off_Unchecked(object sender, RoutedEventArgs e)
        {
            MyDebug.show("ckb_Wizard_Unchecked++");
            if (IsOnLEDControlPage)
            {
                IsLEDWizardCheck = false;

                for (byte i = 1; i <= 5; i++)
                {
                    DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());
                    TmpData32 = ParsingRegStrToLEDData(DataStr, i);

                    TmpRGBdata = TmpData32 << 8;
                    TmpData32 = TmpRGBdata >> 8;

                    MyDebug.show($"Data32 = {TmpData32:X}");
                    if (i == 1)
                    {
                        WMISetLED((uint)LEDCtrl.REG_LED.LOGO, TmpData32, false);
                    }
                    else if (i == 2)
                    {
                        WMISetLED((uint)LEDCtrl.REG_LED.TRUNK, TmpData32, false);
                    }
                    else
                    {
                        WMISetLED(i, TmpData32, false);
                    }
                }
                // The lock is set only after the loop, because setting it first would make every
                // WMISetLED call above do nothing.
                LockLEDCotrol = true;

                GMRegisty.SetRegistry((byte)GMRegisty.REG_AP_COLOR.LED_SWITH, 0);
                // Keeps only the top byte of TmpLEDAlpha. For example, 0x03000000 stays 0x03000000
                // and 0x030000FF becomes 0x03000000. The brightness setting saves only that byte.
                TmpLEDAlpha = TmpLEDAlpha >> 24;
                TmpLEDAlpha = TmpLEDAlpha << 24;
                MyDebug.show($"TmpLEDAlpha = {TmpLEDAlpha:X}");
                GMRegisty.SetRegistry((byte)GMRegisty.REG_AP_COLOR.KB_BRIGHTNESS, TmpLEDAlpha);
            }
            MyDebug.show("ckb_Wizard_Unchecked--");
        }


        /// <summary>
        /// Copies one zone's value to all five slots and, if the lights are on, to every device.
        /// When page_changed restores the checkbox, it instead only clears SelectAll_Not_Set_LED.
        /// </summary>
        private void select_all_Checked(object sender, RoutedEventArgs e)
        {
            if (IsOnLEDControlPage && (!SelectAll_Not_Set_LED))
            {
                IsSelectAll = true;
                GMRegisty.SetRegistry((byte)GMRegisty.REG_AP_COLOR.SELECTALL, 1);

                DataStr = GMRegisty.GetRegistryStr((byte)get_led_policy());
                // The source is keyboard slot 3 on keyboard-default or NotIxridexUnit boards.
                // Otherwise it is slot 1.
                if((IsDefaultUseKeyboard == true) || (NotIxridexUnit == true))
                {
                    LogoData32 = ParsingRegStrToLEDData(DataStr, 3);
                }
                else
                {
                    LogoData32 = ParsingRegStrToLEDData(DataStr, 1);
                }
                
                if (IsLEDWizardCheck)
                {
                    MyDebug.show("LEDWizardCheck = true");
                }
                else
                {
                    MyDebug.show("LEDWizardCheck = false");
                }
                if (IsLEDWizardCheck)
                    LEDCtrl.SetAllLEDDevice(LogoData32);


                byte LEDModule = GetLEDModule();
                for (int i = 1; i <= 5; i++)
                {
                    GMRegisty.SetRegistryStr(LEDModule, ParsingLEDDataToStr(LEDModule, (byte)i, LogoData32));
                }

                // DataStr still holds the string that was read before the five slot writes.
                SetUISetting(LEDModule, DataStr);
            }
            else
            {
                SelectAll_Not_Set_LED = false;
            }
            
        }


        /// <summary>
        /// Only clears the select-all state. The hardware and the stored zone values stay as they
        /// are.
        /// </summary>
        private void select_all_Unchecked(object sender, RoutedEventArgs e)
        {
            if (IsOnLEDControlPage)
            {
                IsSelectAll = false;
                GMRegisty.SetRegistry((byte)GMRegisty.REG_AP_COLOR.SELECTALL, 0);
            }
        }


        /// <summary>
        /// Syncs the mode radios and the brightness slider to one stored zone without writing
        /// anything back. The mode is the top nibble of the zone word. For example, 0x23FF0000
        /// gives top byte 0x23 and mode 2. A nibble that matches no REG_LEDMODE case leaves the
        /// radios as they are.
        /// </summary>
        public void ResetSingleZoneLEDMode(byte SingleSltZone)
        {
            MyDebug.show("SingleModuleControl++");
            GMRegisty.m_updated_check = 0;
            uint LEDModuleValue = GMRegisty.GetRegLEDModule();
            if (IsFirstInLEDCtrlPage)
            {
                MyDebug.show("IsFirstInLEDCtrlPage = true");
            }
            else
            {
                MyDebug.show("IsFirstInLEDCtrlPage = false");
            }
            MyDebug.show("comboBox.SelectedIndex = " + get_led_policy().ToString());
            MyDebug.show("LEDModuleValue = " + LEDModuleValue.ToString());
            ModuleLEDData = string.Empty;
            // The string is taken for the module in the LED_POLICY registry value. LEDModuleValue
            // is only logged.
            ModuleLEDData = GMRegisty.GetRegistryStr((byte)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.LED_POLICY));
            uint SingleLEDData = ParsingRegStrToLEDData(ModuleLEDData, SingleSltZone);
            MyDebug.show($"LEDData = {SingleLEDData:X}");

            Data8 = (byte)(SingleLEDData >> 24);
            LEDModeValue = (byte)(Data8 >> 4);

            MyDebug.show($"LEDModeValue = {LEDModeValue:X}");
            switch ((GMRegisty.REG_LEDMODE)LEDModeValue)
            {
                case GMRegisty.REG_LEDMODE.STATIC:
                    LEDMode_1.IsChecked = true;
                    break;
                case GMRegisty.REG_LEDMODE.BREATHING:
                    LEDMode_2.IsChecked = true;
                    break;
                case GMRegisty.REG_LEDMODE.COLORFUL_CYCLE:
                    LEDMode_3.IsChecked = true;
                    break;
                case GMRegisty.REG_LEDMODE.AMBLILIGHT:
                    LEDMode_4.IsChecked = true;
                    break;
                case GMRegisty.REG_LEDMODE.OFF:
                    LEDMode_off.IsChecked = true;
                    break;
            }

            MY_DATA_LED_GROUP data = new MY_DATA_LED_GROUP(ModuleLEDData);
            // IsNotToSet wraps the slider assignments, so my_brightness_ValueChanged only updates
            // the label and does not write. Any keyboard radio reads LED3's brightness.
            IsNotToSet = true;

            {
                if (led1.IsChecked == true || led2.IsChecked == true || led3.IsChecked == true)
                {
                    my_brightness.Value = data.LED3.brightness;
                }
                else if (led_logo.IsChecked == true)
                {
                    my_brightness.Value = data.LED_LOGO.brightness;
                }
                else if (led_trunk.IsChecked == true)
                {
                    my_brightness.Value = data.LED_TRUNK.brightness;
                }
            }

            IsNotToSet = false;
            MyDebug.show("SingleModuleControl--");
        }

        /// <summary>
        /// Loads the LED module's stored string and, on the first visit or when the policy selector
        /// differs from the registry module, pushes it to the hardware and repaints the swatches.
        /// The mode radios and slider are then synced to the selected zone. IsKeyboardEvent is
        /// false for the whole call and true again at the end.
        /// </summary>
        public void LEDModuleControl(bool MyIsFirstInLEDCtrlPage = false)
        {
            MyDebug.show("LEDModuleControl++");
            IsKeyboardEvent = false;

            uint LEDModuleValue = GMRegisty.GetRegLEDModule();
            
            MY_DATA_LED_GROUP active = new MY_DATA_LED_GROUP();
            MyDebug.show("LEDModuleControl_NL5++");
            if (MyIsFirstInLEDCtrlPage)
            {
                MyDebug.show("IsFirstInLEDCtrlPage = true");
            }
            else
            {
                MyDebug.show("IsFirstInLEDCtrlPage = false");
            }
            MyDebug.show("comboBox.SelectedIndex = " + get_led_policy().ToString());
            MyDebug.show("LEDModuleValue = " + LEDModuleValue.ToString());
            if (get_led_policy() != (int)LEDModuleValue || MyIsFirstInLEDCtrlPage)
            {
                if (MyIsFirstInLEDCtrlPage)
                {
                    // On the first visit, the selector is first set from the registry module. On
                    // later visits with a mismatch, the string is read for the selector's module,
                    // and that index is stored as LED_MODULE_INDEX below.
                    set_led_policy((int)LEDModuleValue);
                }

                // main color page
                ModuleLEDData = string.Empty;
                ModuleLEDData = GMRegisty.GetRegistryStr((byte)get_led_policy());
                MyDebug.show("ModuleLEDData = " + ModuleLEDData.ToString());
                active.str_format = ModuleLEDData;
                // Hardware is only driven while IsLEDWizardCheck is true. The swatches are
                // repainted either way.
                if(IsLEDWizardCheck)
                {
                    if(IsHaveTrunkLED)
                    {
                        active.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
                    }
                    if (IsHaveLogoLED)
                    {
                        active.wmi_led_control(LEDCtrl.REG_LED.LOGO);
                    }
                    if (IsSingleZoneLED)
                    {
                        uint temp;
                        temp = ParsingRegStrToLEDData(ModuleLEDData, 3);
                        // A single-zone board sends the value of keyboard slot 3 to every keyboard
                        // LED.
                        LEDCtrl.SetAllKBLEDDevice((byte)LEDModuleValue, temp);
                    }
                    else
                    {
                        // Trunk and logo are pushed here even if the IsHaveTrunkLED and
                        // IsHaveLogoLED checks above already pushed them. The keyboard zones are
                        // skipped on non-RGB boards.
                        active.wmi_led_control(LEDCtrl.REG_LED.TRUNK);
                        active.wmi_led_control(LEDCtrl.REG_LED.LOGO);

                        if (IsNonRGBKeyboard == false)
                        {
                            active.wmi_led_control(LEDCtrl.REG_LED.LED1);
                            active.wmi_led_control(LEDCtrl.REG_LED.LED2);
                            active.wmi_led_control(LEDCtrl.REG_LED.LED3);
                        }
                    }
                }

                // color matrix ------------------------------------------------------
                set_LED(led_trunk, active.LED_TRUNK.brush);
                set_LED(led_logo, active.LED_LOGO.brush);
                if (IsNonRGBKeyboard == false)
                {
                    set_LED(led1, active.LED1.brush);
                    set_LED(led2, active.LED2.brush);
                    set_LED(led3, active.LED3.brush);
                }

                // main color page
                GMRegisty.SetRegistry((byte)GMRegisty.REG_AP_COLOR.LED_MODULE_INDEX, (uint)(byte)get_led_policy());

            }
            else
            {
                MyDebug.show("IsFirstInLEDCtrlPage = false");
                // No change and not the first visit: the selector and string are refreshed from
                // the registry without sending anything to the hardware.
                set_led_policy((int)LEDModuleValue);
                ModuleLEDData = GMRegisty.GetRegistryStr((byte)LEDModuleValue);
                active.str_format = ModuleLEDData;
            }
            MyDebug.show("LEDModuleControl_NL5--");
            byte LEDModeValue = 0x00;
            // When no zone radio is checked, the slider is left alone and LEDModeValue stays 0 as
            // it goes through the switch below.
            IsNotToSet = true;
            if (led1.IsChecked == true || led2.IsChecked == true || led3.IsChecked == true)
            {
                my_brightness.Value = active.LED3.brightness;
                LEDModeValue = active.LED3.led_mode;
            }
            else if (led_logo.IsChecked == true)
            {
                my_brightness.Value = active.LED_LOGO.brightness;
                LEDModeValue = active.LED_LOGO.led_mode;
            }
            else if (led_trunk.IsChecked == true)
            {
                my_brightness.Value = active.LED_TRUNK.brightness;
                LEDModeValue = active.LED_TRUNK.led_mode;
            }
            IsNotToSet = false;

            MyDebug.show($"=========== data.input = {my_brightness.Value} ===========");
            MyDebug.show("slider1 changed 4588.");

            switch ((GMRegisty.REG_LEDMODE)LEDModeValue)
            {
                case GMRegisty.REG_LEDMODE.STATIC:
                    LEDMode_1.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.BREATHING:
                    LEDMode_2.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.COLORFUL_CYCLE:
                    LEDMode_3.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.AMBLILIGHT:
                    LEDMode_4.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.OFF:
                    LEDMode_off.IsChecked = true;
                    break;

            }

            IsKeyboardEvent = true;
            MyDebug.show("LEDModuleControl--");
        }
    }
}
