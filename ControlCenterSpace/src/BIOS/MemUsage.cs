/*
 * The physical memory in use, from the total and the available memory that Windows reports.
 */
using Microsoft.VisualBasic.Devices;

namespace ControlCenterSpace.BIOS
{
    public class MemUsage
    {
        /// <summary>Percent of the memory in use; total and used in bytes.</summary>
        public double GetMemoryUsage2(out double total, out double used)
        {
            ComputerInfo info = new ComputerInfo();
            total = info.TotalPhysicalMemory;
            used = total - info.AvailablePhysicalMemory;
            return used * 100 / total;
        }
    }
}
