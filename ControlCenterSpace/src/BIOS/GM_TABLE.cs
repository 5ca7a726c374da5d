/*
 * Values the firmware reports and takes for the display, HDMI, camera key and refresh rate.
 */
namespace ControlCenterSpace.LEDInterface
{
    public class GM_TABLE
    {
        /// <summary>Display modes written (SetDisplayControl).</summary>
        public enum DISPLAY_CONTROL : uint
        {
            DISCRETE = 2,
        }

        /// <summary>Display modes read (GetDisplayStatus).</summary>
        public enum DISPLAY_STATE_V2 : uint
        {
            HYBRID = 1,
            DISCRETE = 2,
            UMA = 3,
        }

        public enum HDMI_STATE : uint
        {
            CONNECT = 1,
        }

        /// <summary>Byte 6 of a firmware event: the camera key.</summary>
        public enum HID_DATA : byte
        {
            CAMERA_ON = 1,
            CAMERA_OFF = 2,
        }

        public enum HSR_STATUS : uint
        {
            STATUS_240Hz = 2,
        }
    }
}
