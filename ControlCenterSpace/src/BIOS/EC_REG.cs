/*
 * Registry indexes (GMRegisty values) of the user fan control: whether it is on and which curve it runs.
 */
namespace ControlCenterSpace
{
    public static class EC_REG
    {
        public const byte FAN_CONTROL_STS = GMRegisty.REG_MAIN.FANCONTROL_STATUS;
        public const byte FAN_CONTROL_MODE = GMRegisty.REG_MAIN.FANCONTROL_SELECT;
    }
}
