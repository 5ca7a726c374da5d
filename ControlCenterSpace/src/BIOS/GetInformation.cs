/*
 * Codes (a1) of the firmware reads WmiSMI.Mode.ACPI_SMI_GET_INFORMATION_2 of the hardware monitor.
 */
namespace ControlCenterSpace.BIOS
{
    public class GetInformation
    {
        public enum GET_INFOTMATION_CASE : uint
        {
            GPUCPU = (uint)MyWmiBase.get_code.GPIO_GET_FAN_STATUS,           // the daemon's fan-curve read too; reply a2 CPU, a3 GPU temperature, a4 CPU, a5 GPU fan speed
            SYSTEM = (uint)MyWmiBase.get_code.CTRL_GMODE_GPIO_GET_FAN_SPEED_3_FAN, // reply a2 system temperature, a3 system fan speed
        }
    }
}
