/*
 * The window's brush of a zone's colour. WPF: only the window compiles this part of MY_DATA_LED_GROUP.
 */
using System.Windows.Media;

namespace ControlCenterSpace
{
    public partial class MY_DATA_LED_GROUP
    {
        public partial class LED_DATA
        {
            public Brush brush
            {
                get { return new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb)); }
            }
        }
    }
}
