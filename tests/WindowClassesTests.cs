/*
 * The window's classes that need no WPF, through the calls the window makes: the hardware monitor's processor,
 * memory and disk figures, and the layout's scale.
 */
using System.Diagnostics;
using ControlCenterSpace.BIOS;
using Xunit;

namespace ControlCenter.Tests
{
    public class WindowClassesTests
    {
        [Fact]
        public void CpuLoadAndClockAreComputed()
        {
            CPUOC oc = new CPUOC();
            oc.Initial();
            var busy = Stopwatch.StartNew();
            while (busy.ElapsedMilliseconds < 300)
            {
            }
            oc.GetCPUInformation();
            Assert.InRange(oc.CPU_Usage, 0.1, 100.0);     // this thread kept a processor busy
            Assert.True(oc.CPU_Freq >= 0.0);
        }

        [Fact]
        public void MemoryUsageIsUsedOverTotal()
        {
            double total, used;
            double usage = new MemUsage().GetMemoryUsage2(out total, out used);
            Assert.True(total > 0);
            Assert.InRange(used, 0.0, total);
            Assert.Equal(used * 100 / total, usage, 6);
        }

        [Fact]
        public void DiskUsageIsTakenOverTheFixedDrives()
        {
            double total, free;
            double usage = new DiskUsage().GetTotalFreeSpace2(out total, out free);
            Assert.True(total > 0);
            Assert.InRange(free, 0.0, total);
            Assert.Equal((total - free) * 100 / total, usage, 6);
        }

        [Fact]
        public void LayoutStaysAsItIsBeforeTheDesignSizeIsKnown()
        {
            // A start that closes at once (/i, /u, /exit) is shown before MyScreenScale.init.
            double left = 1, top = 1, scaleWidth = 0, scaleHeight = 0;
            new MyScreenScale().windows_size_changed(1280, 720, ref left, ref top, ref scaleWidth, ref scaleHeight);
            Assert.Equal(new double[] { 0, 0, 1, 1 }, new[] { left, top, scaleWidth, scaleHeight });
        }
    }
}
