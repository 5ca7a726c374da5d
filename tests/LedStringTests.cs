/*
 * The rules of a lighting module's LED string (MY_DATA_LED_GROUP): fields LOGO;TRUNK;LED1;LED2;LED3, each
 * MMRRGGBB with the mode in the high nibble and the brightness in the low nibble of the top byte.
 */
using ControlCenterSpace;
using Xunit;

namespace ControlCenter.Tests
{
    public class LedStringTests
    {
        [Fact]
        public void FieldsGoToTheirZonesAndBack()
        {
            var group = new MY_DATA_LED_GROUP("1000ffff;61FF0080;3aFF0000;1200FF00;100000FF");
            Assert.Equal(0x00FFFFu, group.LED_LOGO.rgb);
            Assert.Equal((byte)GMRegisty.REG_LEDMODE.COLORFUL_CYCLE, group.LED_TRUNK.led_mode);
            Assert.Equal(0xA, group.LED1.brightness);
            Assert.Equal(0x3AFF0000u, group.LED1.input);
            Assert.Equal("1000FFFF;61FF0080;3AFF0000;1200FF00;100000FF", group.str_format);
        }

        [Fact]
        public void MissingOrUnreadableFieldsReadAsZero()
        {
            Assert.Equal("00000000;00000000;00000000;00000000;00000000", new MY_DATA_LED_GROUP("").str_format);
            Assert.Equal("1100FFFF;00000000;00000000;00000000;00000000", new MY_DATA_LED_GROUP("1100FFFF;xyz").str_format);
        }

        [Fact]
        public void CurrentZoneTakesThePickedColour()
        {
            var group = new MY_DATA_LED_GROUP("1000FFFF;1000FFFF;10FF0000;1000FF00;100000FF");
            group.LED_cur_index = MY_DATA_LED_GROUP.REG_LED_NO.LED2;
            group.LED_cur.color = System.Drawing.Color.FromArgb(255, 0x12, 0x34, 0x56);
            Assert.Equal("1000FFFF;1000FFFF;10FF0000;10123456;100000FF", group.str_format);
            Assert.Equal(0x10123456u, group.LED_cur.input);
        }
    }
}
