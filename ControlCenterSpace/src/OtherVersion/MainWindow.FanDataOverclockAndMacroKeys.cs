/*
 * Drives the fan, GPU overclock, BitLocker and macro pages of the main window, with fan data
 * moving between the chart, the percent arrays and the registry. Fan curves are stored as text,
 * comma-separated percents with ';' between fan groups: SaveCombineFanDataToStr builds that text
 * from the chart points and stores it through GMRegisty, and the Parsing methods read it back into
 * CPUFanPercent, GPUFanPercent, SYSFanPercent or into chart Y positions. Fan control on/off and
 * adapter detection go through _WMI.ACPIPerformSMI requests, and GPU clock offsets go through
 * NVGPUOC, which GPU_OC_BTN_Click must initialise before the set, reset and refresh handlers touch
 * NVGPUOC.hGpu. For macros, a game radio button and then a slot button must be clicked before a
 * typed key or combo pick is accepted; RecordCount names the slot, KeySaveSelect keeps nine hotkey
 * indices (three per game) and FileBufArray collects recorded key events as triples.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Threading;
using Microsoft.Win32;
using System.Windows.Media;
using System.Management;
using System.Drawing.Imaging;
using System.Drawing;
using System.ServiceProcess;
using System.Security.Principal;
using System.Timers;


namespace ControlCenterSpace
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ===== User Fan Setting =====
        /// <summary>
        /// Loads a stored user curve of the form "cpu,cpu,...;gpu,gpu,..." into CPUFanPercent and
        /// GPUFanPercent; both arrays must already hold at least as many entries as the CPU group
        /// has values, and a string without a ';' throws when index 1 is read.
        /// </summary>
        public void ParsingUserFanData(string FanData)
        {
            char[] delimiterChars1 = { ';' };
            char[] delimiterChars2 = { ',' };
            string[] tmpArrayFanData = FanData.Split(delimiterChars1);

            string[] tmpArrayFanData0 = tmpArrayFanData[0].Split(delimiterChars2);
            for (int i = 0; i < tmpArrayFanData0.Length; i++)
                CPUFanPercent[i] = Convert.ToInt32(tmpArrayFanData0[i]);

            // The GPU group is read with the CPU group's count, so both groups are expected to
            // have the same number of values.
            string[] tmpArrayFanData1 = tmpArrayFanData[1].Split(delimiterChars2);
            for (int i = 0; i < tmpArrayFanData0.Length; i++)
                GPUFanPercent[i] = Convert.ToInt32(tmpArrayFanData1[i]);
        }

        /// <summary>
        /// Reads only the group before the first ';' into SYSFanPercent, matching the single-group
        /// string that SaveCombineFanDataToStr writes for combo index 2.
        /// </summary>
        public void ParsingUserFanData_SYS(string FanData)
        {
            char[] delimiterChars1 = { ';' };
            char[] delimiterChars2 = { ',' };
            string[] tmpArrayFanData = FanData.Split(delimiterChars1);
            string[] tmpArrayFanData0 = tmpArrayFanData[0].Split(delimiterChars2);
            for (int i = 0; i < tmpArrayFanData0.Length; i++)
                SYSFanPercent[i] = Convert.ToInt32(tmpArrayFanData0[i]);
        }
        /// <summary>
        /// Turns default curve percents into chart Y positions, where a larger percent gives a
        /// smaller Y, so the point is drawn higher above the baseline at 210.
        /// </summary>
        public void ParsingDefaultFanData(string FanData)
        {
            char[] delimiterChars1 = { ';' };
            char[] delimiterChars2 = { ',' };

            string[] tmpArrayFanData = FanData.Split(delimiterChars1);

            string[] tmpArrayFanData0 = tmpArrayFanData[0].Split(delimiterChars2);
            for (int i = 0; i < tmpArrayFanData0.Length; i++)
                Default_CPU_Fan_Y[i] = (210 - Convert.ToInt32(tmpArrayFanData0[i]) / 5 * ScaleToMargin);

            string[] tmpArrayFanData1 = tmpArrayFanData[1].Split(delimiterChars2);
            for (int i = 0; i < tmpArrayFanData0.Length; i++)
                Default_GPU_Fan_Y[i] = (210 - Convert.ToInt32(tmpArrayFanData1[i]) / 5 * ScaleToMargin);
        }
        /// <summary>
        /// Same percent-to-Y conversion as ParsingDefaultFanData, for the single SYS group, logging
        /// the raw string, the first group and its value count along the way.
        /// </summary>
        public void ParsingDefaultSYSFanData(string FanData)
        {
            char[] delimiterChars1 = { ';' };
            char[] delimiterChars2 = { ',' };
            MyDebug.show(String.Format("FanData = {0}", FanData));
            string[] tmpArrayFanData = FanData.Split(delimiterChars1);
            MyDebug.show(String.Format("TmpFanData[0] = {0}", tmpArrayFanData[0]));
            string[] tmpArrayFanData0 = tmpArrayFanData[0].Split(delimiterChars2);
            MyDebug.show(String.Format("SYSFanData.Length = {0}", tmpArrayFanData0.Length));
            for (int i = 0; i < tmpArrayFanData0.Length; i++)
            { 
                Default_SYS_Fan_Y[i] = (210 - Convert.ToInt32(tmpArrayFanData0[i]) / 5 * ScaleToMargin);
            }
        }
        /// <summary>
        /// Builds the curve text for the fan selected in combo_UserFanType and stores it in the
        /// registry slot chosen by FanMode; the chart points in dataPoints_CPU always supply the
        /// curve being edited, whichever fan that is.
        /// </summary>
        public void SaveCombineFanDataToStr(byte FanMode)
        {
            string str = string.Empty;

            // Index 0 edits the CPU curve, index 2 the SYS curve, and every other index falls into
            // the default branch, which edits the GPU curve.
            switch (combo_UserFanType.SelectedIndex)
            {
                case 0:
                    // A chart Y becomes a percent as (210 - Y) / 2, truncated to int: Y = 110
                    // gives 50, Y = 10 gives 100 and Y = 111 gives 49.
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        str += string.Format("{0}", (int)((210 - dataPoints_CPU[i].Y) / 2));
                        // A separator follows each value except when i + 1 equals
                        // CPUFanPercent.Length, so the text has no trailing comma only when the
                        // chart has exactly that many points.
                        if ((i + 1) != CPUFanPercent.Length) { str += charsToTrimComma[0]; }
                    }
                    // The group separator comes from charsToTrim and the value separator from
                    // charsToTrimComma; the Parsing methods split on ';' and ',', so those first
                    // characters must match for the text to read back.
                    str += charsToTrim[0];
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        // The fan that is not being edited keeps its stored GPUFanPercent values,
                        // so both groups are written even though only one was changed.
                        str += string.Format("{0}", GPUFanPercent[i]);
                        if ((i + 1) != CPUFanPercent.Length) { str += charsToTrimComma[0]; }
                    }
                    break;
                // Writes stored CPU percents first and the chart curve second, so the GPU curve
                // stays in the second group as ParsingUserFanData expects.
                default:
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        str += string.Format("{0}", CPUFanPercent[i]);
                        if ((i + 1) != CPUFanPercent.Length) { str += charsToTrimComma[0]; }
                    }
                    str += charsToTrim[0];
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        str += string.Format("{0}", (int)((210 - dataPoints_CPU[i].Y) / 2));
                        if ((i + 1) != CPUFanPercent.Length) { str += charsToTrimComma[0]; }
                    }
                    break;
                // Writes a single group with no ';', the layout ParsingUserFanData_SYS and
                // ParsingDefaultSYSFanData read.
                case 2:
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        str += string.Format("{0}", (int)((210 - dataPoints_CPU[i].Y) / 2));
                        if ((i + 1) != CPUFanPercent.Length) { str += charsToTrimComma[0]; }
                    }
                    break;
            }

            MyDebug.show(String.Format("SaveCombineFanDataToStr : {0} ", str));
            // SYS curves are kept three registry slots after the CPU/GPU slot of the same mode, so
            // mode 1 stores its SYS curve under 4.
            if (combo_UserFanType.SelectedIndex != 2)
                GMRegisty.SetFanStrToRegistry(FanMode, str);
            else
                GMRegisty.SetFanStrToRegistry((byte)(FanMode + 3), str);
        }
        #endregion

        #region ====== Fan Control ======
        /// <summary>
        /// Toggles user fan control, using the FanControlOption registry value as the current state
        /// rather than the firmware status.
        /// </summary>
        private void Fan_control_check_Click(object sender, RoutedEventArgs e)
        {
            int Status = 0;
            Status = (int)GMRegisty.GetRegistry((byte)GMRegistyID.FanControlOption);
            if (Status == 0)
            {
                // Nothing changes if the warning dialog does not return true, so the switch stays
                // off.
                if (ShowEnabledUserFan_Warning() == true)
                {
                    // The curve is saved before FanModeIndex is read back below, so the string
                    // parsed at the end of this branch is the one just written for the chosen
                    // mode.
                    SaveCombineFanDataToStr((byte)combo_UserFanMode.SelectedIndex);

                    Status = 1;
                    GMRegisty.SetRegistry((byte)GMRegistyID.FanModeIndex, (byte)combo_UserFanMode.SelectedIndex);
                    IsUserFanEnabled = true;
                    InitFanValue();
                    // The firmware is told to enable control before the switch image and the
                    // stored option change, so the registry only says "on" after the request was
                    // sent.
                    SetFanControlStatus(Status);
                    SetFanContorlCheckImage(Status);
                    GMRegisty.SetRegistry((byte)GMRegistyID.FanControlOption, (byte)Status);
                    string myFanData = GMRegisty.GetUserFanFromRegistry((byte)GMRegisty.GetRegistry((byte)GMRegistyID.FanModeIndex));
                    MyDebug.show(String.Format("myFanData = {0}", myFanData));
                    // Reloads the percent arrays from the saved text so they match what was
                    // stored, including the truncation done while saving.
                    ParsingUserFanData(myFanData);

                    // The chart is locked while user control is active, so the active curve cannot
                    // be edited without turning control off first.
                    chartCanvas_CPU.IsEnabled = false;

                    // Temperature polling restarts through timer2 only when it had been stopped,
                    // so a running timer is not started a second time.
                    if (IsStopMonitorTemperature == true)
                    {
                        IsStopMonitorTemperature = false;
                        timer2.Start();
                    }
                }
            }
            else
            {
                // Any stored value other than 0 counts as on, so this branch unlocks the chart and
                // hands off to InitFanValue and DisableUserDefineFan.
                chartCanvas_CPU.IsEnabled = true;
                InitFanValue();
                DisableUserDefineFan();
            }
        }

        /// <summary>
        /// Shows the switch as on only for status 1; any other value, including the 0xFF failure
        /// code from GetFanControlStatus, shows it as off.
        /// </summary>
        public void SetFanContorlCheckImage(int status)
        {
            BitmapImage bitmapImage;

            if (status == 1)
                bitmapImage = new BitmapImage(new Uri(@"res3/System Mode/btn_display_choose.png", UriKind.Relative));
            else
                bitmapImage = new BitmapImage(new Uri(@"res3/System Mode/btn_display_normal.png", UriKind.Relative));


            // A new Image control is built each time and replaces the button content, using
            // relative paths to the bundled res3 images.
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = bitmapImage;
            image.Stretch = Stretch.Fill;
            Fan_control_check.Content = image; //a switch is on or off
        }

        /// <summary>
        /// Sends the request codes in a0 and a1 and returns the value the call leaves in a2.
        /// </summary>
        public int GetFanControlStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 64000; //GET_FAN_ControlActive
            _WMI.data.a1 = 518;
            // Returns 0xFF instead of reading a2 when the call fails.
            if (_WMI.ACPIPerformSMI() == false)
                return (int)(0xFF);

            return (int)(_WMI.data.a2);
        }
        /// <summary>
        /// Sends the same a1 code as GetFanControlStatus, with the wanted status in a2; the call's
        /// result is not checked, so a failed request leaves no trace here.
        /// </summary>
        public void SetFanControlStatus(int status)
        {
            _WMI.data.clear();
            _WMI.data.a0 = 64256; //SET_FAN_ControlActive
            _WMI.data.a1 = 518;
            _WMI.data.a2 = (uint)status;
            _WMI.ACPIPerformSMI();
        }

        /// <summary>
        /// Sends the same request as GetFanControlStatus but reports from a4: true only when a4
        /// equals 1, and false both for other values and when the call fails.
        /// </summary>
        public Boolean DetectAdapterStatus()
        {
            // Blocks the calling thread for 100 ms before the request; from a UI handler this
            // pauses the window for that time.
            Thread.Sleep(100);
            _WMI.data.clear();
            _WMI.data.a0 = 64000; //GET_FAN_ControlActive
            _WMI.data.a1 = 518;
            if (_WMI.ACPIPerformSMI() == false) return false;
            MyDebug.show(String.Format("====== DetectAdapterStatus : {0} ======", _WMI.data.a4));
            if (_WMI.data.a4 == 1) return true;
            return false;
        }
        #endregion

        #region ====== GPU overclock ======
        /// <summary>
        /// Opens the overclock tab on every click, but loads the OC library and fills the page only
        /// until one initialisation succeeds.
        /// </summary>
        private void GPU_OC_BTN_Click(object sender, RoutedEventArgs e)
        {
            this.TabFive.SelectedItem = this.TabOverclock;
            if (IsInit == false)
            {
                IsInit = NVGPUOC.InitialOCDLL();
                // IsInit stays false after a failure, so the next click tries InitialOCDLL again.
                if (!IsInit)
                {
                    MyDebug.show("OC DLL initial fail");
                    MessageBox.Show("OC DLL initial fail");
                    return;
                }

                // The gpu field, cast to int, picks the handle from NVGPUOC.hGpu for every call in
                // this region.
                NVGPUOC.QNVGetCurClocks(NVGPUOC.hGpu[(int)gpu], out GpuFreq, out MemFreq);
                MyDebug.show(String.Format("GpuFreq = {0}, MemFreq = {1}", GpuFreq, MemFreq));
                GPU_CURRENT_CLOCK.Text = String.Format("{0}", GpuFreq);
                MEM_CURRENT_CLOCK.Text = String.Format("{0}", MemFreq);

                // Bounds are set before the values below, because a WPF Slider coerces Value into
                // Minimum..Maximum and would clip an offset that falls outside the old range.
                GPU_OFFSET_Slider.Maximum = GpuMax;
                GPU_OFFSET_Slider.Minimum = GpuMin;
                MEM_OFFSET_Slider.Maximum = MemMax;
                MEM_OFFSET_Slider.Minimum = MemMin;

                // Sliders start at the offsets the card already has, so opening the page and
                // pressing Set does not change the clocks.
                NVGPUOC.QNVGetCurFreqDelta(NVGPUOC.hGpu[(int)gpu], out CurGpuDelta, out CurMemDelta);
                MyDebug.show(String.Format("CurGpuDelta = {0}, CurMemDelta = {1}", CurGpuDelta, CurMemDelta));
                GPU_OFFSET_Slider.Value = CurGpuDelta;
                MEM_OFFSET_Slider.Value = CurMemDelta;
                // Set only after a successful initialisation, so it never turns on while the
                // library failed to load.
                MonitorOCData = true;
            }
        }

        /// <summary>
        /// Applies both slider offsets at once; slider values are truncated to int, so 12.7 is sent
        /// as 12.
        /// </summary>
        private void GPU_OCSET_Click(object sender, RoutedEventArgs e)
        {
            GpuDelta = (int)GPU_OFFSET_Slider.Value;
            MemDelta = (int)MEM_OFFSET_Slider.Value;
            MyDebug.show(String.Format("Set CLOCK to {0}, MEMORY to = {1}", GpuDelta, MemDelta));
            NVGPUOC.QNVSetGPUClockDelta(NVGPUOC.hGpu[(int)gpu], GpuDelta);
            NVGPUOC.QNVSetMEMClockDelta(NVGPUOC.hGpu[(int)gpu], MemDelta);
        }

        /// <summary>
        /// Puts both offsets back to 0 and sends them, even if 0 lies outside the slider range and
        /// the sliders clamp it.
        /// </summary>
        private void GPU_OC_RESET_Click(object sender, RoutedEventArgs e)
        {
            GpuDelta = 0;
            MemDelta = 0;
            GPU_OFFSET_Slider.Value = 0;
            MEM_OFFSET_Slider.Value = 0;
            NVGPUOC.QNVSetGPUClockDelta(NVGPUOC.hGpu[(int)gpu], GpuDelta);
            NVGPUOC.QNVSetMEMClockDelta(NVGPUOC.hGpu[(int)gpu], MemDelta);
        }

        /// <summary>
        /// Refreshes the two current clock labels; it reads NVGPUOC.hGpu, which is filled once
        /// GPU_OC_BTN_Click has initialised the library.
        /// </summary>
        public void ShowOCiInformation()
        {
            NVGPUOC.QNVGetCurClocks(NVGPUOC.hGpu[(int)gpu], out GpuFreq, out MemFreq);
            MyDebug.show(String.Format("GpuFreq = {0}, MemFreq = {1}", GpuFreq, MemFreq));
            GPU_CURRENT_CLOCK.Text = String.Format("{0}", GpuFreq);
            MEM_CURRENT_CLOCK.Text = String.Format("{0}", MemFreq);
        }

        /// <summary>
        /// The four step buttons move a slider by one unit and stop at the range limits set in
        /// GPU_OC_BTN_Click; at a limit the click does nothing.
        /// </summary>
        private void MEM_OFFSET_Slider_Add_Click(object sender, RoutedEventArgs e)
        {

            if (MEM_OFFSET_Slider.Value < MemMax)
                MEM_OFFSET_Slider.Value++;
            else
                return;
        }

        private void MEM_OFFSET_Slider_Sub_Click(object sender, RoutedEventArgs e)
        {

            if (MEM_OFFSET_Slider.Value > MemMin)
                MEM_OFFSET_Slider.Value--;
            else
                return;
        }

        private void GPU_OFFSET_Slider_Add_Click(object sender, RoutedEventArgs e)
        {

            if (GPU_OFFSET_Slider.Value < GpuMax)
                GPU_OFFSET_Slider.Value++;
            else
                return;
        }

        private void GPU_OFFSET_Slider_Sub_Click(object sender, RoutedEventArgs e)
        {

            if (GPU_OFFSET_Slider.Value > GpuMin)
                GPU_OFFSET_Slider.Value--;
            else
                return;
        }
        #endregion

        #region----------Detect Bitlocker----------
        /// <summary>
        /// Detect whether Bitlocker enable
        /// </summary>
        public Boolean DetectBitLocker()
        {
            // Finds the volume mounted as C: through Win32_Volume, then looks up that volume's
            // ProtectionStatus in the volume encryption namespace by matching DeviceID.
            bool IsEncrypted = false;
            string diskdev = string.Empty;

            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_Volume");

            foreach (ManagementObject vol in mos.Get())
            {

                string devid = vol["DeviceID"].ToString();

                // Volumes without a drive letter are skipped; if several report C:, the last one
                // seen is kept.
                if (vol["DriveLetter"] != null)
                {
                    if (vol["DriveLetter"].ToString() == "C:")
                    {
                        diskdev = devid;
                    }
                }
            }

            string diskLetter1 = "C:";


            // The encryption classes live in their own WMI namespace, so this second search needs
            // its own scope instead of the default one used above.
            ManagementScope scope = new ManagementScope(@"\\.\root\CIMV2\Security\MicrosoftVolumeEncryption");
            SelectQuery query = new SelectQuery("Win32_EncryptableVolume");

            ManagementObjectSearcher moss = new ManagementObjectSearcher(scope, query);


            foreach (ManagementObject vol in moss.Get())
            {

                // Only the encryptable volume whose DeviceID equals the C: volume's ID is checked;
                // if none matches, the method returns false.
                if (vol["DeviceID"].ToString() == diskdev)
                {
                    //0 =Protection Off BitLocker is not enabled
                    //1 = Protection On   BitLocker is enabled
                    //2 =  Protection Unknown
                    string encryptstatus = vol["ProtectionStatus"].ToString();

                    // Compares the text form of the status: 1, 3 or 5 counts as enabled and stops
                    // the search, and any other value counts as not enabled.
                    if (encryptstatus == "1" || encryptstatus == "3" || encryptstatus == "5")
                    {
                        MyDebug.show(String.Format("BitLocker is enabled on drive {0}", diskLetter1));
                        IsEncrypted = true;
                        break;
                    }
                    else
                    {
                        MyDebug.show(String.Format("BitLocker is not enabled on drive {0}", diskLetter1));
                        IsEncrypted = false;
                    }
                }
            }

            return IsEncrypted;
        }
        #endregion

        #region =============== Macro settings ===============
        /// <summary>
        /// Records a key press while the hook is active: appends the key name to the text box of
        /// each checked game and adds three numbers to FileBufArray.
        /// </summary>
        private void KeyboardHook_KeyDown(object sender, RawKeyEventArgs args)
        {
            // Milliseconds since the previous recorded event; int subtraction keeps this right
            // when Environment.TickCount wraps, for example 2147483600 followed by -2147483596
            // gives 100.
            int timeInterval = Environment.TickCount - lastTimeRecorded;
            int op = 4; //downkey
            System.Windows.Input.Key inputKey = args.Key;
            int VKCode = args.VKCode;
            lastTimeRecorded = Environment.TickCount;
            if (RadioGame1.IsChecked == true)
            {
                Output_textbox1.Text += args.Key.ToString();
            }
            if (RadioGame2.IsChecked == true)
            {
                Output_textbox2.Text += args.Key.ToString();
            }
            if (RadioGame3.IsChecked == true)
            {
                Output_textbox3.Text += args.Key.ToString();
            }
            // Each event is stored as the triple interval, op, virtual key code, with op 4 for
            // down and 5 for up, so FileBufArray's length is always a multiple of three.
            FileBufArray.Add(timeInterval);
            FileBufArray.Add(op);
            FileBufArray.Add(VKCode);
        }
        /// <summary>
        /// Records the matching release event with op 5; for a press at tick 1000 and a release at
        /// 1120 it adds 120, 5 and the key code.
        /// </summary>
        private void KeyboardHook_KeyUp(object sender, RawKeyEventArgs args)
        {
            int timeInterval = Environment.TickCount - lastTimeRecorded;
            int op = 5; //upkey
            System.Windows.Input.Key inputKey = args.Key;
            int VKCode = args.VKCode;
            lastTimeRecorded = Environment.TickCount;
            FileBufArray.Add(timeInterval);
            FileBufArray.Add(op);
            FileBufArray.Add(VKCode);

            // Delete or Backspace wipes the recording, and because this runs after the add, the
            // clearing key's own down and up events are removed too.
            if (VKCode == VK_DELETE || VKCode == 8) //VK_BACK
            {
                FileBufArray.Clear();
                Output_textbox1.Clear();
                Output_textbox2.Clear();
                Output_textbox3.Clear();
            }
        }


        //Key as ASCII Code Convert to Selected Index
        private int GetSelectIndex(int AsciiByte)
        {
            // Maps an ASCII code to a list index: '0' to '9' give 0 to 9, so '7' (55) gives 7; 'A'
            // to 'Z' give 0 to 25 plus ScaleToMargin; anything else gives 36.
            int Index = 36; //default : last value (disable)

            if (AsciiByte >= 48 && AsciiByte <= 57) //0~9
            {
                Index = AsciiByte - 48;
            }
            if (AsciiByte >= 65 && AsciiByte <= 90) //A~Z
            {
                Index = AsciiByte - 65 + ScaleToMargin;
            }
            return Index;
        }

        /// <summary>
        /// Makes game 1 the active profile: only its hotkey checkbox, reset button and three slot
        /// buttons are enabled, all hotkeys are unchecked, and recording and saving stay off until
        /// a key is chosen.
        /// </summary>
        private void RadioGame1_Click(object sender, RoutedEventArgs e)
        {
            Global.GameSelect = 1;
            RecordCount = 1;

            // All three checkboxes are unchecked so no hotkey from the previous profile stays
            // active.
            CbHotkey1.IsChecked = CbHotkey2.IsChecked = CbHotkey3.IsChecked = false;
            CbHotkey2.IsEnabled = CbHotkey3.IsEnabled = false;
            CbHotkey1.IsEnabled = true;
            BtnRecordStart1.IsEnabled = false;
            BtnSave1.IsEnabled = false;
            BtnReset2.IsEnabled = BtnReset3.IsEnabled = false;
            BtnReset1.IsEnabled = true;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = Game1Key3.IsEnabled = true;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = Game2Key3.IsEnabled = false;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = Game3Key3.IsEnabled = false;
        }

        private void RadioGame2_Click(object sender, RoutedEventArgs e)
        {
            Global.GameSelect = 2;
            RecordCount = 1;

            CbHotkey1.IsChecked = CbHotkey2.IsChecked = CbHotkey3.IsChecked = false;
            CbHotkey1.IsEnabled = CbHotkey3.IsEnabled = false;
            CbHotkey2.IsEnabled = true;
            BtnRecordStart2.IsEnabled = false;
            BtnSave2.IsEnabled = false;
            BtnReset1.IsEnabled = BtnReset3.IsEnabled = false;
            BtnReset2.IsEnabled = true;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = Game1Key3.IsEnabled = false;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = Game2Key3.IsEnabled = true;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = Game3Key3.IsEnabled = false;
        }

        private void RadioGame3_Click(object sender, RoutedEventArgs e)
        {
            Global.GameSelect = 3;
            RecordCount = 1;

            CbHotkey1.IsChecked = CbHotkey2.IsChecked = CbHotkey3.IsChecked = false;
            CbHotkey1.IsEnabled = CbHotkey2.IsEnabled = false;
            CbHotkey3.IsEnabled = true;
            BtnRecordStart3.IsEnabled = false;
            BtnSave3.IsEnabled = false;
            BtnReset1.IsEnabled = BtnReset2.IsEnabled = false;
            BtnReset3.IsEnabled = true;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = Game1Key3.IsEnabled = false;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = Game2Key3.IsEnabled = false;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = Game3Key3.IsEnabled = true;
        }

        /// <summary>
        /// Picks slot 1 of game 1 as the target for the next typed key or combo pick, and locks the
        /// other slots and game profiles until that choice is made.
        /// </summary>
        private void Game1Key1_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo1.IsEnabled = true;
            RecordCount = 1;
            Game1Key2.IsEnabled = Game1Key3.IsEnabled = false;
            BtnReset1.IsEnabled = false;
            CbHotkey1.IsEnabled = false;
            CbHotkey1.IsChecked = false;
            // The other game radios are disabled so the profile cannot change while a slot waits
            // for its key.
            RadioGame2.IsEnabled = RadioGame3.IsEnabled = false;
        }
        private void Game1Key2_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo1.IsEnabled = true;
            RecordCount = 2;
            Game1Key1.IsEnabled = Game1Key3.IsEnabled = false;
            BtnReset1.IsEnabled = false;
            CbHotkey1.IsEnabled = false;
            CbHotkey1.IsChecked = false;
            RadioGame2.IsEnabled = RadioGame3.IsEnabled = false;
        }
        private void Game1Key3_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo1.IsEnabled = true;
            RecordCount = 3;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = false;
            BtnReset1.IsEnabled = false;
            CbHotkey1.IsEnabled = false;
            CbHotkey1.IsChecked = false;
            RadioGame2.IsEnabled = RadioGame3.IsEnabled = false;
        }

        /// <summary>
        /// Same slot selection as for game 1, for game 2, whose slots map to KeySaveSelect entries
        /// 3 to 5.
        /// </summary>
        private void Game2Key1_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo2.IsEnabled = true;
            RecordCount = 1;
            Game2Key2.IsEnabled = Game2Key3.IsEnabled = false;
            BtnReset2.IsEnabled = false;
            CbHotkey2.IsEnabled = false;
            CbHotkey2.IsChecked = false;
            RadioGame1.IsEnabled = RadioGame3.IsEnabled = false;
        }
        private void Game2Key2_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo2.IsEnabled = true;
            RecordCount = 2;
            Game2Key1.IsEnabled = Game2Key3.IsEnabled = false;
            BtnReset2.IsEnabled = false;
            CbHotkey2.IsEnabled = false;
            CbHotkey2.IsChecked = false;
            RadioGame1.IsEnabled = RadioGame3.IsEnabled = false;
        }
        private void Game2Key3_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo2.IsEnabled = true;
            RecordCount = 3;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = false;
            BtnReset2.IsEnabled = false;
            CbHotkey2.IsEnabled = false;
            CbHotkey2.IsChecked = false;
            RadioGame1.IsEnabled = RadioGame3.IsEnabled = false;
        }

        /// <summary>
        /// Same slot selection for game 3, whose slots map to KeySaveSelect entries 6 to 8.
        /// </summary>
        private void Game3Key1_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo3.IsEnabled = true;
            RecordCount = 1;
            Game3Key2.IsEnabled = Game3Key3.IsEnabled = false;
            BtnReset3.IsEnabled = false;
            CbHotkey3.IsEnabled = false;
            CbHotkey3.IsChecked = false;
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = false;
        }
        private void Game3Key2_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo3.IsEnabled = true;
            RecordCount = 2;
            Game3Key1.IsEnabled = Game3Key3.IsEnabled = false;
            BtnReset3.IsEnabled = false;
            CbHotkey3.IsEnabled = false;
            CbHotkey3.IsChecked = false;
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = false;
        }
        private void Game3Key3_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo3.IsEnabled = true;
            RecordCount = 3;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = false;
            BtnReset3.IsEnabled = false;
            CbHotkey3.IsEnabled = false;
            CbHotkey3.IsChecked = false;
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = false;
        }

        /// <summary>
        /// Takes a typed key as the hotkey for game 1's selected slot; the key must be one of the
        /// 36 listed in WPFVirtualKeyCodes.
        /// </summary>
        private void Game1Key_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int Index = -1;
            char cHotkey = ' ';
            int key = -1;

            key = (int)e.Key;
            // The position found in WPFVirtualKeyCodes is the index used for HotkeyCharacter and
            // KeySaveSelect, so both tables must list keys in the same order.
            for (int i = 0; i < 36; i++)
            {
                if (key == WPFVirtualKeyCodes[i])
                {
                    Index = i;
                    break;
                }
            }
            if (Index == -1) return;

            // A key already held by any of game 1's three slots is ignored, including the slot
            // being set, so picking the same key again for that slot changes nothing.
            if (Index == KeySaveSelect[0] || Index == KeySaveSelect[1] || Index == KeySaveSelect[2]) return;
            cHotkey = HotkeyCharacter[Index];
            HKeyIndex = Index;
            // RecordCount comes from the slot button; slot 1 stores into KeySaveSelect[0], slot 2
            // into [1] and slot 3 into [2].
            switch (RecordCount)
            {
                case 1:
                    Game1Key1.Content = cHotkey;
                    KeySaveSelect[0] = HKeyIndex;
                    break;
                case 2:
                    Game1Key2.Content = cHotkey;
                    KeySaveSelect[1] = HKeyIndex;
                    break;
                case 3:
                    Game1Key3.Content = cHotkey;
                    KeySaveSelect[2] = HKeyIndex;
                    break;
                // Any other RecordCount only relabels the first button and resets the count to 1,
                // leaving KeySaveSelect unchanged.
                default:
                    Game1Key1.Content = cHotkey;
                    RecordCount = 1;
                    break;
            }
            // Once a key is set, recording can start, old output is cleared and the slot buttons
            // lock so the choice cannot be changed mid-recording.
            BtnRecordStart1.IsEnabled = true;
            Output_textbox1.Clear();
            Macro_combo1.SelectedIndex = -1;
            Macro_combo1.IsEnabled = false;
            CbHotkey1.IsEnabled = false;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = Game1Key3.IsEnabled = false;
        }
        /// <summary>
        /// Game 2 version of Game1Key_KeyDown, checking and writing KeySaveSelect entries 3 to 5.
        /// </summary>
        private void Game2Key_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int Index = -1;
            char cHotkey = ' ';
            int key = -1;

            key = (int)e.Key;
            for (int i = 0; i < 36; i++)
            {
                if (key == WPFVirtualKeyCodes[i])
                {
                    Index = i;
                    break;
                }
            }
            if (Index == -1) return;

            if (Index == KeySaveSelect[3] || Index == KeySaveSelect[4] || Index == KeySaveSelect[5]) return;
            cHotkey = HotkeyCharacter[Index];
            HKeyIndex = Index;
            switch (RecordCount)
            {
                case 1:
                    Game2Key1.Content = cHotkey;
                    KeySaveSelect[3] = HKeyIndex;
                    break;
                case 2:
                    Game2Key2.Content = cHotkey;
                    KeySaveSelect[4] = HKeyIndex;
                    break;
                case 3:
                    Game2Key3.Content = cHotkey;
                    KeySaveSelect[5] = HKeyIndex;
                    break;
                default:
                    Game2Key1.Content = cHotkey;
                    RecordCount = 1;
                    break;
            }
            BtnRecordStart2.IsEnabled = true;
            Output_textbox2.Clear();
            Macro_combo2.SelectedIndex = -1;
            Macro_combo2.IsEnabled = false;
            CbHotkey2.IsEnabled = false;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = Game2Key3.IsEnabled = false;
        }
        /// <summary>
        /// Game 3 version of Game1Key_KeyDown, checking and writing KeySaveSelect entries 6 to 8.
        /// </summary>
        private void Game3Key_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int Index = -1;
            char cHotkey = ' ';
            int key = -1;

            key = (int)e.Key;
            for (int i = 0; i < 36; i++)
            {
                if (key == WPFVirtualKeyCodes[i])
                {
                    Index = i;
                    break;
                }
            }
            if (Index == -1) return;

            if (Index == KeySaveSelect[6] || Index == KeySaveSelect[7] || Index == KeySaveSelect[8]) return;
            cHotkey = HotkeyCharacter[Index];
            HKeyIndex = Index;
            switch (RecordCount)
            {
                case 1:
                    Game3Key1.Content = cHotkey;
                    KeySaveSelect[6] = HKeyIndex;
                    break;
                case 2:
                    Game3Key2.Content = cHotkey;
                    KeySaveSelect[7] = HKeyIndex;
                    break;
                case 3:
                    Game3Key3.Content = cHotkey;
                    KeySaveSelect[8] = HKeyIndex;
                    break;
                default:
                    Game3Key1.Content = cHotkey;
                    RecordCount = 1;
                    break;
            }
            BtnRecordStart3.IsEnabled = true;
            Output_textbox3.Clear();
            Macro_combo3.SelectedIndex = -1;
            Macro_combo3.IsEnabled = false;
            CbHotkey3.IsEnabled = false;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = Game3Key3.IsEnabled = false;
        }

        /// <summary>
        /// Takes the hotkey for game 1's selected slot from the drop-down instead of the keyboard,
        /// using the same rules as Game1Key_KeyDown.
        /// </summary>
        private void Macro_combo1_DropDownClosed(object sender, EventArgs e)
        {
            int sIndex = 0;
            char cSelect = ' ';

            sIndex = Macro_combo1.SelectedIndex;
            MyDebug.show(String.Format("sIndex = {0}", sIndex));
            // -1 means the list closed with nothing chosen, including after the reset at the end
            // of this method, so nothing is recorded.
            if (sIndex == -1) return;

            if (sIndex == KeySaveSelect[0] || sIndex == KeySaveSelect[1] || sIndex == KeySaveSelect[2]) return;
            // The list position is used directly as the index into HotkeyCharacter, so the combo
            // items must follow the same order as that table and WPFVirtualKeyCodes.
            cSelect = HotkeyCharacter[sIndex];
            MyDebug.show(String.Format("cSelect = {0}", cSelect));
            HKeyIndex = sIndex;
            switch (RecordCount)
            {
                case 1:
                    Game1Key1.Content = cSelect;
                    KeySaveSelect[0] = HKeyIndex;
                    break;
                case 2:
                    Game1Key2.Content = cSelect;
                    KeySaveSelect[1] = HKeyIndex;
                    break;
                case 3:
                    Game1Key3.Content = cSelect;
                    KeySaveSelect[2] = HKeyIndex;
                    break;
                default:
                    Game1Key1.Content = cSelect;
                    RecordCount = 1;
                    break;
            }
            BtnRecordStart1.IsEnabled = true;
            Output_textbox1.Clear();
            // The selection is cleared so the same item can be chosen again next time, which also
            // makes the next close without a choice return early.
            Macro_combo1.SelectedIndex = -1;
            Macro_combo1.IsEnabled = false;
            CbHotkey1.IsEnabled = false;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = Game1Key3.IsEnabled = false;
        }
        /// <summary>
        /// Drop-down version for game 2, checking and writing KeySaveSelect entries 3 to 5.
        /// </summary>
        private void Macro_combo2_DropDownClosed(object sender, EventArgs e)
        {
            int sIndex = 0;
            char cSelect = ' ';

            sIndex = Macro_combo2.SelectedIndex;
            if (sIndex == -1) return;

            if (sIndex == KeySaveSelect[3] || sIndex == KeySaveSelect[4] || sIndex == KeySaveSelect[5]) return;
            cSelect = HotkeyCharacter[sIndex];
            HKeyIndex = sIndex;
            switch (RecordCount)
            {
                case 1:
                    Game2Key1.Content = cSelect;
                    KeySaveSelect[3] = HKeyIndex;
                    break;
                case 2:
                    Game2Key2.Content = cSelect;
                    KeySaveSelect[4] = HKeyIndex;
                    break;
                case 3:
                    Game2Key3.Content = cSelect;
                    KeySaveSelect[5] = HKeyIndex;
                    break;
                default:
                    Game2Key1.Content = cSelect;
                    RecordCount = 1;
                    break;
            }
            BtnRecordStart2.IsEnabled = true;
            Output_textbox2.Clear();
            Macro_combo2.SelectedIndex = -1;
            Macro_combo2.IsEnabled = false;
            CbHotkey2.IsEnabled = false;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = Game2Key3.IsEnabled = false;
        }
        /// <summary>
        /// Drop-down version for game 3, checking and writing KeySaveSelect entries 6 to 8.
        /// </summary>
        private void Macro_combo3_DropDownClosed(object sender, EventArgs e)
        {
            int sIndex = 0;
            char cSelect = ' ';

            sIndex = Macro_combo3.SelectedIndex;
            if (sIndex == -1) return;

            if (sIndex == KeySaveSelect[6] || sIndex == KeySaveSelect[7] || sIndex == KeySaveSelect[8]) return;
            cSelect = HotkeyCharacter[sIndex];
            HKeyIndex = sIndex;
            switch (RecordCount)
            {
                case 1:
                    Game3Key1.Content = cSelect;
                    KeySaveSelect[6] = HKeyIndex;
                    break;
                case 2:
                    Game3Key2.Content = cSelect;
                    KeySaveSelect[7] = HKeyIndex;
                    break;
                case 3:
                    Game3Key3.Content = cSelect;
                    KeySaveSelect[8] = HKeyIndex;
                    break;
                default:
                    Game3Key1.Content = cSelect;
                    RecordCount = 1;
                    break;
            }
            BtnRecordStart3.IsEnabled = true;
            Output_textbox3.Clear();
            Macro_combo3.SelectedIndex = -1;
            Macro_combo3.IsEnabled = false;
            CbHotkey3.IsEnabled = false;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = Game3Key3.IsEnabled = false;
        }
        #endregion
    }
}
