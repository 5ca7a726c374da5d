/*
 * Partial MainWindow logic that reacts to tab switches, drives the LED control page, follows
 * window visibility and size, and converts per-zone LED data between stored strings and 32-bit
 * values. Each LED module keeps one string of five hex fields. ParsingRegStrToLEDData reads one
 * field as a uint, and ParsingLEDDataToStr rebuilds the string with one field replaced. The top
 * byte of a value carries the mode in its high nibble, and the wizard handlers treat that byte as
 * the alpha or brightness part. Handlers share the mutable fields DataStr, SplitStr and TmpData32,
 * so a call can overwrite a value its caller read earlier. IsOnLEDControlPage gates the LED
 * checkbox handlers, and IsNotToSet is raised while code writes the brightness slider.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Management;
using System.Windows.Threading;     // for DispatcherTimer
using ControlCenterSpace;
using System.Threading;
using System.ServiceProcess;
using System.Windows.Forms;
using System.IO;
using ControlCenterSpace.BIOS;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using Application = System.Windows.Application;
using Binding = System.Windows.Data.Binding;
using ComboBox = System.Windows.Controls.ComboBox;
using Grid = System.Windows.Controls.Grid;
using Path = System.IO.Path;
using ProgressBar = System.Windows.Controls.ProgressBar;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Threading.Timer;


namespace ControlCenterSpace {
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window {

        /// <summary>
        /// WPF SelectionChanged bubbles, so nested selectors such as combo boxes also reach this
        /// handler. Comparing against last_page filters those events whenever the tab index has not
        /// changed.
        /// </summary>
        private void tabControl_SelectionChanged( object sender, SelectionChangedEventArgs e) {
            MyDebug.show("tabControl_SelectionChanged++");
            MyDebug.show("last_page = " + last_page.ToString());
            MyDebug.show("tabControl.SelectedIndex = " + tabControl.SelectedIndex.ToString());

            if ( last_page == tabControl.SelectedIndex ) {
                return;
            }
            MyDebug.show("page changed.");
            // page_changed runs before last_page_item is updated, so inside it last_page_item
            // still names the tab being left.
            page_changed();

            last_page = tabControl.SelectedIndex;
            last_page_item = (System.Windows.Controls.TabItem) tabControl.SelectedItem;

            MyDebug.show("tabControl_SelectionChanged--");
        }

        private void page_changed() {
            // IsOnLEDControlPage is set before the checkboxes are assigned, so an IsChecked change
            // made here runs the full Checked or Unchecked handler, which also pushes LED data.
            if ( tabControl.SelectedItem == page2_led ) {

                IsOnLEDControlPage = true;
                
                // The first-visit setup runs once: LEDModuleControl and the line after it both
                // clear IsFirstInLEDCtrlPage. It is also skipped while IsNotToSet is raised.
                if ( !IsNotToSet && IsFirstInLEDCtrlPage ) {
                    MyDebug.show("Set LED wizard");
                    System.Windows.Controls.CheckBox LEDWizardCheck = null;
                    System.Windows.Controls.CheckBox LEDSelectCheck = null;


                    LEDWizardCheck = LED_on_off;
                    LEDSelectCheck = LED_select_all;


                    // The checkbox follows the stored value: only 1 counts as on, and any other
                    // number leaves it unchecked.
                    if ( GMRegisty.GetRegistry( GMRegisty.REG_MAIN.LED_WIZARD ) == 1 ) {
                        LEDWizardCheck.IsChecked = true;
                        IsLEDWizardCheck = true;
                    }
                    else {
                        LEDWizardCheck.IsChecked = false;
                        IsLEDWizardCheck = false;
                    }

                    if ( GMRegisty.GetRegistry( GMRegisty.REG_MAIN.SELECT_ALL ) == 1 ) {
                        LEDSelectCheck.IsChecked = true;
                    }
                    else {
                        LEDSelectCheck.IsChecked = false;
                    }


                    this.LEDModuleControl( MyIsFirstInLEDCtrlPage: true );
                    IsFirstInLEDCtrlPage = false;
                }

            }
            else if ( tabControl.SelectedItem == System_mode ) {

                // On a Type-C adapter or on DC power, the audio plan is forced and the gaming and
                // high plans cannot be picked. Otherwise both are re-enabled, but the current
                // choice is kept.
                if ( IsTypeCAdapterIn || IsOnDCMode ) {
                    this.power_audio.IsChecked = true;
                    this.power_gaming.IsEnabled = false;
                    this.power_high.IsEnabled = false;
                }
                else {
                    this.power_gaming.IsEnabled = true;
                    this.power_high.IsEnabled = true;
                }
                this.refresh_power_plan();
                this.refresh_info();
            }
            else {
                // Leaving the LED tab for any tab other than System_mode clears the page flag.
                // Going from LED to System_mode takes the branch above instead, so the flag stays
                // set.
                if ( last_page_item == page2_led ) {
                    IsOnLEDControlPage = false;
                }
            }
        }


        /// <summary>
        /// Turns the wizard on by sending the stored value of each of the five zone slots to the
        /// hardware. Slot 1 goes to LOGO, slot 2 to TRUNK, and slots 3 to 5 use their own number as
        /// the target.
        /// </summary>
        private void Turn_LED_on_off_Checked( object sender, RoutedEventArgs e ) {
            MyDebug.show("ckb_Wizard_Checked++");

            if ( IsOnLEDControlPage ) {
                IsLEDWizardCheck = true;
                LockLEDCotrol = false;
                // The stored brightness value is read once and then ORed only into slots 3 to 5.
                // Logo and trunk are sent exactly as stored.
                TmpLEDAlpha = GMRegisty.GetRegistry( GMRegisty.REG_MAIN.BRIGHTNESS );
                for ( byte zone = 1; zone <= 5; zone++ ) {
                    MyDebug.show( string.Format( "(Byte)get_led_policy() = {0:X}", (byte) get_led_policy() ) );
                    // The policy string is read again on every pass. Only the slot index changes
                    // between passes.
                    DataStr = GMRegisty.GetRegistryStr( (byte) get_led_policy() );

                    TmpData32 = ParsingRegStrToLEDData( DataStr, zone );
                    MyDebug.show( string.Format( "Data32 = {0:X}", TmpData32 ) );
                    if ( zone == 1 ) {
                        WMISetLED( (uint) LEDCtrl.REG_LED.LOGO, TmpData32, false );
                    }
                    else if ( zone == 2 ) {
                        WMISetLED( (uint) LEDCtrl.REG_LED.TRUNK, TmpData32, false );
                    }
                    else {
                        TmpData32 = TmpData32 | TmpLEDAlpha;
                        WMISetLED( zone, TmpData32, false );
                    }
                }
                GMRegisty.SetRegistry( GMRegisty.REG_MAIN.LED_WIZARD, 1 );
                // After all zones are sent, the mode radios and the slider are refreshed from the
                // currently selected zone.
                this.ResetSingleZoneLEDMode( CurrentZone );
            }
            MyDebug.show("ckb_Wizard_Checked--");
        }

        /// <summary>
        /// Turns the wizard off by resending every zone with its top byte cleared, then locks LED
        /// control and stores wizard = 0.
        /// </summary>
        private void Turn_LED_on_off_Unchecked( object sender, RoutedEventArgs e ) {
            MyDebug.show("ckb_Wizard_Unchecked++");

            if ( IsOnLEDControlPage ) {
                IsLEDWizardCheck = false;

                for ( byte zone = 1; zone <= 5; zone++ ) {
                    DataStr = GMRegisty.GetRegistryStr( (byte) get_led_policy() );
                    TmpData32 = ParsingRegStrToLEDData( DataStr, zone );
                    // Both values are uint, so shifting left and then right by 8 drops the top
                    // byte. For example, 0x12AABBCC becomes 0xAABBCC00 and then 0x00AABBCC.
                    TmpRGBdata = TmpData32 << 8;
                    TmpData32 = TmpRGBdata >> 8;

                    MyDebug.show( string.Format( "Data32 = {0:X}", TmpData32 ) );
                    if ( zone == 1 ) {
                        WMISetLED( (uint) LEDCtrl.REG_LED.LOGO, TmpData32, false );
                    }
                    else if ( zone == 2 ) {
                        WMISetLED( (uint) LEDCtrl.REG_LED.TRUNK, TmpData32, false );
                    }
                    else {
                        WMISetLED( zone, TmpData32, false );
                    }
                }
                LockLEDCotrol = true;
                GMRegisty.SetRegistry( GMRegisty.REG_MAIN.LED_WIZARD, 0 );

                // The right shift followed by the left shift keeps only bits 24 to 31, so
                // 0x5A123456 becomes 0x5A000000 before it is stored as the brightness value.
                TmpLEDAlpha = TmpLEDAlpha >> 24;
                TmpLEDAlpha = TmpLEDAlpha << 24;
                MyDebug.show( string.Format( "TmpLEDAlpha = {0:X}", TmpLEDAlpha ) );
                GMRegisty.SetRegistry( GMRegisty.REG_MAIN.BRIGHTNESS, TmpLEDAlpha );
            }
            MyDebug.show("ckb_Wizard_Unchecked--");
        }
        /// <summary>
        /// Copies one zone's value into all five slots of the module string, and pushes it to every
        /// device only while the wizard is on.
        /// </summary>
        private void select_all_Checked(object sender, RoutedEventArgs e) {
            if ( IsOnLEDControlPage ) {
                IsSelectAll = true;
                GMRegisty.SetRegistry( GMRegisty.REG_MAIN.SELECT_ALL, 1 );

                DataStr = GMRegisty.GetRegistryStr( (byte) get_led_policy() );

                // The source slot is 3 when IsDefaultUseKeyboard or IsVeldabexNLZ is set, and slot
                // 1 otherwise. It is read from the get_led_policy string.
                if ( IsDefaultUseKeyboard || IsVeldabexNLZ ) {
                    LogoData32 = ParsingRegStrToLEDData( DataStr, 3 );
                }
                else {
                    LogoData32 = ParsingRegStrToLEDData( DataStr, 1 );
                } 
                
                if ( IsLEDWizardCheck ) {
                    MyDebug.show( "LEDWizardCheck = true" );
                }
                else {
                    MyDebug.show( "LEDWizardCheck = false" );
                }

                if ( IsLEDWizardCheck ) {
                    LEDCtrl.SetAllLEDDevice( LogoData32 );
                }


                // Each pass rereads the stored string for myModule, replaces one slot with
                // LogoData32 and writes the result back, so later passes build on earlier ones.
                byte myModule = GetLEDModule();
                for (int zone = 1; zone <= 5; zone++ ) {

                    GMRegisty.SetRegistryStr( myModule, ParsingLEDDataToStr( myModule, (byte) zone, LogoData32 ) );
                }

                // ParsingLEDDataToStr reuses the DataStr field, so at this point DataStr holds the
                // string built on the last pass, not the one read before the loop.
                SetUISetting( myModule, DataStr );
            }
        }


        /// <summary>
        /// Only the flag and the stored setting change. The LEDs keep whatever was last sent.
        /// </summary>
        private void select_all_Unchecked(object sender, RoutedEventArgs e) {
            if ( IsOnLEDControlPage ) {
                IsSelectAll = false;
                GMRegisty.SetRegistry( GMRegisty.REG_MAIN.SELECT_ALL, 0 );
            }
        }


        /// <summary>
        /// Refreshes the mode radios and the slider for one zone slot (1 to 5), using the string of
        /// the policy stored in LED_POLICY rather than the combo box selection.
        /// </summary>
        public void ResetSingleZoneLEDMode( byte SingleSltZone ) {
            MyDebug.show("SingleModuleControl++");
            GMRegisty.m_updated_check = 0;
            uint LEDModuleValue = GMRegisty.GetRegLEDModule();

            if ( IsFirstInLEDCtrlPage ) {
                MyDebug.show("IsFirstInLEDCtrlPage = true");
            }
            else {
                MyDebug.show("IsFirstInLEDCtrlPage = false");
            }

            MyDebug.show("comboBox.SelectedIndex = " + this.get_led_policy().ToString());
            MyDebug.show("LEDModuleValue = " + LEDModuleValue.ToString());

            ModuleLEDData = string.Empty;
            ModuleLEDData = GMRegisty.GetRegistryStr( (byte) GMRegisty.GetRegistry( GMRegisty.REG_MAIN.LED_POLICY ) );
            uint TmpLEDData = this.ParsingRegStrToLEDData( ModuleLEDData, SingleSltZone );
            MyDebug.show( string.Format( "LEDData = {0:X}", TmpLEDData ) );
            // The mode is the high nibble of the top byte. For example, 0x31AABBCC gives Data8 =
            // 0x31 and LEDModeValue = 3.
            Data8 = (byte) ( TmpLEDData >> 24 );
            LEDModeValue = (byte) ( Data8 >> 4 );
            MyDebug.show( string.Format( "LEDModeValue = {0:X}", LEDModeValue ) );

            // There is no default case, so a nibble outside the five listed modes leaves the
            // current radio selection unchanged.
            switch ( (GMRegisty.REG_LEDMODE) LEDModeValue ) {
                case GMRegisty.REG_LEDMODE.STATIC:
                    this.LEDMode_1.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.BREATHING:
                    this.LEDMode_2.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.COLORFUL_CYCLE:
                    this.LEDMode_3.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.AMBLILIGHT:
                    this.LEDMode_4.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.OFF:
                    this.LEDMode_off.IsChecked = true;
                    break;
            }


            MY_DATA_LED_GROUP my_data = new MY_DATA_LED_GROUP( ModuleLEDData );

            // IsNotToSet is raised around the slider write and lowered afterwards. If no zone
            // radio is checked, the slider keeps its value.
            IsNotToSet = true;


            // Any of led1, led2 or led3 makes the slider read the LED3 fields, so the three
            // keyboard zones share one brightness reading.
            if ( this.led1.IsChecked == true ||
                this.led2.IsChecked == true ||
                this.led3.IsChecked == true ) {

                this.my_brightness.Value = my_data.LED3.brightness;

            }
            else if ( this.led_logo.IsChecked == true ) {
                this.my_brightness.Value = my_data.LED_LOGO.brightness;
            }
            else if ( this.led_trunk.IsChecked == true ) {
                this.my_brightness.Value = my_data.LED_TRUNK.brightness;
            }

            IsNotToSet = false;
            MyDebug.show("SingleModuleControl--");

        }

        /// <summary>
        /// Syncs the LED page with the stored module: combo box selection, swatches, hardware (only
        /// while the wizard is on), slider and mode radio. IsKeyboardEvent stays false until the
        /// method ends.
        /// </summary>
        public void LEDModuleControl( bool MyIsFirstInLEDCtrlPage = false ) {
            MyDebug.show("LEDModuleControl++");
            IsKeyboardEvent = false;

            uint LEDModuleValue = GMRegisty.GetRegLEDModule();
            MY_DATA_LED_GROUP my_data = new MY_DATA_LED_GROUP();

            MyDebug.show( "LEDModuleControl_NL5++" );

            if ( MyIsFirstInLEDCtrlPage ) {
                MyDebug.show("IsFirstInLEDCtrlPage = true");
            }
            else {
                MyDebug.show("IsFirstInLEDCtrlPage = false");
            }



            MyDebug.show("comboBox.SelectedIndex = " + this.get_led_policy().ToString());
            MyDebug.show("LEDModuleValue = " + LEDModuleValue.ToString());

            // Full reload happens when the combo box disagrees with the stored module, or on the
            // first visit. The else branch only realigns the combo box and reloads the string.
            if ( this.get_led_policy() != (int) LEDModuleValue || MyIsFirstInLEDCtrlPage ) {

                // On the first visit the combo box is first set to the stored module, so the
                // string read below belongs to that module.
                if ( MyIsFirstInLEDCtrlPage ) {
                    this.set_led_policy( (int) LEDModuleValue );
                    IsFirstInLEDCtrlPage = false;
                }

                ModuleLEDData = string.Empty;
                ModuleLEDData = GMRegisty.GetRegistryStr( (byte) get_led_policy() );
                MyDebug.show( "ModuleLEDData = " + ModuleLEDData.ToString() );
                my_data.str_format = ModuleLEDData;

                // While the wizard is on, the stored data is pushed to the hardware for trunk and
                // logo. LED1 to LED3 are sent only when IsNonRGBKeyboard is false.
                if ( this.IsLEDWizardCheck ) {
                    my_data.wmi_led_control( LEDCtrl.REG_LED.TRUNK );
                    my_data.wmi_led_control( LEDCtrl.REG_LED.LOGO );
                    if ( !IsNonRGBKeyboard ) {
                        my_data.wmi_led_control( LEDCtrl.REG_LED.LED1 );
                        my_data.wmi_led_control( LEDCtrl.REG_LED.LED2 );
                        my_data.wmi_led_control( LEDCtrl.REG_LED.LED3 );
                    }
                }

                // The swatches are redrawn even when the wizard is off. LED1 to LED3 are skipped
                // on non-RGB keyboards.
                this.set_LED( led_trunk, my_data.LED_TRUNK.brush );

                this.set_LED( led_logo, my_data.LED_LOGO.brush );
                if ( !IsNonRGBKeyboard ) {
                    this.set_LED( led1, my_data.LED1.brush );
                    this.set_LED( led2, my_data.LED2.brush );
                    this.set_LED( led3, my_data.LED3.brush );
                }
                // Saves the combo box selection as the stored policy, so the next call takes the
                // else branch unless the selection changes.
                GMRegisty.SetRegistry( GMRegisty.REG_MAIN.LED_POLICY, (byte) get_led_policy() );
            }
            else {
                // The combo box is set back to the stored module before its string is loaded.
                MyDebug.show("IsFirstInLEDCtrlPage = false");
                this.set_led_policy( (int) LEDModuleValue );
                ModuleLEDData = GMRegisty.GetRegistryStr( (byte) LEDModuleValue );
                my_data.str_format = ModuleLEDData;
            }

            MyDebug.show( "LEDModuleControl_NL5--" );

            byte LEDModeValue = 0;


            // The slider and mode value come from the first checked zone radio, with led1, led2
            // and led3 all mapped to LED3. If none is checked, the mode stays 0.
            IsNotToSet = true;

            if ( this.led1.IsChecked == true ||
                this.led2.IsChecked == true ||
                this.led3.IsChecked == true ) {

                this.my_brightness.Value = my_data.LED3.brightness;
                LEDModeValue = my_data.LED3.led_mode;
            }
            else if ( this.led_logo.IsChecked == true ) {
                this.my_brightness.Value = my_data.LED_LOGO.brightness;
                LEDModeValue = my_data.LED_LOGO.led_mode;
            }
            else if ( this.led_trunk.IsChecked == true ) {
                this.my_brightness.Value = my_data.LED_TRUNK.brightness;
                LEDModeValue = my_data.LED_TRUNK.led_mode;
            }

            IsNotToSet = false;

            MyDebug.show( "=========== data.input = " + ( this.my_brightness.Value ).ToString() + " ===========" );
            MyDebug.show( "slider1 changed 4588." );

            switch ( (GMRegisty.REG_LEDMODE) LEDModeValue ) {
                case GMRegisty.REG_LEDMODE.STATIC:

                    this.LEDMode_1.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.BREATHING:

                    this.LEDMode_2.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.COLORFUL_CYCLE:

                    this.LEDMode_3.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.AMBLILIGHT:

                    this.LEDMode_4.IsChecked = true;
                    break;

                case GMRegisty.REG_LEDMODE.OFF:

                    this.LEDMode_off.IsChecked = true;
                    break;
            }


            // Keyboard events are handled again only after the page is fully updated.
            IsKeyboardEvent = true;

            MyDebug.show( "LEDModuleControl--" );
        }

        /// <summary>
        /// Reads a value through a WMI GET call and shows it on the brightness slider.
        /// </summary>
        public void MonitorAlpha() {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = 0x200;

            // If the call fails, the method returns and the slider is left as it was.
            if ( !_WMI.ACPIPerformSMI() ) {
                return;
            }
            
            M_Alpha = (byte) _WMI.data.a6;

            // A reported 3 is shown as 2, so the slider never receives 3 from here.
            if ( M_Alpha == 3 ) {
                M_Alpha = 2;
            }

            // The slider is written only when its value differs, which avoids a redundant change.
            if ( my_brightness.Value != M_Alpha ) {
                my_brightness.Value = M_Alpha; 
                MyDebug.show("slider1 changed 2415.");
            }
        }


        /// <summary>
        /// m_screen_scale returns offsets and scale factors for the new size. Half of each offset
        /// is applied as a negative margin on both sides, so left = 100 gives -50 on the left and
        /// -50 on the right.
        /// </summary>
        private void Window_SizeChanged( object sender, SizeChangedEventArgs e ) {
            double left=0, top=0, scaleWidth = 0, scaleHeight = 0;

            m_screen_scale.windows_size_changed( Width, Height, ref left, ref top, ref scaleWidth,
                ref scaleHeight );
            if ( left != 0 || top != 0 ) {
                main_board.Margin = new Thickness( -left / 2, -top / 2, -left / 2, -top / 2 );
            }

            // The scale factors are applied even when both offsets are zero.
            main_board_scale.ScaleX = scaleWidth;
            main_board_scale.ScaleY = scaleHeight;
        }

        /// <summary>
        /// Resizes the window to the minimum width and height reported by scale_test. That change
        /// then raises Window_SizeChanged.
        /// </summary>
        private void header1_Click(object sender, RoutedEventArgs e) {
            double min_width = 0, min_height = 0;

            m_screen_scale.scale_test( ref min_width, ref min_height );
            Width = min_width;
            Height = min_height;

        }
        /// <summary>
        /// Runs when the window becomes visible or is restored. It restarts timer2, and restarts
        /// WMI monitoring and reads the brightness only once IsStartToHook is set.
        /// </summary>
        private void page_show() {
            IsHideToTray = false;
            MyDebug.show("page_show ++");

            MyDebug.show("Start timer");
            timer2.Start();

            if ( IsStartToHook ) {
                RestartMonitorWMIEvent();
                MonitorAlpha();
                
            }

            MyDebug.show("page_show --");
        }
        /// <summary>
        /// When the window is hidden or minimized, timer2 keeps running only while the user fan
        /// setting is enabled.
        /// </summary>
        private void page_hidden() {
            IsHideToTray = true;
            MyDebug.show("page_hidden++");
            MyDebug.show("Stop timer");
            if ( !IsUserFanEnabled ) {
                timer2.Stop();
            }

            MyDebug.show("page_hidden--");
        }
        /// <summary>
        /// The visibility and state handlers both route to page_show or page_hidden. Until
        /// m_init_okay is set, both ignore changes.
        /// </summary>
        private void Window_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e ) {

            if ( !m_init_okay ) {
                return;
            }

            if ( this.Visibility == Visibility.Hidden || this.WindowState == WindowState.Minimized ) {
                this.page_hidden();
            }
            else {
                this.page_show();
            }

        }

        private void Window_StateChanged( object sender, EventArgs e ) {

            if ( !m_init_okay ) {
                return;
            }

            // A minimized or hidden window counts as hidden, and any other state counts as shown.
            if ( this.WindowState == WindowState.Minimized || this.Visibility == Visibility.Hidden ) {
                this.page_hidden();
            }
            else {
                this.page_show();
            }
        }
        private void CloseApplication() {
            MyDebug.show("CloseApplication++");
            m_special_func.func_close_window();

            MyDebug.show("CloseApplication--");
        }
        /// <summary>
        /// Builds a five-field string for module SltMode in which one slot holds LEDData and the
        /// other slots are copied from the stored string. The LOGO constant maps to slot 1, TRUNK
        /// to slot 2, and any other value is used as the slot number.
        /// </summary>
        public String ParsingLEDDataToStr( Byte SltMode, Byte LEDZone, UInt32 LEDData ) {
            byte LEDZoneOriNo = 0;

            if ( LEDZone == (byte) LEDCtrl.REG_LED.LOGO ) {
                LEDZoneOriNo = 1;
            } else if ( LEDZone == (byte) LEDCtrl.REG_LED.TRUNK ) {
                LEDZoneOriNo = 2;
            } else {
                LEDZoneOriNo = LEDZone;
            }

            // The base is the stored string, not a caller-supplied string, so changes that were
            // never written back are not included.
            TmpStr = GMRegisty.GetRegistryStr( SltMode );
            SplitStr = TmpStr.Split( charsToTrim );

            try {
                DataStr = String.Empty;
                for ( int i = 0; i < 5; i++ ) {
                    if ( i + 1 == LEDZoneOriNo ) {
                        // Convert.ToString(long, 16) gives lowercase hex without leading zeros, so
                        // 0x00FF0000 is written as "ff0000".
                        DataStr += Convert.ToString( (long) LEDData, 16 );
                    } else {
                        DataStr += SplitStr[i];
                    }

                    if ( i + 1 != 5 ) {
                        DataStr += ";";
                    }
                }
                return DataStr;
            } catch ( Exception ) {
                // Any exception, such as a stored string with fewer than five fields, gives an
                // empty string instead of a partial one.
                return "";
            }
        }

        /// <summary>
        /// Returns slot SltZone (1 to 5) of the string as a uint parsed from hex, so "ff0000" gives
        /// 0x00FF0000. Split runs outside the try, so a null string is not caught here.
        /// </summary>
        public uint ParsingRegStrToLEDData( string LEDDataStr, byte SltZone ) {
            SplitStr = LEDDataStr.Split( charsToTrim );
            try {
                return Convert.ToUInt32( SplitStr[SltZone - 1], 16 );
            } catch ( Exception ) {
                // Zone 0 indexes -1, and a missing slot or a non-hex field also throws, so each of
                // these cases returns 0.
                return 0;
            }

        }



        /// <summary>
        /// Restores the default LED string of the current module. It pushes all five zones to the
        /// hardware whether or not the wizard is on, then stores the string and refreshes the page.
        /// </summary>
        private void MyScenario_reload_Click( object sender, RoutedEventArgs e ) {

            byte mymodule = GetLEDModule();
            // The switch has no default, so a module outside these four keeps whatever DefValue
            // held before.
            switch ( (GMRegisty.REG_LED_MODULE) mymodule ) {
                case GMRegisty.REG_LED_MODULE.GAME: DefValue = LED_Gaming; break;
                case GMRegisty.REG_LED_MODULE.PERF: DefValue = LED_HighPerformance; break;
                case GMRegisty.REG_LED_MODULE.AUDIO: DefValue = LED_Audio; break;
                case GMRegisty.REG_LED_MODULE.CUSTOM: DefValue = LED_Custom; break;
            }

            MY_DATA_LED_GROUP my_data = new MY_DATA_LED_GROUP( DefValue );
            my_data.wmi_led_control( LEDCtrl.REG_LED.LED1 );
            my_data.wmi_led_control( LEDCtrl.REG_LED.LED2 );
            my_data.wmi_led_control( LEDCtrl.REG_LED.LED3 );
            my_data.wmi_led_control( LEDCtrl.REG_LED.LOGO );
            my_data.wmi_led_control( LEDCtrl.REG_LED.TRUNK );

            SetUISetting( mymodule, DefValue );
            // Unchecking a checked box raises select_all_Unchecked, which also stores 0 when the
            // LED page is active. The line after this one stores 0 in every case.
            LED_select_all.IsChecked = false;
            GMRegisty.SetRegistry( GMRegisty.REG_MAIN.SELECT_ALL, 0 );

            MyDebug.show( "MyScenario_reload_Click--" );
        }


        /// <summary>
        /// Stores LEDValue as the module's string first, then redraws all five swatches (regardless
        /// of IsNonRGBKeyboard), the slider and the mode radio from that same string.
        /// </summary>
        public void SetUISetting( byte LEDModule, string LEDValue ) {

            GMRegisty.SetRegistryStr( LEDModule, LEDValue );
            // The value returned here is not used.
            GMRegisty.GetRegistry( GMRegisty.REG_MAIN.LED_POLICY );

            MY_DATA_LED_GROUP my_data = new MY_DATA_LED_GROUP( LEDValue );

            this.set_LED( led_logo, my_data.LED_LOGO.brush );
            this.set_LED( led_trunk, my_data.LED_TRUNK.brush );
            this.set_LED( led1, my_data.LED1.brush );
            this.set_LED( led2, my_data.LED2.brush );
            this.set_LED( led3, my_data.LED3.brush );

            byte LEDModeValue = 0;
            // This uses the same zone selection as LEDModuleControl: led1 to led3 read LED3, then
            // logo, then trunk. With no zone checked, the slider is unchanged and the mode stays
            // 0.
            IsNotToSet = true;
            if ( this.led1.IsChecked == true ||
                this.led2.IsChecked == true ||
                this.led3.IsChecked == true ) {

                this.my_brightness.Value = my_data.LED3.brightness;
                LEDModeValue = my_data.LED3.led_mode;
            }
            else if ( this.led_logo.IsChecked == true ) {
                this.my_brightness.Value = my_data.LED_LOGO.brightness;
                LEDModeValue = my_data.LED_LOGO.led_mode;
            }
            else if ( this.led_trunk.IsChecked == true ) {
                this.my_brightness.Value = my_data.LED_TRUNK.brightness;
                LEDModeValue = my_data.LED_TRUNK.led_mode;
            }

            MyDebug.show( "slider1 changed 5257." );
            IsNotToSet = false;

            // The mode is matched as a byte. An unlisted value leaves the radios unchanged.
            switch ( LEDModeValue ) {
                case (byte) GMRegisty.REG_LEDMODE.STATIC:
                    this.LEDMode_1.IsChecked = true;
                    break;

                case (byte) GMRegisty.REG_LEDMODE.BREATHING:

                    this.LEDMode_2.IsChecked = true;
                    break;

                case (byte) GMRegisty.REG_LEDMODE.COLORFUL_CYCLE:

                    this.LEDMode_3.IsChecked = true;
                    break;

                case (byte) GMRegisty.REG_LEDMODE.AMBLILIGHT:

                    this.LEDMode_4.IsChecked = true;
                    break;

                case (byte) GMRegisty.REG_LEDMODE.OFF:

                    this.LEDMode_off.IsChecked = true;
                    break;
            }


            MyDebug.show( "SetLEDUIWithValue--" );
        }
    }
}
