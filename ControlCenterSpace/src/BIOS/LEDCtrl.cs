/*
 * Lighting zones of the keyboard, logo and trunk, and the firmware write that sets one zone: a SET (0xFB00)
 * of code SET_LED_ZONE with a2 the zone and a3 its value MMRRGGBB (mode nibble, brightness nibble, colour).
 */
using System;
using ControlCenterSpace.BIOS;

namespace ControlCenterSpace
{
    public static class LEDCtrl
    {
        /// <summary>Firmware SET code (a1) of one zone's lighting.</summary>
        public const UInt32 SET_LED_ZONE = 0x0300;

        /// <summary>Zone numbers of the firmware.</summary>
        public enum REG_LED : uint
        {
            LED1 = 3,
            LED2 = 4,
            LED3 = 5,
            TRUNK = 7,
            LOGO = 8,
        }

        private static MyWmiBase _WMI = new MyWmiBase();

        public static void SetSingleDevice(uint zone, uint data)
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;
            _WMI.data.a1 = SET_LED_ZONE;
            _WMI.data.a2 = zone;
            _WMI.data.a3 = data;
            MyDebug.show(String.Format("LEDCtrl zone {0} = {1:X8}", zone, data));
            _WMI.ACPIPerformSMI();
        }

        /// <summary>Gives every zone the same value.</summary>
        public static void SetAllLEDDevice(uint data)
        {
            foreach (REG_LED zone in Enum.GetValues(typeof(REG_LED)))
            {
                SetSingleDevice((uint)zone, data);
            }
        }
    }
}
