/*
 * Drives custom fan curves: it loads per-mode curves from the registry, draws the selected fan's
 * curve on chartCanvas_CPU, lets the user drag its points, and sends fan percentages to firmware
 * as temperatures change. SetInitialFanControl and ShowUserDefineFan pass registry strings to the
 * parsing helpers, and DrawFanData then turns CPUFanPercent, GPUFanPercent or SYSFanPercent into
 * dataPoints_CPU, coordinatePoints_CPU and ellipses. The mouse handlers edit those through
 * AdjustPointPostion and AddCurvePoint. MonitorAndControlFan keeps New*SettingTemp and Array_*_Num
 * between calls and calls SetFanSpeedWMI only when a reading changed. A drag stops timer2 and
 * records this in IsStopMonitorTemperature; mouse-up, dragging past the top of the chart, and
 * restoring defaults start it again.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ControlCenterSpace
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Acts only when FANCONTROL_STATUS is nonzero. FANCONTROL_SELECT then names the active
        /// mode. Its CPU/GPU string sits in registry slot fan_mode and its SYS string in slot
        /// fan_mode + 3, so mode 1 reads slots 1 and 4. The chart is disabled while a saved curve
        /// is active; DisableUserDefineFan enables it again.
        /// </summary>
        public void SetInitialFanControl()
        {
            int fan_mode = 0;

            IsUserFanEnabled = Convert.ToBoolean(GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FANCONTROL_STATUS));
            if (IsUserFanEnabled == true)
            {
                //is user defined fan enabled
                fan_mode = (int)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FANCONTROL_SELECT);
                string myFanData = GMRegisty.GetUserFanFromRegistry((byte)fan_mode);
                MyDebug.show(string.Format("SetInitialFanControl myFanData = {0}", myFanData));
                ParsingUserFanData(myFanData);

                if (IsSupport3Fan == true)
                {
                    myFanData = GMRegisty.GetUserFanFromRegistry((byte)(fan_mode + 3));
                    MyDebug.show(string.Format("SetInitialFanControl myFanData = {0}", myFanData));
                    ParsingUserFanData_SYS(myFanData);
                }

                // Zeroing the tracking state makes the next MonitorAndControlFan treat every
                // reading as new, so speeds for the loaded curve are sent on its first run.
                InitFanValue();
                chartCanvas_CPU.IsEnabled = false;
            }
        }

        /// <summary>
        /// A New*SettingTemp of 0 is the "nothing sent yet" marker that MonitorAndControlFan
        /// checks. The Array_*_Num indices go back to the first curve entry.
        /// </summary>
        public void InitFanValue()
        {
            NewCPUSettingTemp = 0;
            NewGPUSettingTemp = 0;
            NewSYSSettingTemp = 0;
            Array_CPU_Num = 0;
            Array_GPU_Num = 0;
            Array_SYS_Num = 0;
        }

        /// <summary>
        /// For each sensor it finds the index i where Default_Temperature[i] &lt;= temp &lt;
        /// Default_Temperature[i] + ScaleToMargin, and records that temperature and index. It calls
        /// SetFanSpeedWMI when at least one reading differs from the one last recorded; sensors
        /// that did not change reuse their stored index. For example, if Default_Temperature[3]
        /// were 60 and ScaleToMargin 10, a CPU reading of 64 after an earlier 63 selects index 3
        /// and sends again, while a second 64 sends nothing.
        /// </summary>
        public void MonitorAndControlFan()
        {
            // The flags must start false on every call, because the loops below stop on them.
            IsResetCPU = false;
            IsResetGPU = false;
            IsResetSYS = false;

            MyDebug.show(string.Format("CPUTemperature = {0}", (int)CPUTemperature));
            MyDebug.show(string.Format("GPUTemperature = {0}", (int)GPUTemperature));
            for (int i = 0; i < CPUFanPercent.Length; i++)
            {
                MyDebug.show(string.Format("CPUFanPercent[{0}] = {1}", i, CPUFanPercent[i]));
            }

            for (int i = 0; i < GPUFanPercent.Length; i++)
            {
                MyDebug.show(string.Format("GPUFanPercent[{0}] = {1}", i, GPUFanPercent[i]));
            }

            // The raised value is written back into CPUTemperature itself, not into a local copy.
            if (CPUTemperature < Coordinate_LeftButtom_X)
                CPUTemperature = Coordinate_LeftButtom_X;

            for (int i = 0; i < Default_Temperature.Length; i++)
            {
                // A reading at or beyond the last band's end matches nothing, so no new speed is
                // sent for it. Any temperature change inside a band triggers a send, not only a
                // change of band, because the comparison is with the stored temperature rather
                // than the stored index.
                if ((CPUTemperature >= Default_Temperature[i]) && ((CPUTemperature - Default_Temperature[i]) < ScaleToMargin))
                {
                    if (NewCPUSettingTemp == 0)
                        IsResetCPU = true;
                    else if (NewCPUSettingTemp != CPUTemperature)
                        IsResetCPU = true;
                }

                // Checking inside the loop stops the scan at the matching band. When the reading
                // matched but equals the stored value, the loop runs on and the stored index
                // stays.
                if (IsResetCPU == true)
                {
                    NewCPUSettingTemp = CPUTemperature;
                    Array_CPU_Num = i;
                    break;
                }
            }

            if (GPUTemperature < Coordinate_LeftButtom_X)
                GPUTemperature = Coordinate_LeftButtom_X;

            for (int i = 0; i < Default_Temperature.Length; i++)
            {
                if ((GPUTemperature >= Default_Temperature[i]) && ((GPUTemperature - Default_Temperature[i]) < ScaleToMargin))
                {
                    if (NewGPUSettingTemp == 0)
                        IsResetGPU = true;
                    else if (NewGPUSettingTemp != GPUTemperature)
                        IsResetGPU = true;
                }

                if (IsResetGPU == true)
                {
                    NewGPUSettingTemp = GPUTemperature;
                    Array_GPU_Num = i;
                    break;
                }
            }

            // The SYS sensor is followed only on three-fan models. Otherwise IsResetSYS stays
            // false and Array_SYS_Num keeps its last value.
            if (IsSupport3Fan == true)
            {
                if (SysTemperature < Coordinate_LeftButtom_X)
                    SysTemperature = Coordinate_LeftButtom_X;

                for (int i = 0; i < Default_Temperature.Length; i++)
                {
                    if ((SysTemperature >= Default_Temperature[i]) && ((SysTemperature - Default_Temperature[i]) < ScaleToMargin))
                    {
                        if (NewSYSSettingTemp == 0)
                            IsResetSYS = true;
                        else if (NewSYSSettingTemp != SysTemperature)
                            IsResetSYS = true;
                    }

                    if (IsResetSYS == true)
                    {
                        NewSYSSettingTemp = SysTemperature;
                        Array_SYS_Num = i;
                        break;
                    }
                }
            }

            // New*SettingTemp has already been updated at this point, so after a failed firmware
            // call the same speeds are sent again only when a reading changes.
            if ((IsResetCPU == true) || (IsResetGPU == true) || (IsResetSYS == true))
            {
                MyDebug.show(string.Format("New CPU setting temp = {0}", NewCPUSettingTemp));
                MyDebug.show(string.Format("New GPU setting temp = {0}", NewGPUSettingTemp));

                if (IsSupport3Fan == true)
                {
                    MyDebug.show(string.Format("New SYS setting temp = {0}", NewSYSSettingTemp));
                    // The indices come from scanning Default_Temperature, so each percent array
                    // needs at least as many entries as that table. The int percentages are
                    // narrowed to byte.
                    SetFanSpeedWMI((byte)CPUFanPercent[Array_CPU_Num], (byte)GPUFanPercent[Array_GPU_Num], (byte)SYSFanPercent[Array_SYS_Num]);
                }
                else
                {
                    // Two-fan models get 0xFF in the SYS slot, the same value DisableUserDefineFan
                    // sends to all three fans.
                    SetFanSpeedWMI((byte)CPUFanPercent[Array_CPU_Num], (byte)GPUFanPercent[Array_GPU_Num], 0x00FF);
                }
            }
        }

        /// <summary>
        /// From the callers shown, the three values are fan percentages taken from the curves.
        /// Command 0xFB00 with selector 0x0205 carries CPU, GPU and SYS in a2, a3 and a4. On
        /// failure it returns before the closing log line, and nothing is retried.
        /// </summary>
        public void SetFanSpeedWMI(byte CPU_Temp_speed, byte GPU_Temp_speed, byte SYS_Temp_speed)
        {
            MyDebug.show("+++++ SetFanSpeedWMI +++++");

            _WMI.data.clear();
            _WMI.data.a0 = 0xFB00;
            _WMI.data.a1 = 0x0205;
            _WMI.data.a2 = CPU_Temp_speed;
            _WMI.data.a3 = GPU_Temp_speed;
            _WMI.data.a4 = SYS_Temp_speed;
            MyDebug.show(string.Format("New CPU speed = {0}", (int)CPU_Temp_speed));
            MyDebug.show(string.Format("New GPU speed = {0}", (int)GPU_Temp_speed));
            MyDebug.show(string.Format("New SYS speed = {0}", (int)SYS_Temp_speed));

            if (_WMI.ACPIPerformSMI() == false)
                return;

            MyDebug.show("----- SetFanSpeedWMI -----");
        }

        /// <summary>
        /// Shows the newly chosen mode with the CPU curve (type 0). If that mode is not the one
        /// stored in FANCONTROL_SELECT, the active custom curve is switched off, so browsing
        /// another mode stops custom control.
        /// </summary>
        private void Combo_UserFanMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ShowUserDefineFan sets combo_UserFanType back to 0. If the type was different, this
            // raises Combo_UserFanType_SelectionChanged, which reloads and redraws a second time.
            ShowUserDefineFan((byte)combo_UserFanMode.SelectedIndex, 0);
            if (combo_UserFanMode.SelectedIndex != (int)GMRegisty.GetRegistry(GMRegisty.REG_MAIN.FANCONTROL_SELECT))
                DisableUserDefineFan();
        }

        /// <summary>
        /// Reloads the current mode's registry data and redraws it for the chosen fan. Type indices
        /// 0, 1 and 2 map to CPU, GPU and SYS, the same mapping DrawFanData uses.
        /// </summary>
        private void Combo_UserFanType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MyDebug.show(string.Format("combo_UserFanType.SelectedIndex = {0}", combo_UserFanType.SelectedIndex));
            ShowUserDefineFan((byte)combo_UserFanMode.SelectedIndex, (byte)combo_UserFanType.SelectedIndex);

            if (combo_UserFanType.SelectedIndex == 0)
                Lable_Fan_Name.Text = "CPU";
            else if (combo_UserFanType.SelectedIndex == 1)
                Lable_Fan_Name.Text = "GPU";
            else if (combo_UserFanType.SelectedIndex == 2)
                Lable_Fan_Name.Text = "SYS";

        }

        /// <summary>
        /// Writes 0 to both registry values, so SetInitialFanControl skips custom control on the
        /// next start. It then sends 0xFF for all three fans and enables the chart for editing
        /// again.
        /// </summary>
        private void DisableUserDefineFan()
        {
            IsUserFanEnabled = false;
            SetFanControlStatus(0);
            SetFanContorlCheckImage(0);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.FANCONTROL_STATUS, 0);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.FANCONTROL_SELECT, 0);
            SetFanSpeedWMI(0xFF, 0xFF, 0xFF);
            chartCanvas_CPU.IsEnabled = true;
        }

        private void Fan_control_save_Click(object sender, RoutedEventArgs e)
        {
            MyDebug.show("Fan_control_save_Click");
            // The selected mode index is the registry slot that ShowUserDefineFan and
            // SetInitialFanControl read back later.
            SaveCombineFanDataToStr((byte)combo_UserFanMode.SelectedIndex);
        }

        private void Fan_control_back_Click(object sender, RoutedEventArgs e)
        {
            TabFive.SelectedItem = TabFive1; /* Set to preset tab */
        }

        /// <summary>
        /// Restarts timer2 if a drag left it stopped, then loads the model's default table, hands
        /// it to the parsing helpers, redraws, and turns custom control off. Default_Fan_SYS is
        /// reassigned only for model code 4, so for other codes the SYS parse uses whatever it held
        /// before.
        /// </summary>
        private void Fan_control_default_Click(object sender, RoutedEventArgs e)
        {
            if (IsStopMonitorTemperature == true)
            {
                IsStopMonitorTemperature = false;
                timer2.Start();
            }

            GetDefaultFanData();
            ParsingUserFanData(Default_Fan);
            if (IsSupport3Fan == true)
                ParsingDefaultSYSFanData(Default_Fan_SYS);

            DrawFanData();
            DisableUserDefineFan();
        }

        /// <summary>
        /// The model code in a2 chooses the default table. Code 5 shares the NLY CPU/GPU table with
        /// code 4 but gets no SYS table, and any unknown code uses the NLXB table. If the call
        /// fails, Default_Fan keeps its previous value.
        /// </summary>
        public void GetDefaultFanData()
        {
            _WMI.data.clear();
            _WMI.data.a0 = 0xFA00;
            _WMI.data.a1 = 0x0205;
            if (_WMI.ACPIPerformSMI() == false)
                return;

            switch (_WMI.data.a2)
            {
                case 1:
                    Default_Fan = NLXB_default_Fan;
                    break;
                case 2:
                    Default_Fan = NLZD_default_Fan;
                    break;
                case 3:
                    Default_Fan = NLZE_default_Fan;
                    break;
                case 4:
                    Default_Fan = NLY_default_Fan;
                    Default_Fan_SYS = NLY_default_Fan_sys;
                    break;
                case 5:
                    Default_Fan = NLY_default_Fan;
                    break;
                default:
                    Default_Fan = NLXB_default_Fan;
                    break;
            }
        }

        /// <summary>
        /// Switches to the custom tab and the three-fan or two-fan status page, reloads the mode's
        /// strings from registry slots FanMode and FanMode + 3, syncs both combo boxes, and
        /// redraws. Setting SelectedIndex to the value it already has raises no SelectionChanged,
        /// so calls from the combo handlers do not repeat without end.
        /// </summary>
        public void ShowUserDefineFan(byte FanMode, byte FanType)
        {
            TabFive.SelectedItem = TabFanControl; /* Set to custom tab */
            tabControl.SelectedItem = page1_system;
            TabFanStatus.SelectedItem = TabFanStatus_2Fan;
            if (IsSupport3Fan == true)
                TabFanStatus.SelectedItem = TabFanStatus_3Fan;

            string myFanData = GMRegisty.GetUserFanFromRegistry(FanMode);
            MyDebug.show(string.Format("myFanData = {0}", myFanData));
            ParsingUserFanData(myFanData);

            if (IsSupport3Fan == true)
            {
                myFanData = GMRegisty.GetUserFanFromRegistry((byte)(FanMode + 3));
                MyDebug.show(string.Format("myFanData_SYS = {0}", myFanData));
                ParsingUserFanData_SYS(myFanData);
            }

            combo_UserFanMode.SelectedIndex = FanMode;
            combo_UserFanType.SelectedIndex = FanType;

            DrawFanData();
        }

        /// <summary>
        /// All three fan types share chartCanvas_CPU and its point lists. DrawPoint appends to
        /// those lists, so they and the canvas children must be emptied first, or the points would
        /// be doubled. The Count check skips the clearing on the first draw.
        /// </summary>
        public void DrawFanData()
        {
            if (dataPoints_CPU.Count != 0)
            {
                dataPoints_CPU.Clear();
                pointEllipses_CPU.Clear();
                coordinatePoints_CPU.Clear();
                curvePolyline_CPU.Points.Clear();
                chartCanvas_CPU.Children.Clear();
            }

            curvePolyline_CPU.Stroke = Brushes.Orange;
            curvePolyline_CPU.StrokeThickness = 2;

            DrawMainScale(chartCanvas_CPU);
            DrawScale(chartCanvas_CPU);
            DrawScaleLabel(chartCanvas_CPU);

            // Index 0 draws CPUFanPercent, 1 draws GPUFanPercent and 2 draws SYSFanPercent. Any
            // other index leaves only the axes and an empty polyline.
            if (combo_UserFanType.SelectedIndex == 0)
                DrawPoint(chartCanvas_CPU, dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, CPUFanPercent);
            else if (combo_UserFanType.SelectedIndex == 1)
                DrawPoint(chartCanvas_CPU, dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, GPUFanPercent);
            else if (combo_UserFanType.SelectedIndex == 2)
                DrawPoint(chartCanvas_CPU, dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, SYSFanPercent);

            DrawCurve(chartCanvas_CPU, coordinatePoints_CPU, curvePolyline_CPU);
        }

        /// <summary>
        /// Canvas y grows downward, so y = 210 is the chart's baseline and x = 30 its left edge.
        /// The temperature axis runs right to x = 240 and the speed axis runs up to y = 0.
        /// </summary>
        public void DrawMainScale(Canvas chartCanvas)
        {
            //draw temperature line
            Line lineTemp = new Line();
            lineTemp.StrokeEndLineCap = PenLineCap.Triangle;
            lineTemp.StrokeThickness = 2;
            lineTemp.Stroke = Brushes.Orange;
            lineTemp.X1 = 30;
            lineTemp.Y1 = 210;
            lineTemp.X2 = 240;
            lineTemp.Y2 = 210;
            chartCanvas.Children.Add(lineTemp);

            //draw fan speed line
            Line lineFan = new Line();
            lineFan.StrokeEndLineCap = PenLineCap.Triangle;
            lineFan.StrokeThickness = 2;
            lineFan.Stroke = Brushes.Orange;
            lineFan.X1 = 30;
            lineFan.Y1 = 210;
            lineFan.X2 = 30;
            lineFan.Y2 = 0;
            chartCanvas.Children.Add(lineFan);
        }

        /// <summary>
        /// Draws ScaleToMargin vertical grid lines, starting from Coordinate_LeftButtom_X, and the
        /// same number of horizontal lines up from the baseline, each EachApart_pixel apart.
        /// </summary>
        public void DrawScale(Canvas chartCanvas)
        {
            for (int i = 1; i <= ScaleToMargin; i++)
            {
                Line line_x = new Line();

                line_x.StrokeEndLineCap = PenLineCap.Triangle;
                line_x.StrokeThickness = 4;
                line_x.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x5B, 0x5B, 0x5B));
                line_x.X1 = Coordinate_LeftButtom_X + i * EachApart_pixel;
                line_x.Y1 = 210;
                line_x.X2 = line_x.X1;
                line_x.Y2 = 10;
                chartCanvas.Children.Add(line_x);

                Line line_y = new Line();

                line_y.X1 = 30;
                line_y.Y1 = 210 - i * EachApart_pixel;
                line_y.X2 = 230;
                line_y.Y2 = line_y.Y1;
                line_y.StrokeEndLineCap = PenLineCap.Triangle;
                line_y.StrokeThickness = 3;
                line_y.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0x5B, 0x5B, 0x5B));
                chartCanvas.Children.Add(line_y);
            }
        }

        /// <summary>
        /// Both axes get the same labels i * ScaleToMargin, with "%" added on the speed axis; the
        /// -12 and -6 offsets roughly center the text on its line. DrawPoint puts p% at y = 210 -
        /// 2p, so the speed labels line up with the points only when EachApart_pixel is twice
        /// ScaleToMargin. For example, ScaleToMargin 10 with EachApart_pixel 20 puts the "50%" line
        /// at y = 110, where DrawPoint draws 50%.
        /// </summary>
        public void DrawScaleLabel(Canvas chartCanvas)
        {
            for (int i = 1; i <= ScaleToMargin; i++)
            {
                TextBlock textBlock_T = new TextBlock();
                TextBlock textBlock_F = new TextBlock();

                textBlock_T.Foreground = Brushes.White;
                textBlock_T.Text = (i * ScaleToMargin).ToString();
                Canvas.SetLeft(textBlock_T, Coordinate_LeftButtom_X + i * EachApart_pixel - 12);
                Canvas.SetTop(textBlock_T, 215);

                textBlock_F.Foreground = Brushes.White;
                textBlock_F.Text = (i * ScaleToMargin).ToString() + "%";
                Canvas.SetLeft(textBlock_F, -2);
                Canvas.SetTop(textBlock_F, 210 - i * EachApart_pixel - 6);

                chartCanvas.Children.Add(textBlock_T);
                chartCanvas.Children.Add(textBlock_F);
            }

        }

        /// <summary>
        /// Uses the first eight entries of DataFanPercent and places them at fixed x pixels 90 to
        /// 230, in steps of 20. Each y is 210 - 2 × percent, so 0% sits on the baseline and 100% at
        /// y = 10; for example, 40% goes to y = 130.
        /// </summary>
        public void DrawPoint(Canvas chartCanvas, List<System.Windows.Point> dataPoints, PointCollection coordinatePoints, List<Ellipse> pointEllipses, int[] DataFanPercent)
        {
            int[] temperature = { 90, 110, 130, 150, 170, 190, 210, 230 };
            int[] fanspeed = new int[8];

            //initialize dataPoints
            for (int i = 0; i < 8; i++)
            {
                fanspeed[i] = 210 - DataFanPercent[i] * 2;
                dataPoints.Add(new System.Windows.Point(temperature[i], fanspeed[i]));
            }

            for (int i = 0; i < dataPoints.Count; i++)
            {
                Ellipse pointEllipse_new = new Ellipse();
                pointEllipse_new.Fill = Brushes.Orange;
                pointEllipse_new.Width = 8;
                pointEllipse_new.Height = 8;
                pointEllipses.Add(pointEllipse_new);

                // The 8-pixel ellipse is shifted by half its size so that it is centered on the
                // point.
                Canvas.SetLeft(pointEllipses[i], dataPoints[i].X - 4);
                Canvas.SetTop(pointEllipses[i], dataPoints[i].Y - 4);

                // coordinatePoints holds a separate copy of the positions, which the polyline
                // draws. AddCurvePoint keeps it in step with dataPoints.
                coordinatePoints.Add(new System.Windows.Point(dataPoints[i].X, dataPoints[i].Y));
                chartCanvas.Children.Add(pointEllipses[i]);
            }
        }

        /// <summary>
        /// The polyline takes this PointCollection instance itself, so later edits to
        /// coordinatePoints by AddCurvePoint move the line without another DrawCurve call.
        /// </summary>
        public void DrawCurve(Canvas chartCanvas, PointCollection coordinatePoints, Polyline curvePolyline)
        {
            curvePolyline.Points = coordinatePoints;
            chartCanvas.Children.Add(curvePolyline);
        }

        /// <summary>
        /// Sets the point at x_point to y_point and keeps the curve from falling as temperature
        /// rises; a smaller y means a faster fan. Points to the left that are faster than the new
        /// value are slowed to it, and points to the right that are slower are raised to it. For
        /// example, putting 50% (y 110) at x 150 turns a 60% point (y 90) at x 130 and a 40% point
        /// (y 130) at x 170 both into y 110. No point is ever added.
        /// </summary>
        public void AddCurvePoint(List<System.Windows.Point> dataPoints, PointCollection coordinatePoints, List<Ellipse> pointEllipses, double x_point, double y_point)
        {
            MyDebug.show(string.Format("New : X={0} Y={1}", x_point, y_point));
            for (int i = 0; i < dataPoints.Count; i++)
            {
                MyDebug.show(string.Format("Before {0} X={1} Y={2}", i, dataPoints[i].X, dataPoints[i].Y));
                if (dataPoints[i].X < x_point)
                {
                    if (dataPoints[i].Y < y_point)
                    {
                        dataPoints[i] = new System.Windows.Point(dataPoints[i].X, y_point);
                    }
                }

                if (dataPoints[i].X == x_point)
                {
                    dataPoints[i] = new System.Windows.Point(x_point, y_point);
                }
                else if (dataPoints[i].X > x_point)
                {
                    if (dataPoints[i].Y > y_point)
                    {
                        dataPoints[i] = new System.Windows.Point(dataPoints[i].X, y_point);
                    }
                }

                MyDebug.show(string.Format("After {0} X={1} Y={2}", i, dataPoints[i].X, dataPoints[i].Y));
                coordinatePoints[i] = new System.Windows.Point(dataPoints[i].X, dataPoints[i].Y);
                Canvas.SetLeft(pointEllipses[i], dataPoints[i].X - 4);
                Canvas.SetTop(pointEllipses[i], dataPoints[i].Y - 4);
            }
        }

        /// <summary>
        /// Only a left press starts a drag. IsCPUMouseClick lets MouseMove edit points, and
        /// IsStopMonitorTemperature records that timer2 was stopped and must be restarted.
        /// </summary>
        public void chartCanvas_CPU_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MyDebug.show("+++++++++ chartCanvas_MouseDown +++++++++");
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                IsCPUMouseClick = true;
                timer2.Stop();
                IsStopMonitorTemperature = true;
                MyDebug.show("--------- chartCanvas_MouseDown ---------");
            }
        }

        /// <summary>
        /// Points change only while the left button is held and the press began on the canvas. Each
        /// position is snapped by AdjustPointPostion before it is applied.
        /// </summary>
        private void ChartCanvas_CPU_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (IsCPUMouseClick == true)
                {
                    pos = e.GetPosition(this.chartCanvas_CPU);
                    MyDebug.show(string.Format("X={0}, Y={1}", pos.X.ToString(), pos.Y.ToString()));

                    if (AdjustPointPostion(dataPoints_CPU, pos.X, pos.Y, combo_UserFanType.SelectedIndex == 0))
                        AddCurvePoint(dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, New_x_point, New_y_point);

                    // Moving above y = 11, just past the 100% line at y = 10, restarts timer2 even
                    // though the drag goes on.
                    if (pos.Y < 11 && IsStopMonitorTemperature == true)
                    {
                        MyDebug.show("========= ChartCanvas_MouseMove out range =========");
                        IsStopMonitorTemperature = false;
                        timer2.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the release position once more when it ends a drag, and restarts timer2 if a
        /// drag stopped it.
        /// </summary>
        private void ChartCanvas_CPU_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            MyDebug.show("+++++++++ ChartCanvas_MouseUp +++++++++");
            // Only a drag that began with a press on the canvas moves a point.
            bool IsDragEnd = IsCPUMouseClick;
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
            {
                IsCPUMouseClick = false;
            }

            if (IsStopMonitorTemperature == true)
            {
                IsStopMonitorTemperature = false;
                timer2.Start();
            }

            pos = e.GetPosition(this.chartCanvas_CPU);
            MyDebug.show(string.Format("X={0}, Y={1}", pos.X.ToString(), pos.Y.ToString()));
            if (IsDragEnd && AdjustPointPostion(dataPoints_CPU, pos.X, pos.Y, combo_UserFanType.SelectedIndex == 0))
                AddCurvePoint(dataPoints_CPU, coordinatePoints_CPU, pointEllipses_CPU, New_x_point, New_y_point);

            MyDebug.show("--------- ChartCanvas_MouseUp ---------");
        }

        /// <summary>
        /// Snaps x to a standard_x_point within ±3 pixels: if one is 150, x 152.5 snaps and x 154
        /// does not. It keeps y unchanged if y lies between two neighbouring standard_y_point
        /// entries, then clamps y to Default_CPU_Fan_Y, or to Default_GPU_Fan_Y or Default_SYS_Fan_Y
        /// for the selected fan type, at that index, so a point cannot go slower than the default
        /// there. The results go to New_x_point and New_y_point, and it returns true only when both
        /// are nonzero.
        /// </summary>
        public bool AdjustPointPostion(List<System.Windows.Point> dataPoints, double x_point, double y_point, bool IsCPU)
        {
            int pointIndex = 0;
            int i = 0;
            for (i = 0; i < dataPoints.Count; i++)
            {
                MyDebug.show(string.Format("Original {0} X={1} Y={2}", i, dataPoints[i].X, dataPoints[i].Y));
            }

            New_x_point = 0.0;
            New_y_point = 0.0;

            // If more than one entry is within range, the last one found wins.
            for (i = 0; i < standard_x_point.Length; i++)
            {
                if ((x_point <= standard_x_point[i] + 3) && (x_point >= standard_x_point[i] - 3))
                {
                    New_x_point = standard_x_point[i];
                    pointIndex = i;
                }
            }

            // The test can match only where standard_y_point[i] >= standard_y_point[i + 1].
            for (i = 0; i < standard_y_point.Length - 1; i++)
            {
                if ((y_point <= standard_y_point[i]) && (y_point >= standard_y_point[i + 1]))
                {
                    New_y_point = y_point;
                    if (IsCPU == true)
                    {
                        if (New_y_point > Default_CPU_Fan_Y[pointIndex])
                            New_y_point = Default_CPU_Fan_Y[pointIndex];
                    }
                    else
                    {
                        // The system fan (type 2) has a factory curve of its own.
                        int[] Default_Fan_Y = (combo_UserFanType.SelectedIndex == 2) ? Default_SYS_Fan_Y : Default_GPU_Fan_Y;
                        if (New_y_point > Default_Fan_Y[pointIndex])
                            New_y_point = Default_Fan_Y[pointIndex];
                    }
                }
            }

            MyDebug.show(string.Format("New : X={0} Y={1}", New_x_point, New_y_point));
            if ((New_x_point != 0) && (New_y_point != 0))
                return true;
            else
                return false;
        }
    }
}
