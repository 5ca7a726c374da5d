/*
 * Draws and edits a user fan curve on a WPF canvas, and loads and saves the curves behind it. The
 * curve has eight nodes; the combo box picks whether the CPU, GPU or system fan's values are
 * shown. Stored curves are strings of fan percentages, which the parsers turn into percent arrays
 * or into canvas Y limits. DrawFanData turns the chosen percent array into node points, dots and a
 * polyline. Mouse drags snap to a node through AdjustPointPostion, and AddCurvePoint keeps the
 * curve rising from left to right. SaveCombineFanDataToStr turns canvas Y back into percentages
 * for the registry, and the WMI helpers send or read thermal settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Management;
using System.ServiceProcess;
using ControlCenterSpace.BIOS;

namespace ControlCenterSpace
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        public void DrawFanData()
        {
            // Old nodes are cleared only when a curve has already been drawn. Without this,
            // DrawPoint would append eight more nodes to the lists. When the list is empty, the
            // canvas children are kept as well.
            if (this.dataPoints_CPU.Count != 0)
            {
                this.dataPoints_CPU.Clear();
                this.pointEllipses_CPU.Clear();
                this.coordinatePoints_CPU.Clear();
                this.curvePolyline_CPU.Points.Clear();
                this.chartCanvas_CPU.Children.Clear();
            }

            // The stroke is set again on each redraw because the same polyline object is reused.
            curvePolyline_CPU.Stroke = Brushes.Orange;
            curvePolyline_CPU.StrokeThickness = 2;

            // Axes, grid and labels go on first, so the dots and the polyline added after them are
            // drawn on top. A selected index other than 0, 1 or 2 draws the scale but no nodes.
            DrawMainScale(chartCanvas_CPU);
            DrawScale(chartCanvas_CPU);
            DrawScaleLabel(chartCanvas_CPU);

            if (combo_UserFanType.SelectedIndex == 0)
            {
                DrawPoint(chartCanvas_CPU, dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, CPUFanPercent);
            }
            else if (combo_UserFanType.SelectedIndex == 1)
            {
                DrawPoint(chartCanvas_CPU, dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, GPUFanPercent);
            }
            else if (combo_UserFanType.SelectedIndex == 2)
            {
                DrawPoint(chartCanvas_CPU, dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, SYSFanPercent);
            }

            DrawCurve(chartCanvas_CPU, coordinatePoints_CPU, curvePolyline_CPU);
        }

        public void DrawMainScale(Canvas chartCanvas)
        {
            Line mainX = new Line();
            mainX.StrokeEndLineCap = System.Windows.Media.PenLineCap.Triangle;
            mainX.StrokeThickness = 2;
            mainX.Stroke = Brushes.Orange;

            // The X axis runs along the bottom edge, and the Y axis rises from the same
            // bottom-left corner to the top.
            mainX.X1 = Coordinate_LeftButtom_X;
            mainX.Y1 = Coordinate_LeftButtom_Y;
            mainX.X2 = Coordinate_RightButtom_X;
            mainX.Y2 = Coordinate_LeftButtom_Y;

            chartCanvas.Children.Add(mainX);

            Line mainY = new Line();
            mainY.StrokeEndLineCap = System.Windows.Media.PenLineCap.Triangle;
            mainY.StrokeThickness = 2;
            mainY.Stroke = Brushes.Orange;

            mainY.X1 = Coordinate_LeftButtom_X;
            mainY.Y1 = Coordinate_LeftButtom_Y;
            mainY.X2 = Coordinate_LeftButtom_X;
            mainY.Y2 = Coordinate_LeftTop_Y;

            chartCanvas.Children.Add(mainY);
        }

        public void DrawScale(Canvas chartCanvas)
        {
            // ScaleToMargin lines are drawn in each direction, EachApart_pixel apart, starting one
            // step from the origin.
            for (int i = 1; i < (ScaleToMargin + 1); ++i)
            {
                Line xScale = new Line();
                xScale.StrokeEndLineCap = System.Windows.Media.PenLineCap.Triangle;
                xScale.StrokeThickness = 4;
                xScale.Stroke = new SolidColorBrush(Color.FromRgb(91, 91, 91));
                xScale.X1 = Coordinate_LeftButtom_X + (i * EachApart_pixel);
                xScale.Y1 = Coordinate_LeftButtom_Y;
                xScale.X2 = xScale.X1;
                // Vertical grid lines stop at canvas Y 10. MouseMove treats a pointer above Y 11
                // as having left the chart.
                xScale.Y2 = 10;
                chartCanvas.Children.Add(xScale);

                Line yScale = new Line();
                yScale.X1 = Coordinate_LeftButtom_X;
                yScale.Y1 = Coordinate_LeftButtom_Y - (i * EachApart_pixel);
                // Horizontal grid lines end at X 230, the X of the last curve node in DrawPoint.
                yScale.X2 = 230;
                yScale.Y2 = yScale.Y1;
                yScale.StrokeEndLineCap = System.Windows.Media.PenLineCap.Triangle;
                yScale.StrokeThickness = 3;
                yScale.Stroke = new SolidColorBrush(Color.FromRgb(91, 91, 91));
                chartCanvas.Children.Add(yScale);
            }
        }

        public void DrawScaleLabel(Canvas chartCanvas)
        {
            for (int i = 1; i < (ScaleToMargin + 1); ++i)
            {
                TextBlock xText = new TextBlock();
                TextBlock yText = new TextBlock();

                xText.Foreground = Brushes.White;
                // The X label and the percent label of step i both show ScaleToMargin times i.
                xText.Text = (ScaleToMargin * i).ToString();

                // The label is shifted 12 px left so it sits roughly centred under its grid line.
                // It is placed at a fixed Y of 215, below the axis.
                Canvas.SetLeft(xText, Coordinate_LeftButtom_X + (i * EachApart_pixel) - 12);
                Canvas.SetTop(xText, 215);

                int parameter = ScaleToMargin;
                yText.Foreground = Brushes.White;
                yText.Text = String.Format("{0}%", ((parameter * i).ToString()));
                Canvas.SetLeft(yText, (-2));
                // Each percent label is raised 6 px so its text lines up with its horizontal grid
                // line, and it sits at X -2, just left of the axis.
                Canvas.SetTop(yText, (Coordinate_LeftButtom_Y - i * EachApart_pixel - 6));

                chartCanvas.Children.Add(xText);
                chartCanvas.Children.Add(yText);
            }
        }

        public void DrawPoint(Canvas chartCanvas, List<Point> dataPoints, PointCollection coordinatePoints, List<Ellipse> pointEllipses, int[] DataFanPercent)
        {
            // The eight nodes sit at fixed X positions, 20 px apart, from 90 to 230. Only the
            // first eight entries of DataFanPercent are read.
            int[] nodePoint = new int[8] { 90, 110, 130, 150, 170, 190, 210, 230 };
            int[] FanPercent = new int[8];

            for (int i = 0; i < 8; ++i)
            {
                // Each percent point is 2 px of height above the bottom axis. For example, 40%
                // with a bottom Y of B gives canvas Y B - 80. SaveCombineFanDataToStr reverses
                // this by dividing by 2.
                FanPercent[i] = (Coordinate_LeftButtom_Y - (DataFanPercent[i] * 2));
                dataPoints.Add(new Point(nodePoint[i], FanPercent[i]));
            }

            // This pass walks all of dataPoints, not only the eight just added, so the caller must
            // clear the lists first, as DrawFanData does.
            for (int i = 0; i < dataPoints.Count; ++i)
            {
                Ellipse pointEllipse = new Ellipse();
                pointEllipse.Fill = Brushes.Orange;
                pointEllipse.Width = 8;
                pointEllipse.Height = 8;
                pointEllipses.Add(pointEllipse);

                // Subtracting half of the 8 px size centres the dot on its node.
                Canvas.SetLeft(pointEllipses[i], (dataPoints[i].X - (pointEllipse.Width / 2)));
                Canvas.SetTop(pointEllipses[i], (dataPoints[i].Y - (pointEllipse.Height / 2)));
                coordinatePoints.Add(new Point(dataPoints[i].X, dataPoints[i].Y));
                chartCanvas.Children.Add(pointEllipses[i]);
            }
        }

        public void DrawCurve(Canvas chartCanvas, PointCollection coordinatePoints, Polyline curvePolyline)
        {
            // The polyline's points are the collection that AddCurvePoint later edits by index.
            curvePolyline.Points = coordinatePoints;
            chartCanvas.Children.Add(curvePolyline);
        }

        /// <summary>
        /// The curve stays non-decreasing in fan percent from left to right. Canvas Y grows
        /// downward, so a higher percentage is a smaller Y.
        /// </summary>
        public void AddCurvePoint(List<Point> dataPoints, PointCollection coordinatePoints,
            List<Ellipse> pointEllipses, double x_point, double y_point)
        {
            MyDebug.show(string.Format("New : X={0} Y={1}", x_point, y_point));
            for (int i = 0; i < dataPoints.Count; ++i)
            {
                MyDebug.show(string.Format("Before {0} X={1} Y={2}", i, dataPoints[i].X, dataPoints[i].Y));
                // A node left of the edited X that shows a higher percentage (smaller Y) is pulled
                // down to the new level.
                if (dataPoints[i].X < x_point)
                {
                    if (dataPoints[i].Y < y_point)
                        dataPoints[i] = new Point(dataPoints[i].X, y_point);
                }
                
                // The node at the edited X takes the new Y exactly.
                if (dataPoints[i].X == x_point)
                    dataPoints[i] = new Point(x_point, y_point);

                else if (dataPoints[i].X > x_point)
                {
                    // A node right of the edited X that shows a lower percentage (larger Y) is
                    // lifted to the new level. For example, editing X 150 to Y 100 sets X 130 at Y
                    // 80 to 100 and X 170 at Y 120 to 100.
                    if (dataPoints[i].Y > y_point)
                        dataPoints[i] = new Point(dataPoints[i].X, y_point);
                }

                MyDebug.show(string.Format("After {0} X={1} Y={2}", i, dataPoints[i].X, dataPoints[i].Y));

                // coordinatePoints and pointEllipses are indexed in step with dataPoints, so all
                // three lists must hold the same number of entries.
                coordinatePoints[i] = new Point(dataPoints[i].X, dataPoints[i].Y);
                Canvas.SetLeft(pointEllipses[i], (dataPoints[i].X - 4));
                Canvas.SetTop(pointEllipses[i], (dataPoints[i].Y - 4));
            }
        }

        public void chartCanvas_CPU_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MyDebug.show("+++++++++ chartCanvas_MouseDown +++++++++");
            if (e.LeftButton != MouseButtonState.Pressed)
                    return;

            // Pressing the button starts a drag. timer2 is stopped, and IsStopMonitorTemperature
            // records that it must be restarted when the drag ends.
            IsCPUMouseClick = true;
            timer2.Stop();
            IsStopMonitorTemperature = true;
            MyDebug.show("--------- chartCanvas_MouseDown ---------");
        }

        private void ChartCanvas_CPU_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            if (IsCPUMouseClick == true)
            {
                // The pointer is read relative to the chart canvas, the same space the node
                // coordinates use.
                pos = System.Windows.Input.Mouse.GetPosition(chartCanvas_CPU);
                MyDebug.show(string.Format("X={0}, Y={1}", pos.X.ToString(), pos.Y.ToString()));

                // The curve changes only when the pointer snaps to a node and a valid height;
                // other moves are ignored. The CPU flag picks which factory limit
                // AdjustPointPostion applies.
                if (AdjustPointPostion(dataPoints_CPU, pos.X, pos.Y, combo_UserFanType.SelectedIndex == 0))
                {
                    AddCurvePoint(dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, New_x_point, New_y_point);
                }
                // Dragging above the grid top at Y 10 restarts timer2 early. IsCPUMouseClick stays
                // set, so the drag itself goes on.
                if ((pos.Y < 11) && IsStopMonitorTemperature)
                {
                    MyDebug.show("========= ChartCanvas_MouseMove out range =========");
                    IsStopMonitorTemperature = false;
                    timer2.Start();
                }
            }
        }

        private void ChartCanvas_CPU_MouseUp(object sender, MouseButtonEventArgs e)
        {
            MyDebug.show("+++++++++ ChartCanvas_MouseUp +++++++++");

            // Only a drag that began with a press on the canvas moves a node.
            bool IsDragEnd = IsCPUMouseClick;
            // The drag flag is read before it is cleared, so the release that ends a drag can
            // still apply the last position.
            if (e.LeftButton == MouseButtonState.Released)
                    IsCPUMouseClick = false;

            // timer2 restarts here unless MouseMove already restarted it once the pointer left the
            // top of the chart.
            if (IsStopMonitorTemperature)
            {
                IsStopMonitorTemperature = false;
                timer2.Start();
            }

            pos = System.Windows.Input.Mouse.GetPosition(chartCanvas_CPU);
            MyDebug.show(string.Format("X={0}, Y={1}", pos.X.ToString(), pos.Y.ToString()));

            if (IsDragEnd && AdjustPointPostion(dataPoints_CPU, pos.X, pos.Y, combo_UserFanType.SelectedIndex == 0))
            {
                AddCurvePoint(dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, New_x_point, New_y_point);
            }
          
            
            MyDebug.show("--------- ChartCanvas_MouseUp ---------");
        }

        /// <summary>
        /// Snaps a raw pointer position to a node. It leaves the result in New_x_point and
        /// New_y_point and returns true only when both are non-zero.
        /// </summary>
        public bool AdjustPointPostion(List<Point> dataPoints, double x_point, double y_point, bool IsCPU)
        {
            int postion = 0;
            for (int i = 0; i < dataPoints.Count; ++i)
            {
                MyDebug.show(string.Format("Original {0} X={1} Y={2}", i, dataPoints[i].X, dataPoints[i].Y));
            }

            New_x_point = 0;
            New_y_point = 0;

            // X snaps to a standard node when it is within 3 px either side. If more than one
            // matches, the last match wins. With no match, postion stays 0 and New_x_point stays
            // 0, so the method returns false.
            for (int i = 0; i < standard_x_point.Length; i++)
            {
                if (x_point <= (standard_x_point[i] + 3) && x_point >= (standard_x_point[i] - 3))
                {
                    New_x_point = standard_x_point[i];
                    postion = i;
                }
            }

            // Y is kept as it is when it falls between two neighbouring standard_y_point entries,
            // which are compared as descending canvas values. A Y outside all ranges leaves
            // New_y_point at 0, which also returns false.
            for (int i = 0; i < (standard_y_point.Length - 1); i++)
            {
                if (y_point <= standard_y_point[i] && y_point >= standard_y_point[i + 1])
                {
                    New_y_point = y_point;
                    if (IsCPU == true)
                    {
                        // A larger canvas Y means a lower percentage, so this clamp stops a node
                        // from going below the factory curve at that node.
                        if (New_y_point > Default_CPU_Fan_Y[postion])
                            New_y_point = Default_CPU_Fan_Y[postion];
                    }
                    else
                    {
                        // The system fan (type 2) has a factory curve of its own.
                        int[] Default_Fan_Y = (combo_UserFanType.SelectedIndex == 2) ? Default_SYS_Fan_Y : Default_GPU_Fan_Y;
                        if (New_y_point > Default_Fan_Y[postion])
                            New_y_point = Default_Fan_Y[postion];
                    }
                }
            }

            MyDebug.show(string.Format("New : X={0} Y={1}", New_x_point, New_y_point));
            if ((New_x_point !=0) && (New_y_point != 0))
                return true;
            else
                return false;
  
        }

        /// <summary>
        /// Expects "c0,c1,...;g0,g1,..." and fills CPUFanPercent and GPUFanPercent. A string with
        /// no ';' makes TmpFanData[1] throw, and a value that is not an integer makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public void ParsingUserFanData(string FanData)
        {
            char[] charsToTrim = { ';' };
            char[] charsToTrimComma = { ',' };

            string[] TmpFanData = FanData.Split(charsToTrim);
            //CPU
            string[] LastCPUFanData = TmpFanData[0].Split(charsToTrimComma);
            for (int i = 0; i < LastCPUFanData.Length; i++)
            {
                CPUFanPercent[i] = Convert.ToInt32(LastCPUFanData[i]);
            }

            //GPU
            string[] LastGPUFanData = TmpFanData[1].Split(charsToTrimComma);
            for (int i = 0; i < LastCPUFanData.Length; i++)
            {
                GPUFanPercent[i] = Convert.ToInt32(LastGPUFanData[i]);
            }
        }

        /// <summary>
        /// Reads only the first ';'-separated group, so a system-fan string with or without a
        /// trailing group parses the same way.
        /// </summary>
        public void ParsingUserFanData_SYS(string FanData)
        {
            char[] charsToTrim = { ';' };
            char[] charsToTrimComma = { ',' };

            string[] TmpFanData = FanData.Split(charsToTrim);
            //SYS
            string[] LastFanData = TmpFanData[0].Split(charsToTrimComma);
            for (int i = 0; i < LastFanData.Length; i++)
            {
                SYSFanPercent[i] = Convert.ToInt32(LastFanData[i]);
            }
        }

        /// <summary>
        /// Unlike the user parsers, this one stores factory percentages as canvas Y limits for
        /// AdjustPointPostion to clamp against.
        /// </summary>
        public void ParsingDefaultFanData(string FanData)
        {
            char[] charsToTrim = { ';' };
            char[] charsToTrimComma = { ',' };

            string[] TmpFanData = FanData.Split(charsToTrim);
            //CPU
            string[] LastCPUFanData = TmpFanData[0].Split(charsToTrimComma);
            for (int i = 0; i < LastCPUFanData.Length; i++)
            {
                // Integer division floors the percentage to a multiple of 5 before scaling. For
                // example, 42 gives 42 / 5 = 8, so the limit is bottom Y - 8 * ScaleToMargin.
                Default_CPU_Fan_Y[i] = Coordinate_LeftButtom_Y - ((Convert.ToInt32(LastCPUFanData[i]) / 5) * ScaleToMargin);
            }

            //GPU
            string[] LastGPUFanData = TmpFanData[1].Split(charsToTrimComma);
            for (int i = 0; i < LastCPUFanData.Length; i++)
            {
                Default_GPU_Fan_Y[i] = Coordinate_LeftButtom_Y - ((Convert.ToInt32(LastGPUFanData[i]) / 5) * ScaleToMargin); 
            }
        }

        /// <summary>
        /// Same conversion as ParsingDefaultFanData, for the single system-fan group.
        /// </summary>
        public void ParsingDefaultSYSFanData(string FanData)
        {
            char[] charsToTrim = { ';' };
            char[] charsToTrimComma = { ',' };

            MyDebug.show(string.Format("FanData = {0}", FanData));
            string[] TmpFanData = FanData.Split(charsToTrim);
            MyDebug.show(string.Format("TmpFanData[0] = {0}", TmpFanData[0]));
            string[] LastFanData = TmpFanData[0].Split(charsToTrimComma);
            MyDebug.show(string.Format("SYSFanData.Length = {0}", LastFanData.Length));
            for (int i = 0; i < LastFanData.Length; i++)
            {
                Default_SYS_Fan_Y[i] = Coordinate_LeftButtom_Y - ((Convert.ToInt32(LastFanData[i]) / 5) * ScaleToMargin);
            }
        }

        /// <summary>
        /// Rebuilds the stored string in the "cpu;gpu" format, or as a single group for the system
        /// fan. Only the curve being edited is read from the canvas; the other fan's values come
        /// from its percent array.
        /// </summary>
        public void SaveCombineFanDataToStr(byte FanMode)
        {
            string FanDataStr = string.Empty;

            if (combo_UserFanType.SelectedIndex != 2)
            {
                if (combo_UserFanType.SelectedIndex == 0)
                {
                    //CPU
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        // Canvas Y goes back to a percentage as (bottom - Y) / 2, cast to int,
                        // which truncates any half-percent from an odd pixel offset.
                        FanDataStr += String.Format("{0}", (int)((Coordinate_LeftButtom_Y - dataPoints_CPU[i].Y) / 2));
                        // A comma follows every value except the one at index CPUFanPercent.Length
                        // - 1.
                        if (i + 1 != CPUFanPercent.Length)
                        {
                            FanDataStr += charsToTrimComma[0];
                        }
                    }
                    FanDataStr += charsToTrim[0];
                    //GPU
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        FanDataStr += String.Format("{0}", GPUFanPercent[i]);
                        if (i + 1 != CPUFanPercent.Length)
                        {
                            FanDataStr += charsToTrimComma[0];
                        }
                    }
                }
                else
                {
                    //CPU
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        FanDataStr += String.Format("{0}", CPUFanPercent[i]);
                        if (i + 1 != CPUFanPercent.Length)
                        {
                            FanDataStr += charsToTrimComma[0];
                        }
                    }
                    FanDataStr += charsToTrim[0];
                    //GPU
                    for (int i = 0; i < dataPoints_CPU.Count; i++)
                    {
                        FanDataStr += String.Format("{0}", (int)((Coordinate_LeftButtom_Y - dataPoints_CPU[i].Y) / 2));
                        if (i + 1 != CPUFanPercent.Length)
                        {
                            FanDataStr += charsToTrimComma[0];
                        }
                    }
                }
            }
            else
            {
                //SYS
                for (int i = 0; i < dataPoints_CPU.Count; i++)
                {
                     FanDataStr += String.Format("{0}", (int)((Coordinate_LeftButtom_Y - dataPoints_CPU[i].Y) / 2));
                    if (i + 1 != CPUFanPercent.Length)
                    {
                        FanDataStr += charsToTrimComma[0];
                    }
                }
            }

            MyDebug.show(string.Format("SaveCombineFanDataToStr : {0} ", FanDataStr));
            // System-fan curves go to registry slot FanMode + 3, so they are stored apart from the
            // CPU/GPU curve of the same mode.
            if (combo_UserFanType.SelectedIndex != 2)
                GMRegisty.SetFanStrToRegistry(FanMode, FanDataStr);
            else
                GMRegisty.SetFanStrToRegistry((byte)(FanMode + 3), FanDataStr);
        }

        /// <summary>
        /// Toggles user fan control based on the status stored in the registry, not on the button
        /// image.
        /// </summary>
        private void Fan_control_check_Click(object sender, RoutedEventArgs e)
        {
            int Fan_control_status = 0;

            Fan_control_status = (int)GMRegisty.GetRegistry(EC_REG.FAN_CONTROL_STS);
            if (Fan_control_status == 0)
            {
                // Enabling needs the user to confirm the warning. If they decline, nothing is
                // saved or changed.
                if (ShowEnabledUserFan_Warning())
                {
                    // The curve is saved before the mode is written. The read-back below uses the
                    // mode just stored to find the same string again.
                    SaveCombineFanDataToStr((byte)combo_UserFanMode.SelectedIndex);
                    Fan_control_status = 1;
                    GMRegisty.SetRegistry(EC_REG.FAN_CONTROL_MODE, (byte)combo_UserFanMode.SelectedIndex);
                    IsUserFanEnabled = true;
                    InitFanValue();
                    SetFanControlStatus(Fan_control_status);
                    SetFanContorlCheckImage(Fan_control_status);
                    GMRegisty.SetRegistry(EC_REG.FAN_CONTROL_STS, (byte)Fan_control_status);
                    String MyFanData = GMRegisty.GetUserFanFromRegistry((byte)GMRegisty.GetRegistry(EC_REG.FAN_CONTROL_MODE));
                    MyDebug.show(string.Format("myFanData = {0}", MyFanData));
                    // The saved string is parsed back so the percent arrays match what the
                    // registry now holds.
                    ParsingUserFanData(MyFanData);
                    // The chart is locked while user control is on, and a temperature timer paused
                    // by a drag is restarted.
                    chartCanvas_CPU.IsEnabled = false;
                    if (this.IsStopMonitorTemperature)
                    {
                        IsStopMonitorTemperature = false;
                        timer2.Start();
                    }
                }
            }
            else
            {
                // Disabling unlocks the chart again, then resets values and turns off user-defined
                // control.
                chartCanvas_CPU.IsEnabled = true;
                InitFanValue();
                DisableUserDefineFan();
            }
        }

        public void SetFanContorlCheckImage(int status)
        {
            BitmapImage imgSrc;

            // Status 1 shows the "choose" image; any other value shows the normal one. The URIs
            // are relative to the application.
            if (status == 1)
                imgSrc = new BitmapImage(new Uri("res3/System Mode/btn_display_choose.png", UriKind.Relative));
            else
                imgSrc = new BitmapImage(new Uri("res3/System Mode/btn_display_normal.png", UriKind.Relative));

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = imgSrc;
            image.Stretch = System.Windows.Media.Stretch.Fill;
            Fan_control_check.Content = image;
        }

        /// <summary>
        /// Returns a2 from the WMI reply, or 0xff when the call fails, so callers can tell a
        /// failure from a real 0 or 1.
        /// </summary>
        public int GetFanControlStatus()
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (uint)MyWmiBase.get_code.GET_THERMAL_TABLE_DEFAULT;

            if (!_WMI.ACPIPerformSMI())
            {
                return 0xff;
            }

            return (int)_WMI.data.a2;
        }

        public void SetFanControlStatus(int status)
        {
            _WMI.data.clear();
            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_SET;
            // The set command ID 518 is passed as a raw number. The return value of ACPIPerformSMI
            // is ignored, so a failed write is not reported.
            _WMI.data.a1 = 518;

            // enable/disable
            _WMI.data.a2 = (uint)status;

            _WMI.ACPIPerformSMI();
        }

        public bool DetectAdapterStatus()
        {
            // This sleeps the calling thread for 100 ms before the query. On the UI thread, the
            // window stops responding for that time.
            System.Threading.Thread.Sleep(100);
            _WMI.data.clear();

            _WMI.data.a0 = MyWmiBase.command_type.GMWBC_GET;
            _WMI.data.a1 = (uint)MyWmiBase.get_code.GET_THERMAL_TABLE_DEFAULT;

            // A failed WMI call counts as no adapter. Only a4 equal to 1 counts as connected.
            if (!_WMI.ACPIPerformSMI())
            {
                return false;
            }
            MyDebug.show(string.Format("====== DetectAdapterStatus : {0} ======", _WMI.data.a4));

            // a4 is 0/1 (disconnect/connect)
            if (_WMI.data.a4 == 0x01)
            {
                return true;
            }

            return false;
        }
    }
}
