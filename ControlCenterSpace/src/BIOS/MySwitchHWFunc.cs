/*
 * Turns a device on or off through WMI's device entities (Win32_PnPEntity methods Enable / Disable). The device
 * is named by a hardware id from an ini file beside the program, e.g. Camera.ini section CAMERA.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

namespace ControlCenterSpace.BIOS
{
    public class MySwitchHWFunc
    {
        public bool IsFoundHWDevice;
        public string Device_HWID = String.Empty;

        /// <summary>
        /// Every value of the section is a hardware id; the first one that a present device has is the device.
        /// </summary>
        public void FindDeviceWithIni(string ini, string section)
        {
            IsFoundHWDevice = false;
            Device_HWID = String.Empty;
            foreach (string hwid in ReadSection(Path.Combine(GMRegisty.GetInstallLocation(), ini), section))
            {
                if (FindDevices(id => String.Equals(id, hwid, StringComparison.OrdinalIgnoreCase)).Count > 0)
                {
                    IsFoundHWDevice = true;
                    Device_HWID = hwid;
                    break;
                }
            }
            MyDebug.show(String.Format("FindDeviceWithIni {0} [{1}]: found {2} {3}", ini, section, IsFoundHWDevice, Device_HWID));
        }

        /// <summary>Disables (or enables) every present device that has the hardware id hwid.</summary>
        public void SwitchDevice(string name, string hwid, bool disable)
        {
            foreach (ManagementObject device in FindDevices(id => String.Equals(id, hwid, StringComparison.OrdinalIgnoreCase)))
            {
                Switch(name, device, disable);
            }
        }

        internal static void Switch(string name, ManagementObject device, bool disable)
        {
            object ret = device.InvokeMethod(disable ? "Disable" : "Enable", null);
            MyDebug.show(String.Format("{0} {1} {2}: {3}", disable ? "Disable" : "Enable", name, device["DeviceID"], ret));
        }

        /// <summary>The present devices one of whose hardware ids matches.</summary>
        internal static List<ManagementObject> FindDevices(Predicate<string> match)
        {
            List<ManagementObject> found = new List<ManagementObject>();
            foreach (ManagementObject device in new ManagementObjectSearcher(@"root\cimv2", "SELECT * FROM Win32_PnPEntity").Get())
            {
                string[] ids = device["HardwareID"] as string[];
                if (ids != null && Array.Exists(ids, match))
                    found.Add(device);
            }
            return found;
        }

        /// <summary>The values of the key=value lines of [section].</summary>
        private static List<string> ReadSection(string file, string section)
        {
            List<string> values = new List<string>();
            bool inside = false;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.StartsWith("["))
                    inside = String.Equals(line, "[" + section + "]", StringComparison.OrdinalIgnoreCase);
                else if (inside && line.IndexOf('=') > 0)
                    values.Add(line.Substring(line.IndexOf('=') + 1).Trim());
            }
            return values;
        }
    }
}
