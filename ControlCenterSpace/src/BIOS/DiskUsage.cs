/*
 * The space of the fixed drives taken together: the percentage in use, the total and the free bytes.
 */
using System.IO;

namespace ControlCenterSpace.BIOS
{
    public class DiskUsage
    {
        public double GetTotalFreeSpace2(out double total, out double free)
        {
            total = 0;
            free = 0;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Fixed && drive.IsReady)
                {
                    total += drive.TotalSize;
                    free += drive.TotalFreeSpace;
                }
            }
            return (total - free) * 100 / total;
        }
    }
}
