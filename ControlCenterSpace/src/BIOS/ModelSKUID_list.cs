/*
 * Models as the firmware reports them (a2 of MyWmiBase.PARA_SYSTEMCTRL_ID.MODELSKUID). Older models report
 * less than CYBEREL_M17A.
 */
namespace ControlCenterSpace.LEDInterface
{
    public enum ModelSKUID_list : uint
    {
        CYBEREL_M17A = 48,
        CYBEREL_M17B = 49,
        CYBEREL_M15A = 50,
        VELDABEX_COMMON = 51,
        CYBEREL_M15B = 52,
        VELDABEX_COMMON_LOGO = 53,
        CYBEREL_M15_RTX3000A = 54,
        CYBEREL_M15_RTX3000B = 55,
    }
}
