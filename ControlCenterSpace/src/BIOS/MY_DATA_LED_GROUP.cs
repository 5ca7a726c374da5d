/*
 * The lighting of one LED module: five fields MMRRGGBB separated by ';', in the order LOGO;TRUNK;LED1;LED2;LED3
 * (GMRegisty's string slot of the module). The top byte of a field holds the mode (GMRegisty.REG_LEDMODE) in its
 * high nibble and the brightness in its low nibble. The zone records hold the fields; str_format reads and
 * writes them. The window's brush of a zone is in MY_DATA_LED_GROUP.Brush.cs.
 */
using System;
using System.Globalization;

namespace ControlCenterSpace
{
    public partial class MY_DATA_LED_GROUP
    {
        /// <summary>Position of a zone's field in the string.</summary>
        public enum REG_LED_NO
        {
            LOGO = 0,
            TRUNK = 1,
            LED1 = 2,
            LED2 = 3,
            LED3 = 4,
        }

        /// <summary>One zone's field.</summary>
        public partial class LED_DATA
        {
            public byte led_mode;
            public int brightness;
            public uint rgb;

            /// <summary>The field as the firmware takes it: MMRRGGBB.</summary>
            public uint input
            {
                get { return ((uint)(led_mode & 0x0F) << 28) | ((uint)(brightness & 0x0F) << 24) | (rgb & 0xFFFFFF); }
            }

            public System.Drawing.Color color
            {
                get { return System.Drawing.Color.FromArgb((int)(rgb | 0xFF000000)); }
                set { rgb = (uint)value.ToArgb() & 0xFFFFFF; }
            }

            internal void load(uint value)
            {
                led_mode = (byte)(value >> 28);
                brightness = (int)((value >> 24) & 0x0F);
                rgb = value & 0xFFFFFF;
            }
        }

        private readonly LED_DATA[] m_led = { new LED_DATA(), new LED_DATA(), new LED_DATA(), new LED_DATA(), new LED_DATA() };

        public LED_DATA LED_LOGO { get { return m_led[(int)REG_LED_NO.LOGO]; } }
        public LED_DATA LED_TRUNK { get { return m_led[(int)REG_LED_NO.TRUNK]; } }
        public LED_DATA LED1 { get { return m_led[(int)REG_LED_NO.LED1]; } }
        public LED_DATA LED2 { get { return m_led[(int)REG_LED_NO.LED2]; } }
        public LED_DATA LED3 { get { return m_led[(int)REG_LED_NO.LED3]; } }

        /// <summary>The zone LED_cur stands for.</summary>
        public REG_LED_NO LED_cur_index;
        public LED_DATA LED_cur { get { return m_led[(int)LED_cur_index]; } }

        public MY_DATA_LED_GROUP()
        {
        }

        public MY_DATA_LED_GROUP(string str)
        {
            str_format = str;
        }

        /// <summary>The stored string of LED module slot module.</summary>
        public MY_DATA_LED_GROUP(byte module)
        {
            str_format = GMRegisty.GetRegistryStr(module);
        }

        /// <summary>A missing or unreadable field reads as 0, as the window's ParsingRegStrToLEDData has it.</summary>
        public string str_format
        {
            get
            {
                return String.Join(";", Array.ConvertAll(m_led, led => led.input.ToString("X8")));
            }
            set
            {
                string[] fields = value.Split(';');
                for (int i = 0; i < m_led.Length; i++)
                {
                    uint data = 0;
                    if (i < fields.Length)
                        UInt32.TryParse(fields[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out data);
                    m_led[i].load(data);
                }
            }
        }

        /// <summary>The brightness of the three keyboard zones, which share it.</summary>
        public int keyboard_brightness
        {
            set
            {
                LED1.brightness = value;
                LED2.brightness = value;
                LED3.brightness = value;
            }
        }

        /// <summary>Sends the zone's mode, brightness and colour to the firmware.</summary>
        public void wmi_led_control(LEDCtrl.REG_LED zone)
        {
            LED_DATA led;
            switch (zone)
            {
                case LEDCtrl.REG_LED.LOGO: led = LED_LOGO; break;
                case LEDCtrl.REG_LED.TRUNK: led = LED_TRUNK; break;
                case LEDCtrl.REG_LED.LED1: led = LED1; break;
                case LEDCtrl.REG_LED.LED2: led = LED2; break;
                default: led = LED3; break;
            }
            LEDCtrl.SetSingleDevice((uint)zone, led.input);
        }

        public void save_reg(byte module)
        {
            GMRegisty.SetRegistryStr(module, str_format);
        }
    }
}
