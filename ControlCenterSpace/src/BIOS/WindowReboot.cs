/*
 * The window's reboot prompt: WindowErr's box with a reboot and a cancel button instead of OK. m_result is
 * true once the user has chosen to reboot; closing the box any other way leaves it false.
 */
using System.Windows.Controls;

namespace ControlCenterSpace
{
    public class WindowReboot : WindowErr
    {
        public string m_YES_Reboot_str;
        public string m_Cancel_str;
        public bool m_result;

        protected override void AddButtons(Panel buttons)
        {
            Button yes = NewButton(m_YES_Reboot_str);
            yes.IsDefault = true;
            yes.Click += (sender, e) =>
            {
                m_result = true;
                DialogResult = true;
            };
            Button cancel = NewButton(m_Cancel_str);
            cancel.IsCancel = true;
            buttons.Children.Add(yes);
            buttons.Children.Add(cancel);
        }
    }
}
