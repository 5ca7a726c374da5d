/*
 * Codes (a1) of the firmware writes WmiSMI.Mode.ACPI_SMI_SET_EC_SHARE_INTERFACE.
 */
namespace ControlCenterSpace.BIOS
{
    public class ECShareInterface
    {
        public enum SET_CASE : uint
        {
            POWER = (uint)MyWmiBase.set_code.SET_SYSTEM_POWER_MODE,     // the daemon's too; a2 0 high performance, 1 gaming, 2 audio
            SYSDEVCTRL = 0x0313,                                // a6 0 Windows key enabled, 1 locked
        }
    }
}
