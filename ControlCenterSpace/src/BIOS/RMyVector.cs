/*
 * Plane-geometry helpers on raw coordinates: directions between points via Atan2, the turn angle
 * at a vertex, conversion between degrees and radians, and wrapping angles into one turn.
 * Everything is static except clear, which zeroes the four coordinate fields of an instance.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Ink;


namespace ControlCenterSpace.BIOS
{
    public class MyVectorBase
    {
        public double x1, y1, x2, y2;
        public void clear()
        {
            x1 = 0;
            y1 = 0;
            x2 = 0;
            y2 = 0;
        }

        public static bool equ(double x1, double y1, double x2, double y2)
        {

            // Points closer than 1e-8 in Euclidean distance count as equal.
            if (Math.Sqrt(((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2))) < 0.00000001)
            {
                return true;
            }
            return false;
        }
        
    }

    public class MyVector : MyVectorBase
    {
        public static bool get_angle(double x1, double y1, double x2, double y2, ref double angle)
        {
            // Identical points have no direction, so the method returns false and leaves angle
            // unchanged.
            if (x1 - x2 == 0 && y1 - y2 == 0)
            {
                return false;
            }
            angle = Math.Atan2(y2 - y1, x2 - x1);
            return true;
        }

        public static bool get_rotate_angle(double xx1, double yy1, double xx2, double yy2, double xx3, double yy3, ref double angle)
        {
            double x1 = 0, x2 = 0;
            // Takes the directions from the middle point to both neighbours; the result is π minus
            // the wrapped sweep from the first ray to the second. For example, (1,0),(0,0),(0,1)
            // gives π − formal(5π/2) = π/2, and using (−1,0) as the third point gives 0.
            if (get_angle(xx2, yy2, xx1, yy1, ref x1) && get_angle(xx2, yy2, xx3, yy3, ref x2))
            {
                double x3 = Math.PI * 2 - x1;
                angle = Math.PI - formal(x2 + x3);
                return true;
            }
            return false;
        }

        //角度转换成弧度
        public static double to_rad(double x)
        {
            return x * Math.PI / 180;
        }

        //弧度转换角度
        public static double to_deg(double x)
        {
            return x * 180 / Math.PI;
        }

        public static double formal_deg(double x)
        {
            while (x >= 0 && x < 360)
                return x;
            while (x < 360)
                x += 360;
            while (x > 360)
                x -= 360;
            return x;
        }

        // 调整角度，小于 0 大于 2pi 时，都修改到0-2pi范围中
        public static double formal(double x)
        {
            // The first while acts as an if. Out-of-range values are raised to at least 2π and
            // then reduced, so exactly 2π comes back as 2π rather than 0.
            while (x >= 0 && x < (2 * Math.PI))
                return x;
            while (x < (2 * Math.PI))
                x += (2 * Math.PI);
            while (x > (2 * Math.PI))
                x -= (2 * Math.PI);
            return x;
        }

        public static int formal_deg_int(double x)
        {
            if (!(x >= 0 && x < 360))
            {
                // For example, −30 grows to 690 and shrinks to 330. Truncation and % 360 then map
                // 360 to 0 and 359.9 to 359.
                while (x < 360)
                    x += 360;
                while (x > 360)
                    x -= 360;
            }
            return (int)x % 360;
        }
    }
}
