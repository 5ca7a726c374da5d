/*
 * The NVIDIA GPU's usage, clock and temperature through the NVIDIA driver's library NVML (nvml.dll, which
 * GMRegisty.CopyNVMLProcess puts beside the program). Without the driver the library is absent and InitialDLL
 * says so (1).
 */
using System;
using System.Runtime.InteropServices;

namespace ControlCenterSpace.BIOS
{
    public class NVGPU
    {
        private const string NVML = "nvml.dll";
        private const int NVML_SUCCESS = 0;
        private const int NVML_CLOCK_GRAPHICS = 0;
        private const int NVML_TEMPERATURE_GPU = 0;

        [StructLayout(LayoutKind.Sequential)]
        private struct nvmlUtilization_t
        {
            public uint gpu;
            public uint memory;
        }

        [DllImport(NVML, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nvmlInit_v2();

        [DllImport(NVML, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nvmlShutdown();

        [DllImport(NVML, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nvmlDeviceGetHandleByIndex_v2(uint index, out IntPtr device);

        [DllImport(NVML, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nvmlDeviceGetUtilizationRates(IntPtr device, out nvmlUtilization_t utilization);

        [DllImport(NVML, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nvmlDeviceGetClockInfo(IntPtr device, int type, out uint clock);

        [DllImport(NVML, CallingConvention = CallingConvention.Cdecl)]
        private static extern int nvmlDeviceGetTemperature(IntPtr device, int sensor, out uint temp);

        /// <summary>The first GPU; IntPtr.Zero until InitialDLL succeeds.</summary>
        private IntPtr m_device = IntPtr.Zero;

        /// <summary>0 ready, 1 no NVIDIA driver (no library), 2 the driver's functions fail.</summary>
        public int InitialDLL()
        {
            try
            {
                if (nvmlInit_v2() != NVML_SUCCESS)
                    return 2;
            }
            catch (DllNotFoundException ex)
            {
                MyDebug.show("NVGPU: " + ex.Message);
                return 1;
            }
            if (nvmlDeviceGetHandleByIndex_v2(0, out m_device) != NVML_SUCCESS)
            {
                m_device = IntPtr.Zero;
                nvmlShutdown();
                return 2;
            }
            return 0;
        }

        /// <summary>Ends what a successful InitialDLL began.</summary>
        public void ReleaseDLL()
        {
            if (m_device != IntPtr.Zero)
            {
                nvmlShutdown();
                m_device = IntPtr.Zero;
            }
        }

        /// <summary>Percent.</summary>
        public double GetGPUUsage()
        {
            nvmlUtilization_t utilization;
            nvmlDeviceGetUtilizationRates(m_device, out utilization);
            return utilization.gpu;
        }

        /// <summary>GHz.</summary>
        public double GetGPUCoreClock()
        {
            uint mhz;
            nvmlDeviceGetClockInfo(m_device, NVML_CLOCK_GRAPHICS, out mhz);
            return mhz / 1000.0;
        }

        /// <summary>Degrees Celsius; 0 without a GPU, as the window, which also asks when InitialDLL failed, expects.</summary>
        public int GetGPUTemperuture()
        {
            if (m_device == IntPtr.Zero)
                return 0;
            uint temp;
            nvmlDeviceGetTemperature(m_device, NVML_TEMPERATURE_GPU, out temp);
            return (int)temp;
        }
    }
}
