/*
 * Runs the firmware calls for display mode, adapter status and HSR mode, and shows the localized
 * warning, restart and custom-fan prompts used elsewhere in MainWindow. Every firmware call
 * follows one sequence on the shared _WMI.data buffer: call clear(), put a command word in a0
 * (0xFA00 in the reads, 0xFB00 in the writes) and a selector in a1, add arguments from a2 on, then
 * call ACPIPerformSMI. Reads take their results back out of that same buffer after the call, so no
 * other call may use _WMI.data between the request and the read. The prompts choose their text
 * from the SETTING_LANGUAGE registry value and use English for any code not listed.
 */
using System.Management;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

namespace ControlCenterSpace
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sends selector 0x0203 with the requested mode in a2. The ACPIPerformSMI result is not
        /// checked, so the method returns the same way whether or not the firmware accepted the
        /// mode.
        /// </summary>
        private void SetDisplayControl(uint DSPMode)
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0xFB00;
            _WMI.data.a1 = 0x0203;
            _WMI.data.a2 = DSPMode;
            // Logged before the call, so the log shows the requested mode even when the call then
            // fails.
            MyDebug.show(string.Format("Set Current display mode to {0}", _WMI.data.a2));
            _WMI.ACPIPerformSMI();
        }

        /// <summary>
        /// Sends selector 0x0202 and reads the status back from a3. A value above 1 raises the
        /// Adapter warning, while 0 and 1 pass silently. A failed call returns without any warning.
        /// </summary>
        private void GetAdpaterStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0xFA00;
            _WMI.data.a1 = 0x0202;
            if (_WMI.ACPIPerformSMI() == false)
                return;

            // a3 is read only after a successful call, so the value belongs to this request.
            MyDebug.show(string.Format("AdapterStatus = {0}", _WMI.data.a3));
            if (_WMI.data.a3 > 1)
                ShowWarningMessage(MessageType.Adapter);
        }

        /// <summary>
        /// Sends selector 0x0204, returns the status from a2, and also caches it in HSRStatus. On
        /// failure it returns 0 and leaves HSRStatus as it was, so a caller cannot tell a failed
        /// read from a real status of 0.
        /// </summary>
        private uint GetHSRStauts()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0xFA00;
            _WMI.data.a1 = 0x0204;
            if (_WMI.ACPIPerformSMI() == false)
                return 0;

            MyDebug.show(string.Format("HSRStatus = {0}", _WMI.data.a2));
            HSRStatus = _WMI.data.a2;
            return _WMI.data.a2;
        }

        /// <summary>
        /// Write counterpart of GetHSRStauts, using the same selector 0x0204 with the value in a2.
        /// The result is not checked and HSRStatus is not updated here, so the cached field changes
        /// only when GetHSRStauts is called again.
        /// </summary>
        private void SetHSRStatus(uint Data)
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0xFB00;
            _WMI.data.a1 = 0x0204;
            _WMI.data.a2 = Data;
            MyDebug.show(string.Format("Set HSR mode to {0}", _WMI.data.a2));
            _WMI.ACPIPerformSMI();
        }

        /// <summary>
        /// Chooses the text first by registry language code, then by MsgType. A language outside
        /// the five listed codes uses the English branch. A MessageType with no case in the chosen
        /// branch leaves message as an empty string, and the box is still shown with it.
        /// </summary>
        public void ShowWarningMessage(MessageType MsgType)
        {
            string message = string.Empty;
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SETTING_LANGUAGE))
            {
                case 0x804:  /* China */
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            message = "外接显示器不支持切换集显模式";
                            break;
                        case MessageType.Adapter:
                            message = "电源适配器不符合规格";
                            break;
                        case MessageType.HDMI_Exteral:
                            message = "无法HDMI输出";
                            break;
                        case MessageType.Adapter_warning:
                            message = "电源适配器无法识别，请重新插入电源适配器";
                            break;
                        case MessageType.DiscreteToUMA:
                            message = "请先切换到混合模式";
                            break;
                        case MessageType.BitLocker_warning:
                            message = "如果需要切换显示模式，请先关闭BitLocker功能";
                            break;
                    }
                    break;
                case 0x404:  /* Taiwan */
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            message = "外接顯示器不支援切換集顯模式";
                            break;
                        case MessageType.Adapter:
                            message = "電源供應器不符合規格";
                            break;
                        case MessageType.HDMI_Exteral:
                            message = "無法HDMI輸出";
                            break;
                        case MessageType.Adapter_warning:
                            message = "電源供應器無法識別，請重新插入電源供應器";
                            break;
                        case MessageType.DiscreteToUMA:
                            message = "請先切換到混合模式";
                            break;
                        case MessageType.BitLocker_warning:
                            message = "如果需要切換顯示模式，請先關閉BitLocker功能";
                            break;
                    }
                    break;
                case 0x412:  /* Korea */
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            message = "외부 모니터는 UMA 모드 전환을 지원하지 않습니다";
                            break;
                        case MessageType.Adapter:
                            message = "어댑터가 사양을 충족하지 않음";
                            break;
                        case MessageType.HDMI_Exteral:
                            message = "HDMI 출력을 지원하지 않습니다";
                            break;
                        case MessageType.Adapter_warning:
                            message = "어댑터를 감지할 수 없습니다. 어댑터를 다시 삽입하십시오.";
                            break;
                        case MessageType.DiscreteToUMA:
                            message = "먼저 하이브리드 모드로 전환하십시오.";
                            break;
                        case MessageType.BitLocker_warning:
                            message = "디스플레이 모드를 전환해야 하는 경우 먼저 BitLocker 기능을 꺼주세요.";
                            break;
                    }
                    break;
                case 0x419: /* Russia */
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            message = "Внешний монитор не поддерживает переключение режима UMA";
                            break;
                        case MessageType.Adapter:
                            message = "Адаптер не соответствует спецификациям";
                            break;
                        case MessageType.HDMI_Exteral:
                            message = "Не поддерживает выход HDMI";
                            break;
                        case MessageType.Adapter_warning:
                            message = "Не удается обнаружить адаптер, вставьте адаптер снова";
                            break;
                        case MessageType.DiscreteToUMA:
                            message = "Сначала переключитесь в гибридный режим";
                            break;
                        case MessageType.BitLocker_warning:
                            message = "Если вам нужно переключить режим отображения, сначала отключите функцию BitLocker";
                            break;
                    }
                    break;
                case 0x41F: /* Turkey */
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            message = "Harici monitör, dahili ekran kartına geçişi desteklemiyor";
                            break;
                        case MessageType.Adapter:
                            message = "Adaptörünüz standart değerleri karşılamamaktadır";
                            break;
                        case MessageType.HDMI_Exteral:
                            message = "HDMI çıkışını desteklemiyor";
                            break;
                        case MessageType.Adapter_warning:
                            message = "Adaptör algılanamıyor, lütfen adaptörü tekrar yerleştirin";
                            break;
                        case MessageType.DiscreteToUMA:
                            message = "Lütfen önce Hibrit moda geçin";
                            break;
                        case MessageType.BitLocker_warning:
                            message = "Grafik kartı modunu değiştirmek için önce Bitlocker özelliğini devre dışı bırakmalısınız.";
                            break;
                    }
                    break;
                default:
                    switch (MsgType)
                    {
                        case MessageType.HDMI:
                            message = "External monitor does not support switching UMA mode";
                            break;
                        case MessageType.Adapter:
                            message = "Adapter does not meet specifications";
                            break;
                        case MessageType.HDMI_Exteral:
                            message = "Does not support HDMI output";
                            break;
                        case MessageType.Adapter_warning:
                            message = "Can't detect the adapter, please inset the adapter again";
                            break;
                        case MessageType.DiscreteToUMA:
                            message = "Please switch to Hybrid mode first";
                            break;
                        case MessageType.BitLocker_warning:
                            message = "If you need to switch the display mode, please turn off the BitLocker function first";
                            break;
                    }
                    break;
            }

            // Every message type is shown with the same MessageBoxImage.Hand icon.
            MyMessageBox(message, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Returns whatever MyMessageBoxReboot returns for the user's answer. It restarts nothing
        /// itself; acting on the answer, for example through ForceSystemReboot, is left to the
        /// caller.
        /// </summary>
        public bool ShowWarningMessage_Restart()
        {
            string message = string.Empty;
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SETTING_LANGUAGE))
            {
                case 0x804:  /* China */
                    message = "您必须要重新启动系统才能使配置更改生效，请确认是否重启？";
                    break;
                case 0x404:  /* Taiwan */
                    message = "您必須要重新啟動系統才能使配置更改生效，請確認是否重啟？";
                    break;
                case 0x412:  /* Korea */
                    message = "변경 사항을 적용하려면 시스템을 다시 시작해야 합니다.지금 다시 시작하시겠습니까 ? ";
                    break;
                case 0x419: /* Russia */
                    message = "Вам необходимо перезагрузить систему, чтобы изменения вступили в силу. Перезагрузить сейчас?";
                    break;
                case 0x41F: /* Turkey */
                    message = "Değişikliklerin etkili olması için sistemi yeniden başlatmanız gerekir. Şimdi yeniden başlat ? ";
                    break;
                default:
                    message = "You need to restart the system for the changes to take effect. Restart now?";
                    break;
            }

            // The same MyMessageBoxReboot dialog also carries the custom-fan question below, so
            // both prompts return their answer the same way.
            return MyMessageBoxReboot(message, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Uses the same language switch and MyMessageBoxReboot dialog as the restart prompt, so
        /// the caller gets back the same kind of bool.
        /// </summary>
        public bool ShowEnabledUserFan_Warning()
        {
            string message = string.Empty;
            switch (GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SETTING_LANGUAGE))
            {
                case 0x804:  /* China */
                    message = "开启自定义风扇可能会引起其他问题。是否确定开启?";
                    break;
                case 0x404:  /* Taiwan */
                    message = "開啟自定義風扇可能會引起其他問題。是否確定開啟 ?";
                    break;
                case 0x412:  /* Korea */
                    message = "활성화됨 사용자 정의 팬이 일부 문제를 일으킬 수 있습니다. 활성화하시겠습니까 ?";
                    break;
                case 0x419: /* Russia */
                    message = "Включенный Пользовательский вентилятор может вызвать некоторые проблемы. Вы хотите включить?";
                    break;
                case 0x41F: /* Turkey */
                    message = "Etkin Kullanıcı tanımlı fan bazı sorunlara neden olabilir. Etkinleştirmek istiyor musunuz? ";
                    break;
                default:
                    message = "Enabled User defined fan may cause some issue. Do you want to enable?";
                    break;
            }

            return MyMessageBoxReboot(message, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Blocks the calling thread for three seconds, then starts shutdown.exe with "-r -t 0" for
        /// an immediate restart. Process.Start does not wait for shutdown.exe to finish, and the
        /// method always returns false. If it is called on the UI thread, the window stops
        /// responding during the delay.
        /// </summary>
        public bool ForceSystemReboot()
        {
            MyDebug.show("====== ForceSystemReboot =======");
            System.Threading.Thread.Sleep(3000);
            MyDebug.show("====== After delay 3 second =======");
            System.Diagnostics.Process.Start("shutdown.exe", "-r -t 0");
            MyDebug.show("====== Finish ForceSystemReboot =======");
            return false;
        }
    }
}
