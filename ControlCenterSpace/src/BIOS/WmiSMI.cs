/*
 * Commands (a0) of the firmware calls the window makes through MyWmiBase: a read and a write.
 */
namespace ControlCenterSpace.BIOS
{
    public class WmiSMI
    {
        public enum Mode : uint
        {
            ACPI_SMI_GET_INFORMATION_2 = MyWmiBase.command_type.GMWBC_GET,
            ACPI_SMI_SET_EC_SHARE_INTERFACE = MyWmiBase.command_type.GMWBC_SET,
        }
    }
}
