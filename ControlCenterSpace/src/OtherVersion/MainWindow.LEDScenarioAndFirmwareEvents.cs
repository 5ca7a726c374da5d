/*
 * Provides the main window's hardware-facing logic: it queries firmware through `_WMI` by clearing
 * the shared `_WMI.data` block, loading a command into a0 and a1, calling `ACPIPerformSMI`, and
 * reading the answers back from the same fields. The model query in `HiddenLEDControlPage` picks
 * which lighting panels, zone buttons and pictures are shown and sets the capability flags that
 * later steps read. Lighting presets travel as registry strings through `GMRegisty`:
 * `ParsingLEDDataToStr` and `ParsingRegStrToLEDData` rewrite or read one zone's field, and
 * `SetUISetting` turns a whole preset into button colours, slider value and mode selection. The
 * visibility handlers start and stop `timer2`, re-arm the hardware event watcher and resync
 * brightness. `MonitorWMIACPIEvent` subscribes once to hardware events, which then flow through
 * `HandleWMIACPIEvent`.
 */
using Microsoft.Win32;
using System;
using System.Management; // need to add System.Management to your project references
using System.ServiceProcess; // need to add System.ServiceProcess to your project references
using System.Timers;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Controls;

namespace ControlCenterSpace
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Reads the current backlight level from firmware and mirrors it onto `my_brightness`. If
        /// the call fails, both `M_Alpha` and the slider keep their old values.
        /// </summary>
        public void MonitorAlpha()
        {
            // `_WMI.data` is one shared buffer that holds both the request and the reply, so it is
            // cleared first; otherwise reply fields left by an earlier call could be read as this
            // call's answer.
            _WMI.data.clear();
            _WMI.data.a0 = 0x0000FA00;
            _WMI.data.a1 = 0x00000200;

            // A failed firmware call leaves `M_Alpha` untouched, so it still holds the last level
            // read.
            if (!(_WMI.ACPIPerformSMI()))
            {
                return;
            }

            // Only the low byte of a6 is kept as the level.
            M_Alpha = (byte)_WMI.data.a6;
            // A reported level of 3 is folded onto 2, so the slider never receives 3. For example,
            // a6 = 3 sets both `M_Alpha` and the slider to 2, while a6 = 1 passes through as 1.
            if (M_Alpha == 3)
            {
                M_Alpha = 2;
            }

            // The slider is written only when its value differs, so an unchanged level raises no
            // slider change event.
            if (this.my_brightness.Value != M_Alpha)
            {                
                this.my_brightness.Value = M_Alpha;
                MyDebug.show("slider1 changed 2415.");
            }
        }
        /// <summary>
        /// Rescales the whole board whenever the window size changes, using values that
        /// `m_screen_scale` computes from the new width and height.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double first_half_width_scale = 0.0;
            double first_half_height_scale = 0.0;
            double final_width_scale = 0.0;
            double final_height_scale = 0.0;

            // All four outputs start at 0.0 and are filled by reference; any value the call leaves
            // alone stays 0.0.
            this.m_screen_scale.windows_size_changed(this.Width, this.Height, ref first_half_width_scale, ref first_half_height_scale, ref final_width_scale, ref final_height_scale);
            
            // The margin is touched only when some first-half value is non-zero, so a zero pair
            // keeps whatever margin was set before.
            if (first_half_width_scale != 0.0 || first_half_height_scale != 0.0)
            {
                // Each side gets minus half of the first-half value. For example, a first-half
                // width of 200 gives left and right margins of −100, which widens the board's
                // layout slot by 200 in total.
                this.main_board.Margin = new Thickness(
                    ((-first_half_width_scale) / 2.0),
                    ((-first_half_height_scale) / 2.0),
                    ((-first_half_width_scale) / 2.0),
                    ((-first_half_height_scale) / 2.0)
                );
            }
            // The final scale is applied every time, whatever the call returned.
            this.main_board_scale.ScaleX = final_width_scale;
            this.main_board_scale.ScaleY = final_height_scale;

        }

        /// <summary>
        /// Resizes the window to the test resolution that `m_screen_scale` supplies. Assigning
        /// `Width` and `Height` raises `Window_SizeChanged`, so the board rescales through the
        /// normal path.
        /// </summary>
        private void header1_Click(object sender, RoutedEventArgs e)
        {
            #region Test_Screen_Size
            double width_res_test = 0.0;
            double height_res_test = 0.0;

            // Both values start at 0.0 and are filled by reference before being applied to the
            // window.
            this.m_screen_scale.scale_test(ref width_res_test, ref height_res_test);

            this.Width = width_res_test;
            this.Height = height_res_test;
            #endregion

        }

        /// <summary>
        /// Runs when the window becomes visible or restored. It clears the tray flag and restarts
        /// `timer2`.
        /// </summary>
        void page_show()
        {
             IsHideToTray = false;
            MyDebug.show("page_show ++");

            MyDebug.show("Start timer");
            timer2.Start();
            // The event watcher and the brightness resync are redone only after
            // `MonitorWMIACPIEvent` has succeeded once, which is what sets `IsStartToHook`.
            if (IsStartToHook)
            {
                RestartMonitorWMIEvent();
                // The backlight may have changed while the window was hidden, so the slider is
                // resynced from firmware.
                MonitorAlpha();
            }

            MyDebug.show("page_show --");
        }

        /// <summary>
        /// Runs when the window is hidden or minimized and sets the tray flag.
        /// </summary>
        void page_hidden()
        {
            IsHideToTray = true;            
            MyDebug.show("page_hidden++");

            MyDebug.show("Stop timer");

            // `timer2` keeps running while the user fan curve is enabled, so fan control continues
            // with the window hidden; otherwise it is stopped.
            if (!IsUserFanEnabled)
            {
                timer2.Stop();
            }

            MyDebug.show("page_hidden--");
        }
        /// <summary>
        /// Routes visibility changes to `page_hidden` or `page_show`. Because `Window_StateChanged`
        /// does the same for minimize and restore, one transition can reach these methods more than
        /// once, and they must tolerate repeats.
        /// </summary>
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Events that arrive before start-up has finished are ignored, so the timer and
            // watcher are not touched while the window is still being built.
            if (!m_init_okay)
                return;

            // Hidden or minimized counts as hidden. The second branch is reached only when neither
            // holds, so it runs for every other state.
            if (this.Visibility == Visibility.Hidden || this.WindowState == WindowState.Minimized)
            {
                page_hidden();
            }
            else if (this.Visibility != Visibility.Hidden || this.WindowState != WindowState.Minimized)
            {
                page_show();
            }            
        }

        /// <summary>
        /// Minimize and restore counterpart of `Window_IsVisibleChanged`, with the same guard and
        /// the same two-way choice.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (!m_init_okay)
                return;

            if (this.WindowState == WindowState.Minimized || this.Visibility == Visibility.Hidden)
            {
                page_hidden();
            }
            else if (this.WindowState != WindowState.Minimized || this.Visibility != Visibility.Hidden)
            {
                // Reached only when the window is neither minimized nor hidden.
                page_show();
            }

        }


        /// <summary>
        /// Shuts the application down by handing the close work to `m_special_func`.
        /// </summary>
        void CloseApplication()
        {
            MyDebug.show("CloseApplication++");

            this.m_special_func.func_close_window();

            MyDebug.show("CloseApplication--");
        }

        /// <summary>
        /// Returns the stored preset string for mode `SltMode` with one zone's field replaced by
        /// `LEDData` in hex. The preset is read from the registry, split on `charsToTrim`, and
        /// reassembled from exactly five fields joined by ";". It returns "" when the stored string
        /// has fewer than five fields.
        /// </summary>
        public string ParsingLEDDataToStr(byte SltMode, byte LEDZone, uint LEDData)
        {
            byte LEDArea = 0;
            // Zone 8 writes field 1 and zone 7 writes field 2, while zones 1 to 5 write their own
            // field. Any other zone matches no field, so the stored string is rebuilt unchanged.
            if (LEDZone == 8)
            {
                LEDArea = 1;
            }
            else if (LEDZone == 7)
            {
                LEDArea = 2;
            }
            else
            {
                LEDArea = LEDZone;
            }

            // The text lives in the shared fields `TmpStr`, `SplitStr` and `DataStr`, so this
            // method and `ParsingRegStrToLEDData` overwrite each other's working values.
            this.TmpStr = GMRegisty.GetRegistryStr(SltMode);
            this.SplitStr = this.TmpStr.Split(this.charsToTrim, StringSplitOptions.None);
            try
            {
                this.DataStr = string.Empty;
                // Example: stored "a;b;c;d;e", zone 7 and `LEDData` 0xFF00 give "a;ff00;c;d;e".
                // Fields after the fifth are dropped.
                for (int i = 0; i < 5; i++)
                {
                    if (i + 1 == LEDArea)
                    {
                        // The value is written as lowercase hex with no padding, for example 0x0A
                        // becomes "a". It is cast through ulong to long so the full 32-bit value
                        // stays non-negative.
                        this.DataStr += Convert.ToString((long)((ulong)LEDData), 16);
                    }
                    else
                    {
                        this.DataStr += this.SplitStr[i];
                    }
                    // ";" goes between fields only, so no separator follows the fifth.
                    if (i + 1 != 5)
                    {
                        this.DataStr += ";";
                    }
                }
                return this.DataStr;
            }
            catch (Exception)
            {
                // A stored string with fewer than five fields throws on `SplitStr[i]` and ends up
                // here, returning an empty string instead of a partial one.
                return "";
            }
        }

        /// <summary>
        /// Reads one zone's value out of a preset string. `SltZone` is taken directly as a 1-based
        /// field position, without the 7 and 8 remapping that `ParsingLEDDataToStr` applies.
        /// </summary>
        public uint ParsingRegStrToLEDData(string LEDDataStr, byte SltZone)
        {
            this.SplitStr = LEDDataStr.Split(this.charsToTrim, StringSplitOptions.None);
            try
            {
                // Example: "a;ff00;c" with zone 2 returns 0xFF00. Zone 0 gives index −1, which
                // throws.
                return Convert.ToUInt32(this.SplitStr[(int)(SltZone - 1)], 16);
            }
            catch (Exception)
            {
                // A missing field, an index out of range or non-hex text all return 0, so 0 cannot
                // be told apart from a failure.
                return 0U;
            }
        }
        /// <summary>
        /// Restores the factory preset for the current lighting mode: it sends every zone to the
        /// hardware, then stores the preset and redraws the controls.
        /// </summary>
        private void MyScenario_reload_Click(object sender, RoutedEventArgs e)
        {
            // If the mode matches none of the four cases, `DefValue` keeps whatever it held before
            // and that string is reapplied.
            byte KeypadMode = GetLEDModule();
            switch (KeypadMode)
            {
                case (byte)GMRegisty.REG_LED_MODULE.GAME:
                    this.DefValue = this.LED_Gaming;
                    break;
                case (byte)GMRegisty.REG_LED_MODULE.PERF:
                    this.DefValue = this.LED_HighPerformance;
                    break;
                // Machines with a single keyboard zone use their own audio preset.
                case (byte)GMRegisty.REG_LED_MODULE.AUDIO:
                    if (this.IsSingleZoneLED == true)
                        this.DefValue = this.LED_Audio_SingleLEDZone;
                    else
                        this.DefValue = this.LED_Audio;
                    break;
                case (byte)GMRegisty.REG_LED_MODULE.CUSTOM:
                    this.DefValue = this.LED_Custom;
                    break;
            }

            // All five zones, keyboard zones 1 to 3 plus logo and trunk, are sent from the same
            // parsed preset.
            MY_DATA_LED_GROUP LED_Group = new MY_DATA_LED_GROUP(this.DefValue);
            LED_Group.wmi_led_control(LEDCtrl.REG_LED.LED1);
            LED_Group.wmi_led_control(LEDCtrl.REG_LED.LED2);
            LED_Group.wmi_led_control(LEDCtrl.REG_LED.LED3);
            LED_Group.wmi_led_control(LEDCtrl.REG_LED.LOGO);
            LED_Group.wmi_led_control(LEDCtrl.REG_LED.TRUNK);

            // The preset is written to the registry here, after the hardware has already been set.
            SetUISetting(KeypadMode, this.DefValue);

            // Clearing select-all and resetting `PWM0` to 0 puts the page back to its default
            // editing state after the reload.
            this.LED_select_all.IsChecked = false;
            GMRegisty.SetRegistry((byte)GMRegisty.REG_MAIN.PWM0, 0x00);
            MyDebug.show("MyScenario_reload_Click--");
        }

        /// <summary>
        /// Saves a preset string as the value for `LEDModule`, then redraws the five zone buttons
        /// and sets the brightness slider and mode radio buttons from it.
        /// </summary>
        public void SetUISetting(byte LEDModule, string LEDValue)
        {
            GMRegisty.SetRegistryStr(LEDModule, LEDValue);
            // The returned value is not used.
            GMRegisty.GetRegistry((byte)GMRegisty.REG_MAIN.LED_MODULE);
            MY_DATA_LED_GROUP LED_Group = new MY_DATA_LED_GROUP(LEDValue);
            this.set_LED(this.led_logo, LED_Group.LED_LOGO.brush);
            this.set_LED(this.led_trunk, LED_Group.LED_TRUNK.brush);
            this.set_LED(this.led1, LED_Group.LED1.brush);
            this.set_LED(this.led2, LED_Group.LED2.brush);
            this.set_LED(this.led3, LED_Group.LED3.brush);

            byte temp_led_mode = 0;

            // `IsNotToSet` is true only while the slider value is assigned below, and is cleared
            // before the mode buttons change.
            this.IsNotToSet = true;

            // Priority: any checked keyboard zone takes its brightness and mode from `LED3`, then
            // logo, then trunk. If nothing is checked, the slider is left alone and
            // `temp_led_mode` stays 0.
            if(this.led1.IsChecked == true || this.led2.IsChecked == true ||
                this.led3.IsChecked == true)
            {
                this.my_brightness.Value = LED_Group.LED3.brightness;
                temp_led_mode = LED_Group.LED3.led_mode;
            }
            else if(this.led_logo.IsChecked == true)
            {
                this.my_brightness.Value = LED_Group.LED_LOGO.brightness;
                temp_led_mode = LED_Group.LED_LOGO.led_mode;
            }
            else if (this.led_trunk.IsChecked == true)
            {
                this.my_brightness.Value = LED_Group.LED_TRUNK.brightness;
                temp_led_mode = LED_Group.LED_TRUNK.led_mode;
            }

            MyDebug.show("slider1 changed 5257.");
            this.IsNotToSet = false;
            // Checking a radio button may raise its own handlers. With mode 0 left from the
            // no-zone case, only a case whose value is 0 is selected.
            switch (temp_led_mode)
            {
                case (byte)GMRegisty.REG_LEDMODE.STATIC:
                    LEDMode_1.IsChecked = true;
                    break;
                case (byte)GMRegisty.REG_LEDMODE.BREATHING:
                    LEDMode_2.IsChecked = true;
                    break;
                case (byte)GMRegisty.REG_LEDMODE.COLORFUL_CYCLE:
                    LEDMode_3.IsChecked = true;
                    break;
                case (byte)GMRegisty.REG_LEDMODE.AMBLILIGHT:
                    LEDMode_4.IsChecked = true;
                    break;
                case (byte)GMRegisty.REG_LEDMODE.OFF:
                    LEDMode_off.IsChecked = true;
                    break;
            }

            MyDebug.show("SetLEDUIWithValue--");
        }
        /// <summary>
        /// Asks firmware for the model SKU in a2 and tailors the lighting page to it, by showing or
        /// hiding zone buttons, choosing page and cover tabs, swapping pictures and setting
        /// capability flags. It then uses a0 from the same reply to set up the power mode and fan
        /// control. If the call fails, nothing changes.
        /// </summary>
        private void HiddenLEDControlPage()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0x0000FA00;
            _WMI.data.a1 = 0x00000201;

            if (!(_WMI.ACPIPerformSMI()))
            {
                return;
            }
            // `ModelSKUID` is stored even when the SKU is below 48.
            ModelSKUID = _WMI.data.a2;

            MyDebug.show(string.Format("=========== _WMI.data.a0={0:X} ===========", _WMI.data.a0));
            MyDebug.show(string.Format("=========== _WMI.data.a2={0} ===========", _WMI.data.a2));

            // SKUs below 48 return here, so the power-mode flag, fan set-up and
            // `CheckIsNonKeyboardLED` are all skipped and keep their earlier values.
            if (_WMI.data.a2 < 48)
            {
                return;
            }


            switch (_WMI.data.a2)
            {                
                // The whole lighting page and its separator are hidden.
                case 48:
                    page2_led.Visibility = Visibility.Hidden;
                    LED_Control.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;
                    this.sep2.Visibility = Visibility.Hidden;
                    this.sep2.IsEnabled = false;

                    // Each element gets equal and opposite top and bottom margins, which moves it
                    // without changing its height.
                    System_mode.Margin = new Thickness(0, 25, 0, -25);
                    sep1.Margin = new Thickness(0, 75, 0, -75);
                    Display_mode.Margin = new Thickness(0, 100, 0, -100);
                    
                    break;
                // Keyboard-only layout: logo and trunk buttons are hidden and the keyboard is the
                // default zone.
                case 49:
                    page_NB_NLX.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    IsDefaultUseKeyboard = true;
                    led_logo.Visibility = Visibility.Hidden;
                    led_trunk.Visibility = Visibility.Hidden;

                    break;
                case 50:
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    IsDefaultUseKeyboard = false;
                    // For `NotIxridexUnit` machines the cover and keyboard pictures are swapped
                    // and the logo zone is hidden; `IsVeldabexUnit` adds the second picture.
                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nlz_kb.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }

                    break;
                case 51:
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    // Hiding keyboard zones 1 to 3 leaves logo or trunk as the only lighting. The
                    // code below checks trunk on `NotIxridexUnit` machines and logo otherwise.
                    led1.Visibility = Visibility.Hidden;
                    led2.Visibility = Visibility.Hidden;
                    led3.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nlz_kb.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }
                    break;
                // Adds extra capability flags. `IsSupport3Fan` is read later in this method to
                // decide whether the system-fan defaults are parsed.
                case 52:
                    IsBrightMin5Percent = true;
                    IsNewVGAMode = true;
                    IsSupport3Fan = true;
                    HotKey_Performance = true;
                    HotKey_ControlCenter = true;
                    page_NB_NLY.IsSelected = true;
                    
                    page_Cover_NLY.IsSelected = true;
                    IsDefaultUseKeyboard = false;

                    led_trunk.Visibility = Visibility.Hidden;
                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }
                    break;
                // Same as 52, but with keyboard zones hidden and the trunk zone hidden as well.
                case 53:
                    IsBrightMin5Percent = true;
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

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }
                    break;
                // Only the keyboard-zone layout differs from 50, plus `IsNewVGAMode`.
                case 54:
                    this.IsNewVGAMode = true;
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    IsDefaultUseKeyboard = false;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nlz_kb.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }
                    break;
                case 55:
                    this.IsNewVGAMode = true;
                    page_NB_NLZ.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    led1.Visibility = Visibility.Hidden;
                    led2.Visibility = Visibility.Hidden;
                    led3.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLZ_c_cover_key_Veldabex_1.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nlz_kb.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/top_kb_backlit_bg4_veldabex_4.png", UriKind.Relative));
                        }
                        else
                        {
                            // Unlike the other cases, the logo is hidden only when the unit is not
                            // `IsVeldabexUnit`.
                            led_logo.Visibility = Visibility.Hidden;
                        }
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }

                    break;
                // 56 and 57 follow 52 and 53 but do not set `IsSupport3Fan` or
                // `IsBrightMin5Percent`.
                case 56:
                    this.IsNewVGAMode = true;
                    HotKey_Performance = true;
                    HotKey_ControlCenter = true;
                    page_NB_NLY.IsSelected = true;
                    page_Cover_NLY.IsSelected = true;
                    IsDefaultUseKeyboard = false;

                    led_trunk.Visibility = Visibility.Hidden;
                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                    }
                    break;
                case 57:
                    this.IsNewVGAMode = true;
                    HotKey_Performance = true;
                    HotKey_ControlCenter = true;
                    page_NB_NLY.IsSelected = true;
                    page_Cover_NLY.IsSelected = true;
                    led1.Visibility = Visibility.Hidden;
                    led2.Visibility = Visibility.Hidden;
                    led3.Visibility = Visibility.Hidden;
                    led_trunk.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        led_logo.Visibility = Visibility.Hidden;
                        led_trunk.IsChecked = true;
                    }
                    else
                    {
                        led_logo.IsChecked = true;
                    }
                    break;
                // Same hidden-page layout as 48, plus `IsNewVGAMode`. `CheckIsNonKeyboardLED`
                // still returns false for this SKU.
                case 58:
                    this.IsNewVGAMode = true;
                    page2_led.Visibility = Visibility.Hidden;
                    LED_Control.Visibility = Visibility.Hidden;
                    IsNonRGBKeyboard = true;
                    this.sep2.Visibility = Visibility.Hidden;
                    this.sep2.IsEnabled = false;

                    System_mode.Margin = new Thickness(0, 25, 0, -25);
                    sep1.Margin = new Thickness(0, 75, 0, -75);
                    Display_mode.Margin = new Thickness(0, 100, 0, -100);
                    
                    break;

                // Keyboard-only like 49, and also clears the trunk and logo capability flags.
                case 59:
                    this.IsNewVGAMode = true;
                    page_NB_NLX.IsSelected = true;
                    page_Cover_NLZ.IsSelected = true;
                    IsDefaultUseKeyboard = true;
                    led_logo.Visibility = Visibility.Hidden;
                    led_trunk.Visibility = Visibility.Hidden;

                    IsHaveTrunkLED = false;
                    IsHaveLogoLED = false;

                    break;

                // Single-zone keyboard: only `led1` is shown and checked, and `IsSingleZoneLED`
                // makes `MyScenario_reload_Click` use the single-zone audio preset.
                case 60:
                    this.IsNewVGAMode = true;
                    this.HotKey_Performance = true;
                    this.HotKey_ControlCenter = true;
                    this.page_NB_NLT.IsSelected = true;
                    this.led2.Visibility = Visibility.Hidden;
                    this.led3.Visibility = Visibility.Hidden;
                    this.IsDefaultUseKeyboard = true;
                    this.led_trunk.Visibility = Visibility.Hidden;
                    this.led_logo.Visibility = Visibility.Hidden;
                    this.led1.IsChecked = true;

                    this.IsSingleZoneLED = true;
                    this.IsHaveTrunkLED = false;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        // `IsHaveLogoLED` is cleared only for `NotIxridexUnit` machines, so on
                        // others it keeps its earlier value.
                        this.IsHaveLogoLED = false;
                    }

                    break;

                case 61:
                    this.IsNewVGAMode = true;
                    this.HotKey_Performance = true;
                    this.HotKey_ControlCenter = true;
                    this.page_NB_NLT.IsSelected = true;
                    this.led2.Visibility = Visibility.Hidden;
                    this.led3.Visibility = Visibility.Hidden;
                    this.IsDefaultUseKeyboard = true;
                    this.led_trunk.Visibility = Visibility.Hidden;
                    this.led_logo.Visibility = Visibility.Hidden;
                    this.IsSingleZoneLED = true;
                    this.led1.IsChecked = true;
                    this.IsHaveTrunkLED = false;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        this.IsHaveLogoLED = false;
                    }

                    break;

                // 62 and 63 mirror 56 and 57.
                case 62:
                    this.IsNewVGAMode = true;
                    this.HotKey_Performance = true;
                    this.HotKey_ControlCenter = true;
                    this.page_NB_NLY.IsSelected = true;
                    this.page_Cover_NLY.IsSelected = true;
                    this.IsDefaultUseKeyboard = false;
                    this.led_trunk.Visibility = Visibility.Hidden;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        this.led_logo.Visibility = Visibility.Hidden;
                    }
                    break;

                case 63:
                    this.IsNewVGAMode = true;
                    this.HotKey_Performance = true;
                    this.HotKey_ControlCenter = true;
                    this.page_NB_NLY.IsSelected = true;
                    this.page_Cover_NLY.IsSelected = true;
                    this.led1.Visibility = Visibility.Hidden;
                    this.led2.Visibility = Visibility.Hidden;
                    this.led3.Visibility = Visibility.Hidden;
                    this.led_trunk.Visibility = Visibility.Hidden;
                    this.IsNonRGBKeyboard = true;

                    if (NotIxridexUnit)
                    {
                        this.image1.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        if (this.IsVeldabexUnit == true)
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        else
                        {
                            this.image_nly.Source = new BitmapImage(new Uri(@"res3/LED Control_assets/img_nb_NLY_c_cover_key_Veldabex_10.png", UriKind.Relative));
                        }
                        this.led_logo.Visibility = Visibility.Hidden;
                        this.led_trunk.IsChecked = true;
                    }
                    else
                    {
                        this.led_logo.IsChecked = true;
                    }
                    break;

                // An unknown SKU of 48 or more keeps the layout defined in the XAML but still goes
                // through the fallback, power-mode and fan steps below.
                default:
                    MyDebug.show(string.Format("Unknown series. model SKU = {0:X}", _WMI.data.a2));
                    break;
            }

            // When keyboard zone 1 is hidden, a visible logo, or else a visible trunk, becomes the
            // checked zone, so some zone drives the slider in `SetUISetting`.
            if (this.led1.Visibility == Visibility.Hidden)
            {
                // `Visibility` is an enum; both sides are cast to byte for the comparison.
                if ((byte)this.led_logo.Visibility == (byte)Visibility.Visible)
                {
                    this.led_logo.IsChecked = true;
                }
                else if ((byte)this.led_trunk.Visibility == (byte)Visibility.Visible)
                {
                    this.led_trunk.IsChecked = true;
                }
            }
            

            // a0 in the reply is compared against fixed thresholds. For example, a0 = 0x0105
            // leaves `IsNewPowerMode` false and skips fan control, while 0x0200 sets it and
            // enables the user fan panel.
            if (_WMI.data.a0 >= 0x0106)
            {
                IsNewPowerMode = true;
            }
            else
            {
                IsNewPowerMode = false;
            }
            if (_WMI.data.a0 >= 0x0200)
            {
                this.User_Define_Fan.Visibility = Visibility.Visible;
                
                // Fan set-up order matters: initial state first, then default data is read into
                // `Default_Fan` and `Default_Fan_SYS`, and only then parsed.
                this.SetInitialFanControl();
                this.GetDefaultFanData();
                this.ParsingDefaultFanData(this.Default_Fan);
                if(IsSupport3Fan == true)
                {
                    this.ParsingDefaultSYSFanData(this.Default_Fan_SYS);
                }
                else
                {
                    // Removes the third fan-type entry, which assumes the combo still holds at
                    // least three items, so this path should run only once per window.
                    this.combo_UserFanType.Items.RemoveAt(2);
                }
            }
            // `IsVeldabexUnit` hides the user fan panel even when the check above showed it, and
            // shows `Marco_key`.
            if (IsVeldabexUnit == true)
            {
                this.User_Define_Fan.Visibility = Visibility.Hidden;
                this.Marco_key.Visibility = Visibility.Visible;
            }

            // Reached only when the firmware call succeeded and the SKU is at least 48.
            CheckIsNonKeyboardLED(ModelSKUID);
        }

        /// <summary>
        /// Sets and returns `IsNonKeyboardLED`. Only SKU 48 gives true; every other value,
        /// including 0, gives false.
        /// </summary>
        bool CheckIsNonKeyboardLED(uint SKUID)
        {
            if (SKUID == 48)
            {
                IsNonKeyboardLED = (true);
            }
            else
            {
                IsNonKeyboardLED = (false);
            }
            MyDebug.show(string.Format("==================  IsNonKeyboardLED = {0} ===================", IsNonKeyboardLED));

            return IsNonKeyboardLED;
        }

        /// <summary>
        /// Reads hardware capabilities with a separate sub-function in a1. A failed call leaves
        /// `IsSupportHSR`, `IsSupportDDS` and `CameraStatus` at their previous values.
        /// </summary>
        void GetHardwareStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0x0000FA00;
            _WMI.data.a1 = 0x00000202;

            if (!(_WMI.ACPIPerformSMI()))
            {
                return;
            }

            // Only a value of exactly 2 means supported; 0, 1, 3 and all other values give false.
            // a6 is read the same way for DDS.
            if(_WMI.data.a4 == 2)
            {
                IsSupportHSR = true;
            }
            else
            {
                IsSupportHSR = false;
            }
            if (_WMI.data.a6 == 2)
            {
                IsSupportDDS = true;
            }
            else
            {
                IsSupportDDS = false;
            }
            // The camera status is kept as the raw a5 value without interpretation.
            CameraStatus = _WMI.data.a5;
            MyDebug.show(string.Format("======================= CameraStatus = {0} =======================", CameraStatus));
        }

        /// <summary>
        /// Writes the factory lighting presets for all four modes and resets the main lighting
        /// keys.
        /// </summary>
        public void SetDefaultRegistry()
        {
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.GAME, this.LED_Gaming);
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.PERF, this.LED_HighPerformance);
            // Stores the multi-zone audio preset, even on single-zone machines.
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.AUDIO, this.LED_Audio);
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.CUSTOM, this.LED_Custom);

            // `LED_POLICY` is written twice, and the later write of 0x00 is the value left stored.
            GMRegisty.SetRegistry((byte)GMRegisty.REG_MAIN.LED_POLICY, (uint)GMRegisty.REG_LED_POLICY.L_P_HD_ONLY);
            GMRegisty.SetRegistry((byte)GMRegisty.REG_MAIN.LED_STATUS, (uint)GMRegisty.REG_LED_STATUS.STATIC);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.LED_POLICY, 0x00);
            GMRegisty.SetRegistry((byte)GMRegisty.REG_MAIN.PWM0, 0x00);
        }

        /// <summary>
        /// Returns true when a0 from the model query is at least 0x0104. A failed call returns
        /// false, so "no answer" and "too low" look the same.
        /// </summary>
        public bool CheckBIOSVersion()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0x0000FA00;
            _WMI.data.a1 = 0x00000201;

            if (!(_WMI.ACPIPerformSMI()))
            {
                return false;
            }

            // Example: 0x0104 or 0x0200 returns true, while 0x0103 returns false.
            if (_WMI.data.a0 >= 0x0104)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
         
        /// <summary>
        /// Subscribes once to hardware event notifications using `WMIACPIEventClass` in
        /// `WMIACPINamespace`, and routes each event to `HandleWMIACPIEvent`.
        /// </summary>
        void MonitorWMIACPIEvent()
        {
            try
            {
                // Subscribing to WMI events
                if (IsStartToHook == false)
                {
                    MyDebug.show("IsStartToHook");
                    WqlEventQuery querytemp = new WqlEventQuery(WMIACPIEventClass);
                    ManagementScope scope = new ManagementScope(WMIACPINamespace);
                    // The watcher is kept in a field so it stays alive and can be restarted later.
                    watcher_acpi = new ManagementEventWatcher(scope, querytemp);
                    watcher_acpi.EventArrived += new EventArrivedEventHandler(HandleWMIACPIEvent);
                    watcher_acpi.Start();
                    // The flag is set only after `Start` succeeds. A `ManagementException` from
                    // `Start` leaves it false, so a later call tries again, and `page_show` skips
                    // the restart and resync until then.
                    IsStartToHook = true;
                }
            }

            catch (ManagementException err)
            {
                // Failures are only logged, with the error code in decimal and hex.
                MyDebug.show("ManagementException: " + err.ErrorCode.ToString() + " (0x" + err.ErrorCode.ToString("X") + ")");
            }
        }

        /// <summary>
        /// `ManagementEventWatcher` raises this on a worker thread, not the WPF UI thread.
        /// </summary>
        private void HandleWMIACPIEvent(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // The payload is read from the event's `EventDetail` property as a byte array.
                ParseWMIEventData((byte[])e.NewEvent["EventDetail"]);
            }
            catch (Exception err)
            {
                // A missing or wrongly typed payload, or anything `ParseWMIEventData` throws, is
                // logged as an 8-digit hex HResult, so the watcher thread never sees the
                // exception.
                MyDebug.show(string.Format("{0:X8}", err.HResult));
            }
        }
    }
}
