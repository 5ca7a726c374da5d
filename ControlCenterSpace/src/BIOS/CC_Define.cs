/*
 * Values the daemon stores under GMRegisty.REG_MAIN.POWERPLAN.
 */
namespace ControlCenterSpace.BIOS
{
    public static class CC_Define
    {
        public enum POWER_PLAN_INDEX : uint
        {
            H = 0,          // high performance
            GAMING = 1,
            AUDIO = 2,      // audio / office
        }
    }
}
