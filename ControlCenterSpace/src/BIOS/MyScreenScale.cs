/*
 * Sizes the window for the screen. init records the design size the layout is drawn at, shared by every
 * window; init1 the size this window asks for. resolution_changed gives the window size that fits that size
 * into the primary screen's working area (never larger than asked). windows_size_changed gives, for a window
 * of any size, the one scale that fits the design into it and the room left over, which the window splits
 * evenly around the layout. scale_test steps through smaller sizes of the design, to try the scaling.
 */
using System;
using System.Windows;

namespace ControlCenterSpace.BIOS
{
    public class MyScreenScale
    {
        private static double m_design_width, m_design_height;
        private double m_width, m_height;

        private static readonly double[] m_test_scale = { 1.0, 0.75, 0.5 };
        private int m_test_index = 0;

        public static void init(double width, double height)
        {
            m_design_width = width;
            m_design_height = height;
        }

        public void init1(double width, double height)
        {
            m_width = width;
            m_height = height;
        }

        /// <summary>
        /// For example, 1280 x 720 asked on a working area of 1366 x 728 stays 1280 x 720; on 1024 x 728 it
        /// becomes 1024 x 576.
        /// </summary>
        public void resolution_changed(ref double width, ref double height)
        {
            Rect area = SystemParameters.WorkArea;
            double scale = Math.Min(1.0, Math.Min(area.Width / m_width, area.Height / m_height));
            width = m_width * scale;
            height = m_height * scale;
            MyDebug.show(String.Format("resolution_changed: work area {0} x {1}, window {2:0} x {3:0}", area.Width, area.Height, width, height));
        }

        /// <summary>
        /// left and top are the design's scaled size less the window's, 0 or negative. For example, a
        /// 1280 x 720 design in a 1600 x 720 window scales by 1 and leaves left -320, top 0.
        /// </summary>
        public void windows_size_changed(double width, double height, ref double left, ref double top, ref double scaleWidth, ref double scaleHeight)
        {
            // Before init (a start that closes at once) there is no design size: the layout stays as it is.
            if (m_design_width == 0 || m_design_height == 0)
            {
                scaleWidth = scaleHeight = 1;
                left = top = 0;
                return;
            }
            double scale = Math.Min(width / m_design_width, height / m_design_height);
            scaleWidth = scale;
            scaleHeight = scale;
            left = m_design_width * scale - width;
            top = m_design_height * scale - height;
        }

        /// <summary>Each call gives the next test size: the design at 100 %, 75 %, 50 %, then 100 % again.</summary>
        public void scale_test(ref double width, ref double height)
        {
            double scale = m_test_scale[m_test_index];
            m_test_index = (m_test_index + 1) % m_test_scale.Length;
            width = m_design_width * scale;
            height = m_design_height * scale;
        }
    }
}
