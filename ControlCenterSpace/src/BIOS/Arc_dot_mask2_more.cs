/*
 * A WPF Shape whose geometry is one arc on the circle given by Center and Radius, running from a
 * little past the gauge's end value up to 351°. MyValueEnd holds a percentage, and EndAngle
 * converts it through ArcCommon.bound_2pi. DefiningGeometry snaps that angle to the next 18° step,
 * adds 27°, and passes the span to ArcCommon.my_arc. Every registered property uses AffectsRender,
 * so changing any of them re-reads DefiningGeometry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Windows.Ink;

namespace ControlCenterSpace.BIOS
{
    public sealed class Arc_dot_mask2_more : Shape
    {
        //圆心
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center",
            typeof(Point), typeof(Arc_dot_mask2_more),
            new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender));

        public Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        //起始角度

        public static readonly DependencyProperty MyValue0Property = DependencyProperty.Register("MyValueStart",
            typeof(double), typeof(Arc_dot_mask2_more),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            // Computed from the percentage in MyValueStart on every read, not stored.
            get { return ArcCommon.bound_2pi(MyValueStart); }
            set { }
        }

        public double MyValueStart
        {
            get { return (double)GetValue(MyValue0Property); }
            set { SetValue(MyValue0Property, value); }
        }

        //终止角度

        public static readonly DependencyProperty MyValue1Property = DependencyProperty.Register("MyValueEnd",
            typeof(double), typeof(Arc_dot_mask2_more),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double EndAngle
        {
            get { return ArcCommon.bound_2pi(MyValueEnd); }
            set { }
        }

        public double MyValueEnd
        {
            get { return (double)GetValue(MyValue1Property); }
            set { SetValue(MyValue1Property, value); }
        }

        //半径
        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius",
             typeof(double), typeof(Arc_dot_mask2_more),
             new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly DependencyProperty SmallAngleProperty = DependencyProperty.Register("SmallAngle",
            typeof(bool), typeof(Arc_dot_mask2_more),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool SmallAngle
        {
            get { return (bool)GetValue(SmallAngleProperty); }
            set { SetValue(SmallAngleProperty, value); }
        }

        /// <summary>
        /// Makes this type its own default style key, so a theme style targeting it applies without
        /// an explicit Style.
        /// </summary>
        static Arc_dot_mask2_more() { DefaultStyleKeyProperty.OverrideMetadata(typeof(Arc_dot_mask2_more), new FrameworkPropertyMetadata(typeof(Arc_dot_mask2_more))); }

        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                List<PathFigure> result = new List<PathFigure>(1);
                // Rounds EndAngle up to a multiple of 18°, which gives twenty steps per turn. For
                // example, MyValueEnd 82 gives 295.2°, which is 16.4 steps, rounded up to 17 steps
                // or 306°; adding 27° gives 333°, so the arc spans 333°–351°. MyValueEnd 0 gives
                // 18° + 27° = 45°.
                double start_angle = Math.Ceiling(EndAngle / (18 * Math.PI / 180)) * 18 * Math.PI / 180;
                // Math.Floor(20.0) is 20, so end_angle becomes 360° less 9°, which is 351°.
                double end_angle = Math.Floor(20.0) * 18 * Math.PI / 180;
                start_angle += 27 * Math.PI / 180;
                end_angle -= 9 * Math.PI / 180;
                // Once the start reaches 351°, the else branch adds a zero-length arc at EndAngle
                // instead, so the figure list is never empty. For example, MyValueEnd 95 gives
                // 342° + 27° = 369°.
                if (start_angle < end_angle)
                {
                    ArcCommon.my_arc(Center, start_angle, end_angle, Radius, result);
                }
                else
                {
                    ArcCommon.my_arc(Center, EndAngle, EndAngle, Radius, result);
                }
                return new PathGeometry(result, FillRule.EvenOdd, null);
            }
        }
    }
}
