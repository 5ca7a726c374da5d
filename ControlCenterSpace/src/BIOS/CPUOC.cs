/*
 * The processor's load and clock for the hardware monitor, from Windows' performance counters: the load of
 * all processors in percent, and the clock in GHz as the nominal frequency times the share of it the
 * processors run at (above 100 % in turbo). Until Initial has succeeded, GetCPUInformation leaves both at 0.
 */
using System.Diagnostics;

namespace ControlCenterSpace.BIOS
{
    public class CPUOC
    {
        /// <summary>Percent.</summary>
        public double CPU_Usage;
        /// <summary>GHz.</summary>
        public double CPU_Freq;

        private PerformanceCounter m_usage;
        private PerformanceCounter m_frequency;     // nominal, MHz
        private PerformanceCounter m_performance;   // percent of the nominal frequency
        private bool m_init_ok = false;

        public void Initial()
        {
            m_usage = new PerformanceCounter("Processor", "% Processor Time", "_Total");
            m_frequency = new PerformanceCounter("Processor Information", "Processor Frequency", "_Total");
            m_performance = new PerformanceCounter("Processor Information", "% Processor Performance", "_Total");
            // A rate counter's first read has no earlier sample to compare with; it is taken here, so the first
            // GetCPUInformation already reads the rate since Initial.
            m_usage.NextValue();
            m_performance.NextValue();
            m_init_ok = true;
        }

        public void GetCPUInformation()
        {
            if (!m_init_ok)
                return;

            CPU_Usage = m_usage.NextValue();
            CPU_Freq = m_frequency.NextValue() * m_performance.NextValue() / 100 / 1000;
        }
    }
}
