/*
 * Values of the stored power plan (GMRegisty.REG_MAIN.POWERPLAN), as the performance key cycles them.
 */
namespace ControlCenterSpace.LEDInterface
{
    public class MY_DATA_FAN_CONTROL
    {
        public enum TABCTRL_PERF : uint
        {
            PERF = 0,
            GAMING = 1,
            AUDIO = 2,
        }
    }
}
