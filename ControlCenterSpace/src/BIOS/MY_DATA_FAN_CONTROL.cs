/*
 * Values of the stored power plan (GMRegisty.REG_MAIN.POWERPLAN), as the performance key cycles them.
 */
using ControlCenterSpace.BIOS;

namespace ControlCenterSpace.LEDInterface
{
    public class MY_DATA_FAN_CONTROL
    {
        public enum TABCTRL_PERF : uint
        {
            PERF = (uint)CC_Define.POWER_PLAN_INDEX.H,
            GAMING = (uint)CC_Define.POWER_PLAN_INDEX.GAMING,
            AUDIO = (uint)CC_Define.POWER_PLAN_INDEX.AUDIO,
        }
    }
}
