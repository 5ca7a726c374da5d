/*
 * Lets the user pick the GPU display mode (discrete, hybrid or UMA) and the HSR refresh setting,
 * and drives user-defined fan curves, all through firmware calls on the shared _WMI object. Every
 * firmware helper clears _WMI.data, fills a0 and a1 (plus any values), calls ACPIPerformSMI and
 * reads replies back from the same buffer. Mode click handlers first re-read the live status, then
 * show the new choice in the button images, ask for a restart and write the setting before
 * ForceSystemReboot; on cancel they put the images back. On the fan side, SetInitialFanControl
 * loads the saved curves from the registry and InitFanValue clears the last-applied state.
 * MonitorAndControlFan then maps each temperature to a curve index and pushes speeds through
 * SetFanSpeedWMI, while DisableUserDefineFan clears the registry flags and sends 0xff for every
 * fan.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ServiceProcess;
using System.Diagnostics;
using System.Windows.Markup;
using System.Windows.Threading;
using ControlCenterSpace.BIOS;
using ControlCenterSpace.LEDInterface;



namespace ControlCenterSpace
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Marks discrete as chosen and hybrid and UMA as normal. IsSupportHSR picks which of the
        /// two control sets is updated: the one whose names end in 1, or the plain one. Each call
        /// builds new BitmapImage objects from relative paths under res3. SetHybridModeUI and
        /// SetUMAModeUI follow the same pattern. The click handlers use all three to show a pending
        /// choice and to roll it back when the user cancels.
        /// </summary>
        private void SetDiscreteModeUI()
        {
            if (IsSupportHSR)
            {
                discrete_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_choose.png", UriKind.Relative));
                discrete_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                hybrid_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
            else
            {
                discrete_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_choose.png", UriKind.Relative));
                discrete_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                hybrid_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// The path taken depends on IsNewVGAMode and on the boot-time mode. Only some paths end in
        /// a restart, and every path that shows the dialog has a cancel branch that repaints the
        /// images.
        /// </summary>
        private void hybrid_mode_OnClick(object sender, RoutedEventArgs e)
        {
            // Refreshes DisplayStatus and HDMIStatus so that the early return and the cancel
            // rollback test the firmware's current mode rather than a stale field. The returned
            // init value is discarded here.
            GetDisplayStatus();
            if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.HYBRID)
            {
                //Already set to Ms hybrid mode
                return;
            }

            // The images switch to hybrid before the user confirms, so each cancel branch below
            // has to undo this.
            SetHybridModeUI();
            // In the legacy path, only a start from a boot-time discrete state needs a restart;
            // any other start switches at once with no dialog. Example: InitDisplayStatus is UMA
            // and DisplayStatus is UMA, so SetHybridMode enables the GPU, writes the mode and
            // returns without rebooting.
            if (IsNewVGAMode == false)
            {
                // InitDisplayStatus is a field that this file reads but never assigns;
                // GetDisplayStatus only returns the firmware's init value.
                if (InitDisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE)
                {
                    if (ShowCPUSwtichMessage_Restart() == true)
                    {
                        // The mode is written before ForceSystemReboot, so the firmware already
                        // holds the new setting when the restart command is issued.
                        SetHybridMode();
                        ForceSystemReboot();
                    }
                    else
                    {
                        //User choose cancel, change back UI to discrete.
                        if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE)
                            SetDiscreteModeUI();
                    }
                }
                else
                {
                    SetHybridMode();
                }
            }
            else
            {
                // In the new VGA path every change asks for a restart, and MSHybrid goes straight
                // to SetDisplayControl without SetHybridMode's GPU re-enable and library init.
                if (ShowCPUSwtichMessage_Restart() == true)
                {
                    SetDisplayControl((uint)MyWmiBase.Display_Ctrl.MSHybrid);
                    ForceSystemReboot();
                }
                else
                {
                    //User choose cancel, change back UI to orginal mode.
                    if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE)
                        SetDiscreteModeUI();
                    else if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.UMA)
                        SetUMAModeUI();
                }
            }
              
        }

        /// <summary>
        /// Relies on the caller having just refreshed DisplayStatus. The GPU steps run only when
        /// the current mode is UMA; otherwise only the control value is written.
        /// </summary>
        private void SetHybridMode()
        {
            MyDebug.show("+++++++++++++++++ SetHybridMode +++++++++++++++++++++");
            MyDebug.show(string.Format("DisplayStatus = {0}", DisplayStatus));

            //From UMA turn to Hybrid mode
            if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.UMA)
            {
                // This undoes SwitchDevice(true) from the legacy UMA path. The device is switched
                // back on before InitialNVDLL runs and before the mode is written, so keep these
                // three calls in this order.
                _GPU.SwitchDevice(false);   //Enable GPU First
                InitialNVDLL();
            }

            //Set Display control to Hybrid mode
            SetDisplayControl((uint)MyWmiBase.Display_Ctrl.MSHybrid);         //Set Hybrid Mode
        }

        /// <summary>
        /// Same layout logic as SetDiscreteModeUI, with hybrid marked as chosen and the other two
        /// as normal.
        /// </summary>
        private void SetHybridModeUI()
        {
            if (IsSupportHSR)
            {
                hybrid_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_choose.png", UriKind.Relative));
                hybrid_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
            else
            {
                hybrid_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_choose.png", UriKind.Relative));
                hybrid_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                uma_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_uma_mode_normal.png", UriKind.Relative));
                uma_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
        }

        /// <summary>
        /// Mirrors hybrid_mode_OnClick but adds an HDMI check. In the legacy path, a switch from
        /// boot-time discrete is refused instead of being offered with a restart.
        /// </summary>
        private void uma_mode_OnClick(object sender, RoutedEventArgs e)
        {
            // The refresh also fills HDMIStatus, which the next check depends on, so it must stay
            // ahead of that test.
            GetDisplayStatus();
            if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.UMA)
            {
                //Already set to UMA mode
                return;
            }

            // A connected HDMI display blocks the switch before any image has changed, so nothing
            // needs to be rolled back here.
            if (HDMIStatus == (uint)GM_TABLE.HDMI_STATE.CONNECT)
            {
                //show message
                ShowCPUSwtichMessage(MessageType.HDMI);
                return;
            }

            // Legacy path: if the machine booted in discrete mode, the user is told to go through
            // hybrid first and nothing changes. From any other state the switch is immediate and
            // needs no restart.
            if (IsNewVGAMode == false)
            {
                if (InitDisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE)
                {
                    ShowCPUSwtichMessage(MessageType.DiscreteToUMA);
                    return;
                }
                else
                {
                    // Here the GPU is turned off and the mode written before the images change,
                    // whereas the new VGA path below repaints first and writes only after
                    // confirmation.
                    _GPU.SwitchDevice(true);   //Disable Dev1(Nvidia GPU)
                    //Set Display control to set UMA mode
                    SetDisplayControl(3);      //Set UMA mode
                    SetUMAModeUI();
                }
            }
            else
            {
                // The pending UMA choice is shown while the restart dialog is open. On cancel,
                // DisplayStatus decides whether the discrete or the hybrid images come back.
                SetUMAModeUI();
                if (ShowCPUSwtichMessage_Restart() == true)
                {
                    // This is the same value 3 that the legacy path writes, but here it is written
                    // only after the user accepts the restart.
                    SetDisplayControl(3);
                    ForceSystemReboot();
                }
                else
                {
                    //User choose cancel, change back UI to orginal mode.
                    if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.DISCRETE)
                        SetDiscreteModeUI();
                    else if (DisplayStatus == (uint)GM_TABLE.DISPLAY_STATE_V2.HYBRID)
                        SetHybridModeUI();
                }
            }
        }

        /// <summary>
        /// Same layout logic as SetDiscreteModeUI, with UMA marked as chosen and the other two as
        /// normal.
        /// </summary>
        private void SetUMAModeUI()
        {
            if (IsSupportHSR)
            {
                uma_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_uma_mode_choose.png", UriKind.Relative));
                uma_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                hybrid_mode1.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
            else
            {
                uma_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_uma_mode_choose.png", UriKind.Relative));
                uma_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
                discrete_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_discrete_mode_normal.png", UriKind.Relative));
                discrete_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
                hybrid_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_ms_hybrid_mode_normal.png", UriKind.Relative));
                hybrid_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
            }
        }

#region "HSR setting"
        /// <summary>
        /// Reads the HSR state, returns if it already equals the 240 constant, then shows 240 as
        /// chosen and asks for a restart. On accept it writes 2 through SetHSRStatus and reboots;
        /// on cancel it repaints the 120 images. The closing debug line prints on both paths.
        /// </summary>
        private void HSR_ON_240_OnClick(object sender, RoutedEventArgs e)
        {
            MyDebug.show("+++++++++ HSR_ON_240_OnClick +++++++++");
            GetHSRStauts();
            // This compares against the enum constant, while HSR_OFF_120_OnClick compares against
            // a literal 1. If the read fails, GetHSRStauts leaves HSRStatus at its previous value
            // and this test uses that older reading.
            if (HSRStatus == (uint)GM_TABLE.HSR_STATUS.STATUS_240Hz)
            {
                //Already set to 240 mode
                return;
            }
            SetHSROn240UI();

            // The 240 path writes 2 and the 120 path writes 1; these are the only two values this
            // file sends for HSR.
            if (ShowCPUSwtichMessage_Restart() == true)
            {
                MyDebug.show("================ HSR Click restart ================");
                SetHSRStatus(2);
                MyDebug.show("================ HSR Click Force restart ===================");
                ForceSystemReboot();
            }
            else
            {
                //User choose cancel, change back UI to orginal mode.
                SetHSROff120UI();
            }
            MyDebug.show("--------- HSR_ON_240_OnClick ---------");
        }

        /// <summary>
        /// Shows 240 as chosen and 120 as normal. It serves both for a new 240 choice and to
        /// restore the images after a cancelled 120 choice.
        /// </summary>
        private void SetHSROn240UI()
        {
            HSR_240_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_hsr_240_mode_choose.png", UriKind.Relative));
            HSR_240_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
            HSR_120_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_hsr_120_mode_normal.png", UriKind.Relative));
            HSR_120_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
        }

        /// <summary>
        /// Mirror of HSR_ON_240_OnClick: it returns when HSRStatus is 1, shows 120 as chosen,
        /// writes 1 on accept and then reboots. On cancel it repaints the 240 images.
        /// </summary>
        private void HSR_OFF_120_OnClick(object sender, RoutedEventArgs e)
        {
            MyDebug.show("+++++++++ HSR_OFF_120_OnClick +++++++++");
            GetHSRStauts();
            if (HSRStatus == 1)
            {
                //Already set to 120 mode
                return;
            }
            SetHSROff120UI();

            if (ShowCPUSwtichMessage_Restart() == true)
            {
                SetHSRStatus(1);
                ForceSystemReboot();
            }
            else
            {
                //User choose cancel, change back UI to orginal mode.
                SetHSROn240UI();
            }
            MyDebug.show("--------- HSR_OFF_120_OnClick ---------");
        }

        /// <summary>
        /// Shows 120 as chosen and 240 as normal. Its check image comes from its own file,
        /// btn_hsr_120_mode_choose.png, rather than the shared btn_display_choose.png.
        /// </summary>
        private void SetHSROff120UI()
        {
            HSR_120_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_hsr_120_mode_choose.png", UriKind.Relative));
            HSR_120_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_hsr_120_mode_choose.png", UriKind.Relative));
            HSR_240_mode.Content = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/ic_hsr_240_mode_normal.png", UriKind.Relative));
            HSR_240_mode_check.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));
        }
#endregion
        /// <summary>
        /// Returns the init display value from a4, or 0 when the call fails. As a side effect it
        /// sets DisplayStatus and HDMIStatus, which the click handlers read right after calling it.
        /// </summary>
        private UInt32 GetDisplayStatus()
        {
            // Clearing first keeps values from the previous firmware call out of a0–a4 of this
            // request; every helper below starts the same way.
            _WMI.data.clear();

            // a0 selects read (GMWBC_GET) or write (GMWBC_SET), and a1 selects the item: 0x0202
            // adapter, 0x0203 display, 0x0204 HSR, 0x0205 fan.
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;//Read
            _WMI.data.a1 = (uint)MyWmiBase.get_code.CTRL_CURRENT_DISPLAY_STATUS_SC_MODE;//sterategy
            // On failure, DisplayStatus and HDMIStatus keep their earlier values, and the callers
            // go on comparing against them.
            if (_WMI.ACPIPerformSMI() == false)
            {
                //Read  failed
                return 0;
            }

            // The reply comes back in the same buffer: a2 and a3 are stored in fields, while a4 is
            // only logged and returned.
            DisplayStatus = _WMI.data.a2;
            HDMIStatus = _WMI.data.a3;
            MyDebug.show(string.Format("DisplayStatus = {0}", DisplayStatus));
            MyDebug.show(string.Format("HDMIStatus = {0}", HDMIStatus));
            MyDebug.show(string.Format("InitDisplayStatus = {0}", _WMI.data.a4));
            return _WMI.data.a4;
        }

        /// <summary>
        /// The result of ACPIPerformSMI is dropped, so a failed write goes unreported. The callers
        /// go on to update the images or reboot either way.
        /// </summary>
        private void SetDisplayControl(UInt32 DSPMode)
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;//Write
            _WMI.data.a1 = (uint)MyWmiBase.set_code.CTRL_CURRENT_DISPLAY_STATUS_SC_MODE;//sterategy
            _WMI.data.a2 = DSPMode;
            MyDebug.show(string.Format("Set Current display mode to {0}", _WMI.data.a2));
            _WMI.ACPIPerformSMI();
        }

        /// <summary>
        /// Reads the hardware info item and looks only at a3. A value above 1 shows the Adapter
        /// message; 0 or 1 shows nothing, and a failed read is silent.
        /// </summary>
        private void GetAdpaterStatus()
        {
            _WMI.data.clear();

            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;//Read
            _WMI.data.a1 = (uint)MyWmiBase.get_code.GET_HARDWARE_INFO;//sterategy
            if (_WMI.ACPIPerformSMI() == false)
            {
                //Read  failed
                return;
            }
            MyDebug.show(string.Format("AdapterStatus = {0}", _WMI.data.a3));

            //Get adapter status
            if (_WMI.data.a3 > 1)
            {
                ShowCPUSwtichMessage(MessageType.Adapter);
                //Pop out message to resubmit the adapter
            }

        }

        /// <summary>
        /// Stores a2 in HSRStatus and returns it. On failure it returns 0 but does not touch
        /// HSRStatus, so the handlers test whatever was stored before.
        /// </summary>
        private UInt32 GetHSRStauts()
        {
            _WMI.data.clear();

            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;//Read
            _WMI.data.a1 = 0x0204;//sterategy
            if (_WMI.ACPIPerformSMI() == false)
            {
                //Read  failed
                return 0;
            }
            MyDebug.show(string.Format("HSRStatus = {0}", _WMI.data.a2));
            HSRStatus = _WMI.data.a2;
            return _WMI.data.a2;
        }

        /// <summary>
        /// Write-only counterpart of GetHSRStauts on the same item code. As with SetDisplayControl,
        /// the firmware result is ignored.
        /// </summary>
        private void SetHSRStatus(UInt32 Data)
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;//Write
            _WMI.data.a1 = 0x0204;//sterategy
            _WMI.data.a2 = Data;
            MyDebug.show(string.Format("Set HSR mode to {0}", _WMI.data.a2));
            _WMI.ACPIPerformSMI();
        }

#region "Display all message and restart system"

        /// <summary>
        /// Picks the text by UI language and then by message type, and shows it with the Hand icon
        /// through MyMessageBox. It returns nothing, so each caller returns on its own after
        /// showing it.
        /// </summary>
        public void ShowCPUSwtichMessage(MessageType MsgType)
        {
            string _Message = string.Empty;
            // Registry slot SYSTEM_LANGUAGE holds the UI language. Any language not listed falls to English. A
            // message type with no case leaves the text empty, and the box is still shown.
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE))
            {
                case GMCONST.ZH_CN:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            _Message = "外接显示器不支持切换集显模式";
                            break;
                        case MessageType.Adapter:
                            _Message = "电源适配器不符合规格";
                            break;
                        case MessageType.HDMI_Exteral:
                            _Message = "无法HDMI输出";
                            break;
                        case MessageType.Adapter_warning:
                            _Message = "电源适配器无法识别，请重新插入电源适配器";
                            break;
                        case MessageType.DiscreteToUMA:
                            _Message = "请先切换到混合模式";
                            break;
                    }
                    break;
                case GMCONST.ZH_TW:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            _Message = "外接顯示器不支援切換集顯模式";
                            break;
                        case MessageType.Adapter:
                            _Message = "電源供應器不符合規格";
                            break;
                        case MessageType.HDMI_Exteral:
                            _Message = "無法HDMI輸出";
                            break;
                        case MessageType.Adapter_warning:
                            _Message = "電源供應器無法識別，請重新插入電源供應器";
                            break;
                        case MessageType.DiscreteToUMA:
                            _Message = "請先切換到混合模式";
                            break;
                    }
                    break;
                case GMCONST.KO_KR:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            _Message = "외부 모니터는 UMA 모드 전환을 지원하지 않습니다";
                            break;
                        case MessageType.Adapter:
                            _Message = "어댑터가 사양을 충족하지 않음";
                            break;
                        case MessageType.HDMI_Exteral:
                            _Message = "HDMI 출력을 지원하지 않습니다";
                            break;
                        case MessageType.Adapter_warning:
                            _Message = "어댑터를 감지할 수 없습니다. 어댑터를 다시 삽입하십시오.";
                            break;
                        case MessageType.DiscreteToUMA:
                            _Message = "먼저 하이브리드 모드로 전환하십시오.";
                            break;
                    }
                    break;
                case GMCONST.RU_RU:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            _Message = "Внешний монитор не поддерживает переключение режима UMA";
                            break;
                        case MessageType.Adapter:
                            _Message = "Адаптер не соответствует спецификациям";
                            break;
                        case MessageType.HDMI_Exteral:
                            _Message = "Не поддерживает выход HDMI";
                            break;
                        case MessageType.Adapter_warning:
                            _Message = "Не удается обнаружить адаптер, вставьте адаптер снова";
                            break;
                        case MessageType.DiscreteToUMA:
                            _Message = "Сначала переключитесь в гибридный режим";
                            break;
                    }
                    break;
                case GMCONST.TR_TU:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            _Message = "Harici monitör, dahili ekran kartına geçişi desteklemiyor";
                            break;
                        case MessageType.Adapter:
                            _Message = "Adaptörünüz standart değerleri karşılamamaktadır";
                            break;
                        case MessageType.HDMI_Exteral:
                            _Message = "HDMI çıkışını desteklemiyor";
                            break;
                        case MessageType.Adapter_warning:
                            _Message = "Adaptör algılanamıyor, lütfen adaptörü tekrar yerleştirin";
                            break;
                        case MessageType.DiscreteToUMA:
                            _Message = "Lütfen önce Hibrit moda geçin";
                            break;
                    }
                    break;
                default:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            _Message = "External monitor does not support switching UMA mode";
                            break;
                        case MessageType.Adapter:
                            _Message = "Adapter does not meet specifications";
                            break;
                        case MessageType.HDMI_Exteral:
                            _Message = "Does not support HDMI output";
                            break;
                        case MessageType.Adapter_warning:
                            _Message = "Can't detect the adapter, please inset the adapter again";
                            break;
                        case MessageType.DiscreteToUMA:
                            _Message = "Please switch to Hybrid mode first";
                            break;
                    }
                    break;
            }
            MyMessageBox(_Message, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Returns the user's answer from MyMessageBoxReboot. Every mode-changing handler treats
        /// true as the go-ahead to write and call ForceSystemReboot, and false as cancel. The
        /// Korean and Turkish texts are each built from two joined literals.
        /// </summary>
        public bool ShowCPUSwtichMessage_Restart()
        {
            string _Message = string.Empty;
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE))
            {
                case GMCONST.ZH_CN:
                    _Message = "您必须要重新启动系统才能使配置更改生效，请确认是否重启？";
                    break;
                case GMCONST.ZH_TW:
                    _Message = "您必須要重新啟動系統才能使配置更改生效，請確認是否重啟？";
                    break;
                case GMCONST.KO_KR:
                    _Message = "변경 사항을 적용하려면 시스템을 다시 시작해야 합니다." + "지금 다시 시작하시겠습니까 ? ";
                    break;
                case GMCONST.RU_RU:
                    _Message = "Вам необходимо перезагрузить систему, чтобы изменения вступили в силу. Перезагрузить сейчас?";
                    break;
                case GMCONST.TR_TU:
                    _Message = "Değişikliklerin etkili olması için sistemi yeniden başlatmanız gerekir. " + "Şimdi yeniden başlat ? ";
                    break;
                default:
                    _Message = "You need to restart the system for the changes to take effect. Restart now?";
                    break;
            }
            return MyMessageBoxReboot(_Message, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Uses the same language switch and the same MyMessageBoxReboot dialog as the restart
        /// prompt, so true means the user accepted the warning. No method in this file calls it.
        /// </summary>
        public bool ShowEnabledUserFan_Warning()
        {
            string _Message = string.Empty;
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE))
            {
                case GMCONST.ZH_CN:
                    _Message = "开启自定义风扇可能会引起其他问题。是否确定开启?";
                    break;
                case GMCONST.ZH_TW:
                    _Message = "開啟自定義風扇可能會引起其他問題。是否確定開啟 ?";
                    break;
                case GMCONST.KO_KR:
                    _Message = "활성화됨 사용자 정의 팬이 일부 문제를 일으킬 수 있습니다. " + "활성화하시겠습니까 ?";
                    break;
                case GMCONST.RU_RU:
                    _Message = "Включенный Пользовательский вентилятор может вызвать некоторые проблемы. Вы хотите включить?";
                    break;
                case GMCONST.TR_TU:
                    _Message = "Etkin Kullanıcı tanımlı fan bazı sorunlara neden olabilir. " + "Etkinleştirmek istiyor musunuz? ";
                    break;
                default:
                    _Message = "Enabled User defined fan may cause some issue. Do you want to enable?";
                    break;
            }
            return MyMessageBoxReboot(_Message, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Blocks the calling thread for three seconds; when called from a click handler this is
        /// the UI thread, so the window stops responding meanwhile. Then it starts shutdown.exe
        /// with -r -t 0, which restarts with no delay. It returns false in every case, and the
        /// callers here ignore the result.
        /// </summary>
        public bool ForceSystemReboot()
        {
            MyDebug.show("====== ForceSystemReboot =======");
            System.Threading.Thread.Sleep(3000);   //To make sure that the registry are already set to correct status.
            MyDebug.show("====== After delay 3 second =======");
            System.Diagnostics.Process.Start("shutdown.exe", "-r -t 0");
            MyDebug.show("====== Finish ForceSystemReboot =======");
            return false;
        }

#endregion

        /// <summary>
        /// Does nothing unless the stored flag is on. When it is on, it loads the selected curve
        /// slot into the CPU/GPU curves, loads the SYS curve from the slot three higher on
        /// three-fan machines, and resets the applied state.
        /// </summary>
        public void SetInitialFanControl()
        {
            Int32 _Fan_Select = 0;
            // Registry slot FANCONTROL_STATUS holds the user-fan on/off flag and slot
            // FANCONTROL_SELECT holds the selected curve slot.
            IsUserFanEnabled = Convert.ToBoolean(GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FANCONTROL_STATUS));

            //Auto control fan at startup
            if (IsUserFanEnabled == true)
            {
                // Example: a FANCONTROL_SELECT of 1 loads the CPU/GPU curve from slot 1 and, with
                // IsSupport3Fan, the SYS curve from slot 4. ShowUserDefineFan uses the same +3
                // offset.
                _Fan_Select = (Int32)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FANCONTROL_SELECT);

                string myFanData = GMRegisty.GetUserFanFromRegistry((byte)_Fan_Select);
                MyDebug.show(string.Format("SetInitialFanControl myFanData = {0}", myFanData));

                ParsingUserFanData(myFanData);

                if (IsSupport3Fan)
                {
                    myFanData = GMRegisty.GetUserFanFromRegistry((byte)(_Fan_Select + 3));
                    MyDebug.show(string.Format("SetInitialFanControl myFanData = {0}", myFanData));
                    ParsingUserFanData_SYS(myFanData);
                }

                // Zeroing the last-applied temperatures makes the next MonitorAndControlFan call
                // treat every fan as never set and send speeds. The canvas stays disabled while a
                // user curve drives the fans, until DisableUserDefineFan enables it again.
                InitFanValue();
                chartCanvas_CPU.IsEnabled = false;
            }
        }

        /// <summary>
        /// A zero in NewCPUSettingTemp, NewGPUSettingTemp or NewSYSSettingTemp is the "nothing
        /// applied yet" marker tested in MonitorAndControlFan. The indexes go back to 0, so a fan
        /// that finds no matching point sends entry 0 of its curve whenever another fan triggers a
        /// write.
        /// </summary>
        public void InitFanValue()
        {
            NewCPUSettingTemp = 0;
            NewGPUSettingTemp = 0;
            NewSYSSettingTemp = 0;
            Array_CPU_Num = 0;
            Array_GPU_Num = 0;
            Array_SYS_Num = 0;
        }

        /// <summary>
        /// For each sensor it clamps the reading and looks for the first curve point whose
        /// temperature is at or below the reading and less than ScaleToMargin away from it. It
        /// records that index only when the reading differs from the last applied one. If any fan
        /// recorded a change, all speeds are sent in one firmware write.
        /// </summary>
        public void MonitorAndControlFan()
        {
            // The flags are cleared on every call so that a change found in one call does not
            // cause another write on the next.
            IsResetCPU = false;
            IsResetGPU = false;
            IsResetSYS = false;
            MyDebug.show(string.Format("CPUTemperature = {0}", (Int32)CPUTemperature));
            MyDebug.show(string.Format("GPUTemperature = {0}", (Int32)GPUTemperature));

            // Only the CPU and GPU percent arrays are logged; SYSFanPercent is not.
            for (int i = 0; i < CPUFanPercent.Length; i++)
                MyDebug.show(string.Format("CPUFanPercent[{0}] = {1}", i, CPUFanPercent[i]));

            for (int i = 0; i < GPUFanPercent.Length; i++)
                MyDebug.show(string.Format("GPUFanPercent[{0}] = {1}", i, GPUFanPercent[i]));

            //Set same Temp that Y <0 at canvas to same.
            if (CPUTemperature < Coordinate_LeftButtom_X)
                CPUTemperature = Coordinate_LeftButtom_X;

            // Before this loop, a reading below Coordinate_LeftButtom_X has been clamped, and that
            // change is written back into CPUTemperature itself. Example: if
            // Default_Temperature[i] is 55 and ScaleToMargin is 5, a reading of 57 matches i
            // because 57 >= 55 and 57 - 55 = 2 < 5. If NewCPUSettingTemp is already 57, no reset
            // happens, the loop runs to its end without a break, and Array_CPU_Num keeps its old
            // index.
            for (int i = 0; i < Default_Temperature.Length; i++)
            {
                if (CPUTemperature >= Default_Temperature[i])
                {
                    if ((CPUTemperature - Default_Temperature[i]) < ScaleToMargin)
                    {
                        if (NewCPUSettingTemp == 0)
                        {
                            IsResetCPU = true;
                        }
                        else
                        {
                            // Any difference counts, so a move from 57 to 58 inside the same
                            // window sets the flag and sends the speed for the same index again.
                            if (NewCPUSettingTemp != CPUTemperature)
                            {
                                IsResetCPU = true;
                            }
                        }
                    }
                }
                if (IsResetCPU == true)
                {
                    NewCPUSettingTemp = CPUTemperature;
                    Array_CPU_Num = i;
                    break;
                }
            }

            //Set same Temp that Y <0 at canvas to same.
            if (GPUTemperature < Coordinate_LeftButtom_X)
                GPUTemperature = Coordinate_LeftButtom_X;

            // Same search as the CPU loop, using the GPU reading and the GPU fields; the shared
            // Default_Temperature points apply to both.
            for (int i = 0; i < Default_Temperature.Length; i++)
            {
                if (GPUTemperature >= Default_Temperature[i])
                {
                    if ((GPUTemperature - Default_Temperature[i]) < ScaleToMargin)
                    {
                        if (NewGPUSettingTemp == 0)
                        {
                            IsResetGPU = true;
                        }
                        else
                        {
                            if (NewGPUSettingTemp != GPUTemperature)
                            {
                                IsResetGPU = true;
                            }
                        }
                    }
                }
                if (IsResetGPU == true)
                {
                    NewGPUSettingTemp = GPUTemperature;
                    Array_GPU_Num = i;
                    break;
                }
            }

            // The SYS reading is searched only on three-fan machines. On other machines IsResetSYS
            // stays false and Array_SYS_Num is never used.
            if (IsSupport3Fan)
            {
                //Set same Temp that Y <0 at canvas to same.
                if (SysTemperature < Coordinate_LeftButtom_X)
                    SysTemperature = Coordinate_LeftButtom_X;

                for (int i = 0; i < Default_Temperature.Length; i++)
                {
                    if (SysTemperature >= Default_Temperature[i])
                    {
                        if ((SysTemperature - Default_Temperature[i]) < ScaleToMargin)
                        {
                            if (NewSYSSettingTemp == 0)
                            {
                                IsResetSYS = true;
                            }
                            else
                            {
                                if (NewSYSSettingTemp != SysTemperature)
                                {
                                    IsResetSYS = true;
                                }
                            }
                        }
                    }
                    if (IsResetSYS == true)
                    {
                        NewSYSSettingTemp = SysTemperature;
                        Array_SYS_Num = i;
                        break;
                    }
                }
            }

            // A change in any one fan sends all three speeds, and the unchanged fans reuse their
            // stored index. Percent values are cast to byte. On two-fan machines SYS gets 0xff,
            // the same value DisableUserDefineFan sends for every fan.
            if ((IsResetCPU == true) || (IsResetGPU == true) || (IsResetSYS == true))
            {
                MyDebug.show(string.Format("New CPU setting temp = {0}", NewCPUSettingTemp));
                MyDebug.show(string.Format("New GPU setting temp = {0}", NewGPUSettingTemp));
                if (IsSupport3Fan)
                {
                    MyDebug.show(string.Format("New SYS setting temp = {0}", NewSYSSettingTemp));
                    SetFanSpeedWMI((byte)CPUFanPercent[Array_CPU_Num], (byte)GPUFanPercent[Array_GPU_Num], (byte)SYSFanPercent[Array_SYS_Num]);
                }
                else
                    SetFanSpeedWMI((byte)CPUFanPercent[Array_CPU_Num], (byte)GPUFanPercent[Array_GPU_Num], 0xff);
            }
        }

        /// <summary>
        /// Packs the three speeds into a2, a3 and a4 under the fan-speed set code. A failed call
        /// only skips the closing debug line, and no caller learns of it.
        /// </summary>
        public void SetFanSpeedWMI(byte CPU_Temp_speed, byte GPU_Temp_speed, byte SYS_Temp_speed)
        {
            MyDebug.show("+++++ SetFanSpeedWMI +++++");
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;//Write
            _WMI.data.a1 = (uint)MyWmiBase.set_code.SET_GPIO_SET_FAN_SPEED;//sterategy

            _WMI.data.a2 = CPU_Temp_speed; //Temp CPU Speed
            _WMI.data.a3 = GPU_Temp_speed; //TempGPU speed
            _WMI.data.a4 = SYS_Temp_speed;  //System speed
            MyDebug.show(string.Format("New CPU speed = {0}", (int)CPU_Temp_speed));
            MyDebug.show(string.Format("New GPU speed = {0}", (int)GPU_Temp_speed));
            MyDebug.show(string.Format("New SYS speed = {0}", (int)SYS_Temp_speed));
            if (_WMI.ACPIPerformSMI() == false)
            {
                //Set  failed
                return;
            }
            MyDebug.show("----- SetFanSpeedWMI -----");
        }

        /// <summary>
        /// Shows the chosen slot with fan type 0. If that slot is not the saved active slot,
        /// DisableUserDefineFan turns the user fan off, which also writes 0 to FANCONTROL_SELECT.
        /// Example: with slot 2 active, picking 1 disables; picking 0 afterwards then matches the
        /// stored 0 and disables nothing. Note that ShowUserDefineFan sets the type combo to 0,
        /// which raises Combo_UserFanType_SelectionChanged when the type was not already 0, and
        /// that handler loads the same slot again.
        /// </summary>
        private void Combo_UserFanMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowUserDefineFan((byte)combo_UserFanMode.SelectedIndex, 0);
            if (combo_UserFanMode.SelectedIndex != GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FANCONTROL_SELECT))
            {
                DisableUserDefineFan();
            }
        }

        /// <summary>
        /// Reloads the current mode slot with the new type and sets the label for indexes 0, 1 and
        /// 2; any other index leaves the label as it was. ShowUserDefineFan writes the same type
        /// index back, so no second event follows.
        /// </summary>
        private void Combo_UserFanType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyDebug.show(string.Format("combo_UserFanType.SelectedIndex = {0}", combo_UserFanType.SelectedIndex));
            ShowUserDefineFan((byte)combo_UserFanMode.SelectedIndex, (byte)combo_UserFanType.SelectedIndex);

            if (combo_UserFanType.SelectedIndex == 0)
            {
                Lable_Fan_Name.Text = "CPU";
            }
            else if (combo_UserFanType.SelectedIndex == 1)
            {
                Lable_Fan_Name.Text = "GPU";
            }
            else if (combo_UserFanType.SelectedIndex == 2)
            {
                Lable_Fan_Name.Text = "SYS";
            }

        }

        /// <summary>
        /// Clears the in-memory flag, the status control and the check image, then writes 0 to both
        /// registry slots so that SetInitialFanControl finds the feature off at the next start.
        /// Finally it sends 0xff for every fan and re-enables the curve canvas.
        /// </summary>
        private void DisableUserDefineFan()
        {
            IsUserFanEnabled = false;
            SetFanControlStatus(0);
            SetFanContorlCheckImage(0);

            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.FANCONTROL_STATUS, 0);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.FANCONTROL_SELECT, 0);
            SetFanSpeedWMI(0xff, 0xff, 0xff);
            chartCanvas_CPU.IsEnabled = true;
        }

        /// <summary>
        /// Saves the edited curves under the slot chosen in the mode combo. Nothing in this handler
        /// changes FANCONTROL_STATUS or FANCONTROL_SELECT.
        /// </summary>
        private void Fan_control_save_Click(object sender, RoutedEventArgs e)
        {
            MyDebug.show("Fan_control_save_Click");
            SaveCombineFanDataToStr((byte)combo_UserFanMode.SelectedIndex);
        }

        private void Fan_control_back_Click(object sender, RoutedEventArgs e)
        {
            TabFive.SelectedItem = TabFive1;
        }

        /// <summary>
        /// Restarts timer2 if temperature monitoring was stopped, then loads the model's default
        /// curve, parses it and redraws it. DisableUserDefineFan runs last, so the registry and fan
        /// speeds are reset after the chart already shows the defaults.
        /// </summary>
        private void Fan_control_default_Click(object sender, RoutedEventArgs e)
        {
            if (IsStopMonitorTemperature == true)
            {
                IsStopMonitorTemperature = false;
                timer2.Start();
            }

            GetDefaultFanData();
            ParsingUserFanData(Default_Fan);
            // GetDefaultFanData assigns Default_Fan_SYS only for NLY; on other models this parses
            // whatever the field held before.
            if (IsSupport3Fan) ParsingDefaultSYSFanData(Default_Fan_SYS);
            DrawFanData();
            DisableUserDefineFan();
        }

        /// <summary>
        /// The a2 value of the fan-item read picks a built-in default table, and any code not
        /// listed falls back to the NLXB table. If the read fails, Default_Fan keeps its previous
        /// value and the caller still parses it.
        /// </summary>
        public void GetDefaultFanData()
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;   //Read
            _WMI.data.a1 = 0x0205;   //sterategy

            if (_WMI.ACPIPerformSMI() == false)
            {
                //get  failed
                return;
            }

            switch (_WMI.data.a2)
            {
                case (uint)UserFanList.NLXB:
                    Default_Fan = NLXB_default_Fan;
                    break;
                case (uint)UserFanList.NLZD:
                    Default_Fan = NLZD_default_Fan;
                    break;
                case (uint)UserFanList.NLZE:
                    Default_Fan = NLZE_default_Fan;
                    break;
                case (uint)UserFanList.NLY:
                    Default_Fan = NLY_default_Fan;
                    Default_Fan_SYS = NLY_default_Fan_sys;
                    break;
                default:
                    Default_Fan = NLXB_default_Fan;
                    break;
            }
        }

        /// <summary>
        /// Switches to the fan-control tab and the system page. It selects the two-fan status tab
        /// and then overrides it with the three-fan tab when supported. It then loads slot FanMode,
        /// and slot FanMode + 3 for SYS, and draws the chart. FanType only sets the type combo; the
        /// data loaded is the same for every type.
        /// </summary>
        public void ShowUserDefineFan(byte FanMode, byte FanType)
        {
            TabFive.SelectedItem = TabFanControl;     // After both all item were enable.
            tabControl.SelectedItem = page1_system;
            TabFanStatus.SelectedItem = TabFanStatus_2Fan;
            if (IsSupport3Fan) TabFanStatus.SelectedItem = TabFanStatus_3Fan;

            string myFanData = GMRegisty.GetUserFanFromRegistry(FanMode);

            MyDebug.show(string.Format("myFanData = {0}", myFanData));

            ParsingUserFanData(myFanData);

            if (IsSupport3Fan)
            {
                myFanData = GMRegisty.GetUserFanFromRegistry((byte)(FanMode + 3));
                MyDebug.show(string.Format("myFanData_SYS = {0}", myFanData));
                ParsingUserFanData_SYS(myFanData);
            }

            // Setting these indexes raises the combos' SelectionChanged handlers when the value
            // actually changes, and those handlers call back into this method; an unchanged index
            // raises nothing.
            combo_UserFanMode.SelectedIndex = FanMode;
            combo_UserFanType.SelectedIndex = FanType;

            DrawFanData();
        }
    }
}
