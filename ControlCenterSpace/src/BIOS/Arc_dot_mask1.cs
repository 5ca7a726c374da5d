/*
 * Works like Arc_dot_mask2_more but with a 9° gap: one arc on the circle at Center with Radius,
 * from the first 18° step at or past EndAngle plus 9°, up to 351°. MyValueEnd holds the
 * percentage, ArcCommon.bound_2pi converts it, and ArcCommon.my_arc builds the arc. All properties
 * are registered with AffectsRender, so any change re-evaluates DefiningGeometry.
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
    public sealed class Arc_dot_mask1 : Shape
    {
        //圆心
        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center",
            typeof(Point), typeof(Arc_dot_mask1),
            new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.AffectsRender));

        public Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }

        //起始角度

        public static readonly DependencyProperty MyValue0Property = DependencyProperty.Register("MyValueStart",
            typeof(double), typeof(Arc_dot_mask1),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double StartAngle
        {
            // Derived from MyValueStart on every read.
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
            typeof(double), typeof(Arc_dot_mask1),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double EndAngle
        {
            // Derived from the MyValueEnd percentage on every read; both the arc start and the
            // fallback arc depend on it.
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
             typeof(double), typeof(Arc_dot_mask1),
             new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly DependencyProperty SmallAngleProperty = DependencyProperty.Register("SmallAngle",
            typeof(bool), typeof(Arc_dot_mask1),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool SmallAngle
        {
            get { return (bool)GetValue(SmallAngleProperty); }
            set { SetValue(SmallAngleProperty, value); }
        }

        /// <summary>
        /// Registers this type as its own default style key, so a theme style targeting it applies.
        /// </summary>
        static Arc_dot_mask1() { DefaultStyleKeyProperty.OverrideMetadata(typeof(Arc_dot_mask1), new FrameworkPropertyMetadata(typeof(Arc_dot_mask1))); }

        protected override System.Windows.Media.Geometry DefiningGeometry
        {
            get
            {
                List<PathFigure> result = new List<PathFigure>(1);
                // For example, MyValueEnd 82 gives 295.2°, rounded up to 17 steps or 306°; adding
                // 9° gives 315°, so the arc spans 315°–351°. MyValueEnd 0 is clamped to 0.0001 and
                // starts at 18° + 9° = 27°.
                double start_angle = Math.Ceiling(EndAngle / (18 * Math.PI / 180)) * 18 * Math.PI / 180;
                double end_angle = Math.Floor(20.0) * 18 * Math.PI / 180;
                start_angle += 9 * Math.PI / 180;
                end_angle -= 9 * Math.PI / 180;
                // When EndAngle is past 342°, the start lands beyond 351° and only a zero-length
                // arc at EndAngle is added. For example, MyValueEnd 97 gives 349.2°, then 360° +
                // 9° = 369°.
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
