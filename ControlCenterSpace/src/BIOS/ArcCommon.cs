/*
 * Builds WPF path figures for dashboard shapes: my_arc appends one open circular arc and
 * my_five_line appends one closed five-vertex outline, both to a list the caller supplies and
 * later wraps in a PathGeometry. Every angle is in radians, measured clockwise from the top of the
 * circle, because each point adds -π/2 before taking cos and sin in y-down screen coordinates.
 * bound_2pi turns a 0–100 percentage into such an angle, and the arc shapes apply it before
 * calling my_arc.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Ink;

namespace ControlCenterSpace.BIOS
{
    public class ArcCommon
    {
        /// <summary>
        /// Each call appends one open figure and never clears result, so several arcs can share one
        /// geometry. The figure starts at a_end and sweeps counterclockwise back to a_start, which
        /// covers the clockwise span from a_start to a_end. For example, with center (50,50), r 10,
        /// a_start 0 and a_end π/2, it runs from (60,50) to (50,40), the top-right quarter.
        /// </summary>
        public static void my_arc(Point center, double a_start, double a_end, double r, List<PathFigure> result)
        {
            // Spans of π or more need the large-arc flag, because without it WPF picks the shorter
            // of the two arcs between the same endpoints.
            bool isLargeArc = Math.Abs(a_start - a_end) >= Math.PI;
            double angle_init = -Math.PI / 2;
            Point start_point = center + new Vector(Math.Cos(a_end + angle_init), Math.Sin(a_end + angle_init)) * r;
            Point end_point = center + new Vector(Math.Cos(a_start + angle_init), Math.Sin(a_start + angle_init)) * r;

            List<PathSegment> psc = new List<PathSegment>(1);
            psc.Add(new ArcSegment(end_point, new Size(r, r), 0.0f, isLargeArc, SweepDirection.Counterclockwise, true));
            var pf = new PathFigure(start_point, psc, true);
            pf.IsClosed = false;
            result.Add(pf);
        }
        /// <summary>
        /// Clamps the five values to 0–100 and scales each by its own factor. It then pulls each
        /// one in by half of thick, never below 0, and places it along its fixed angle from center.
        /// For example, r1 50 with thick 4 gives 50 × 0.95 − 2 = 45.5, and r3 120 clamps to 100 and
        /// becomes 113, so results can exceed 100.
        /// </summary>
        public static void my_five_line(Point center, double thick, double r1, double r2, double r3, double r4, double r5, List<PathFigure> result)
        {
            var center_start_angle=0;
            var center_end_angle=Math.PI*2;
            if (r1 < 0)
            {
                r1 = 0;
            }
            if (r1 > 100)
            {
                r1 = 100;
            }
            if (r2 < 0)
            {
                r2 = 0;
            }
            if (r2 > 100)
            {
                r2 = 100;
            }

            if (r3 < 0)
            {
                r3 = 0;
            }
            if (r3 > 100)
            {
                r3 = 100;
            }
            if (r4 < 0)
            {
                r4 = 0;
            }
            if (r4 > 100)
            {
                r4 = 100;
            }
            if (r5 < 0)
            {
                r5 = 0;
            }
            if (r5 > 100)
            {
                r5 = 100;
            }

            // These are the vertex directions in degrees clockwise from the top, converted to
            // radians; their order fixes which value lands on which spoke.
            double[] angle_cfgs = { 
                                    0.2 * Math.PI / 180,   
                                    77.5 * Math.PI / 180,  
                                    147 * Math.PI / 180,  
                                    213  * Math.PI / 180,      
                                    283.5 * Math.PI / 180
                                  };

            double[] angle_bili = { 
                                    0.95,  
                                    1.03,      
                                    1.15,     
                                    1.15,    
                                    1.02
                                  };
            // All vertices share center except the fifth, which is offset by (−2, +2).
            Point[] centera = { 
                                    new Point(center.X, center.Y),
                                    new Point(center.X, center.Y),
                                    new Point(center.X,center.Y),
                                    new Point(center.X,center.Y),
                                    new Point(center.X-2,center.Y+2)
                              };
            r1 = r1 * angle_bili[0] - thick / 2;
            r2 = r2 * angle_bili[1] - thick / 2;
            r3 = r3 * angle_bili[2] - thick / 2;
            r4 = r4 * angle_bili[3] - thick / 2;
            r5 = r5 * angle_bili[4] - thick / 2;
            if (r1 < 0)
            {
                r1 = 0;
            }
            if (r2 < 0)
            {
                r2 = 0;
            }
            if (r3 < 0)
            {
                r3 = 0;
            }
            if (r4 < 0)
            {
                r4 = 0;
            }
            if (r5 < 0)
            {
                r5 = 0;
            }

            double angle_init = -Math.PI / 2;
            // Adding 2π reaches the same point as adding 0, so the first vertex sits 0.2°
            // clockwise of the top.
            Point start_point = centera[0] + new Vector(Math.Cos(center_end_angle + angle_init + angle_cfgs[0]), Math.Sin(center_end_angle + angle_init + angle_cfgs[0])) * (r1);

            Point pp1 = centera[1] + new Vector(Math.Cos(center_start_angle + angle_init + angle_cfgs[1]), Math.Sin(center_start_angle + angle_init + angle_cfgs[1])) * (r2);
            Point pp2 = centera[2] + new Vector(Math.Cos(center_start_angle + angle_init + angle_cfgs[2]), Math.Sin(center_start_angle + angle_init + angle_cfgs[2])) * (r3);
            Point pp3 = centera[3] + new Vector(Math.Cos(center_start_angle + angle_init + angle_cfgs[3]), Math.Sin(center_start_angle + angle_init + angle_cfgs[3])) * (r4);
            Point pp4 = centera[4] + new Vector(Math.Cos(center_start_angle + angle_init + angle_cfgs[4]), Math.Sin(center_start_angle + angle_init + angle_cfgs[4])) * (r5);


            List<PathSegment> psc = new List<PathSegment>(1);
            psc.Add(new LineSegment(pp1, true));
            psc.Add(new LineSegment(pp2, true));
            psc.Add(new LineSegment(pp3, true));
            psc.Add(new LineSegment(pp4, true));
            var pf = new PathFigure(start_point, psc, true);
            // Closing the figure draws the fifth edge from pp4 back to start_point, since only
            // four LineSegments are listed.
            pf.IsClosed = true;
            result.Add(pf);
        }

        //将百分比转换到 0 到 2pi 的区间中
        public static double bound_2pi(double a)
        {
            // Clamps the value to 0.0001–99.9999, so a 0–100 span never maps to exactly 0 and 2π
            // with identical endpoints; negative input becomes 0.0001. For example, 25 gives π/2
            // and 100 gives just under 2π.
            if (a > 99.9999)
            {
                a = 99.9999;
            }
            if (a < 1.0 / 10000)
            {
                a = 0.0001;
            }
            return Math.PI * 2 * a / 100;
        }
    }
}
