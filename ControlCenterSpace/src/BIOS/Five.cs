/*
 * The power plan's five ratings (0-100) drawn as one closed five-cornered outline around a fixed centre:
 * noise reduction, energy saving, CPU performance, GPU performance and cooling, each on its own spoke, as
 * ArcCommon.my_five_line places them. Every rating is registered with AffectsRender, so setting one redraws
 * the outline.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using ControlCenterSpace.BIOS;

namespace Field_PKG
{
    public sealed class Five : Shape
    {
        /// <summary>A rating of 100 reaches up to 115 from the centre (ArcCommon.my_five_line), so the centre sits 120 in.</summary>
        private const double center_xy = 120.0;

        public static readonly DependencyProperty R1Property = DependencyProperty.Register("R1_NoiseReduction",
            typeof(double), typeof(Five), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double R1_NoiseReduction
        {
            get { return (double)GetValue(R1Property); }
            set { SetValue(R1Property, value); }
        }

        public static readonly DependencyProperty R2Property = DependencyProperty.Register("R2_EnegrySaving",
            typeof(double), typeof(Five), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double R2_EnegrySaving
        {
            get { return (double)GetValue(R2Property); }
            set { SetValue(R2Property, value); }
        }

        public static readonly DependencyProperty R3Property = DependencyProperty.Register("R3_CPU_Perf",
            typeof(double), typeof(Five), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double R3_CPU_Perf
        {
            get { return (double)GetValue(R3Property); }
            set { SetValue(R3Property, value); }
        }

        public static readonly DependencyProperty R4Property = DependencyProperty.Register("R4_GPU_Perf",
            typeof(double), typeof(Five), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double R4_GPU_Perf
        {
            get { return (double)GetValue(R4Property); }
            set { SetValue(R4Property, value); }
        }

        public static readonly DependencyProperty R5Property = DependencyProperty.Register("R5_Cooling",
            typeof(double), typeof(Five), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double R5_Cooling
        {
            get { return (double)GetValue(R5Property); }
            set { SetValue(R5Property, value); }
        }

        public Five()
        {
            Width = 2 * center_xy;
            Height = 2 * center_xy;
            Stroke = Brushes.Orange;
            StrokeThickness = 2;
            Fill = new SolidColorBrush(Color.FromArgb(0x60, 0xFF, 0xA5, 0x00));
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                List<PathFigure> result = new List<PathFigure>(1);
                ArcCommon.my_five_line(new Point(center_xy, center_xy), StrokeThickness,
                    R1_NoiseReduction, R2_EnegrySaving, R3_CPU_Perf, R4_GPU_Perf, R5_Cooling, result);
                return new PathGeometry(result, FillRule.EvenOdd, null);
            }
        }
    }
}
