/*
 * Turns the discrete (NVIDIA) GPU on or off through WMI's device entities: the display device whose hardware
 * ids carry the NVIDIA PCI vendor id VEN_10DE and a display class code (CC_03xx).
 */
using System;
using System.Management;

namespace ControlCenterSpace.BIOS
{
    public class MyGPUFunc
    {
        public void SwitchDevice(bool disable)
        {
            foreach (ManagementObject device in MySwitchHWFunc.FindDevices(id => id.StartsWith(@"PCI\VEN_10DE&", StringComparison.OrdinalIgnoreCase) &&
                                                                            id.IndexOf("&CC_03", StringComparison.OrdinalIgnoreCase) > 0))
            {
                MySwitchHWFunc.Switch("GPU", device, disable);
            }
        }
    }
}
