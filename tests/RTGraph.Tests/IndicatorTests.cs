using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.ixnerel.chart2dnetcf;
using com.ixnerel.rtgraphnetcf;
using Xunit;

namespace RTGraph.Tests
{
    public class IndicatorTests
    {
        static readonly Color Green = Color.FromArgb(0, 128, 0);

        /// <summary>
        /// Draws the view into a bitmap of its size.
        /// </summary>
        static Bitmap Render(ChartView view)
        {
            Bitmap bitmap = new Bitmap(view.Width, view.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                view.Draw(g);
            return bitmap;
        }

        static Color Pixel(Bitmap bitmap, PointF p) => bitmap.GetPixel((int)p.X, (int)p.Y);

        static void AssertColor(Color expected, Color actual) => Assert.Equal(expected.ToArgb(), actual.ToArgb());

        static RTProcessVar ProcessVar(double highLimit)
        {
            RTProcessVar pv = new RTProcessVar("PV", null);
            pv.AddAlarm(new RTAlarm(pv, 2, highLimit, "", "High", 0) { AlarmSymbolColor = Color.Red });
            return pv;
        }

        /// <summary>
        /// A view whose 0..xmax by 0..ymax physical range fills it, y up.
        /// </summary>
        static ChartView View(int width, int height, out CartesianCoordinates scale, double xmax, double ymax)
        {
            scale = new CartesianCoordinates(0, 0, xmax, ymax) { GraphBorderFrame = new Rectangle2D(0, 0, 1, 1) };
            return new ChartView { Size = new Size(width, height) };
        }

        [Fact]
        public void PidOutputFollowsGainsAndErrors()
        {
            // kp 2, ki = 2 * 1 * 0.5 = 1: the integral sums the errors before the current one.
            RTPIDControl pid = new RTPIDControl(10, 0, 2, 0.5, 0, 1, 0);
            Assert.Equal(8, pid.RTCalcPID(6, 10), 6);
            Assert.Equal(12, pid.RTCalcPID(6, 10), 6);
            Assert.Equal(12, pid.RTCalcPID(8, 10), 6);

            // Clamped outputs do not wind up the integral.
            RTPIDControl clamped = new RTPIDControl(10, 0, 2, 0.5, 0, 0, 9, 1000, 1, 0);
            Assert.Equal(8, clamped.RTCalcPID(6, 10), 6);
            Assert.Equal(9, clamped.RTCalcPID(6, 10), 6);
            Assert.Equal(0, clamped.SumError, 6);

            // Velocity form: kp = 2 * (1 + 0.5) = 3 and ki = -2 on the previous error.
            RTPIDControl velocity = new RTPIDControl(10, 0, 2, 0.5, 0, 1, 0) { PIDType = 1 };
            Assert.Equal(12, velocity.RTCalcPID(6, 10), 6);
            Assert.Equal(4, velocity.RTCalcPID(6, 10), 6);
        }

        [Fact]
        public void AlarmGoesActiveAndClearsWithHysteresis()
        {
            RTProcessVar pv = new RTProcessVar("PV", null);
            RTAlarm high = new RTAlarm(pv, 2, 70, "", "High", 5);
            RTAlarm low = new RTAlarm(pv, 1, 20, "", "Low", 5);
            pv.AddAlarm(high);
            pv.AddAlarm(low);
            pv.AddAlarm(null);
            bool[] states = new bool[6];
            double[] values = { 69, 70, 66, double.NaN, 64, 20 };
            for (int i = 0; i < values.Length; i++)
            {
                pv.SetCurrentValue(values[i]);
                states[i] = high.AlarmState;
            }
            Assert.Equal(new[] { false, true, true, true, false, false }, states);
            Assert.True(low.AlarmState);
            Assert.False(low.PrevAlarmState);
        }

        [Fact]
        public void MeterNeedlePointsAtValueInAlarmColour()
        {
            RTAutoMeterIndicator meter = new RTAutoMeterIndicator { Size = new Size(200, 200) };
            RTMeterCoordinates frame = meter.MeterFrame;
            meter.UpdateMeter(30, false);
            Bitmap at30 = Render(meter);
            PointF p30 = frame.ConvertCoord(0, new Point2D(0.45 * frame.ArcRadius, ChartSupport.ToRadians(frame.ValueToDegrees(30))), 2).ToPointF();
            PointF p80 = frame.ConvertCoord(0, new Point2D(0.45 * frame.ArcRadius, ChartSupport.ToRadians(frame.ValueToDegrees(80))), 2).ToPointF();
            AssertColor(Color.Black, Pixel(at30, p30));
            AssertColor(Color.LightBlue, Pixel(at30, p80));

            // 80 is past the meter's high alarm at 70.
            meter.UpdateMeter(80, false);
            Bitmap at80 = Render(meter);
            AssertColor(Color.Red, Pixel(at80, p80));
            AssertColor(Color.LightBlue, Pixel(at80, p30));

            // Built onto another view, the whole meter goes there.
            ChartView other = new ChartView { Size = meter.Size };
            meter.BuildChart(other);
            AssertColor(Color.Red, Pixel(Render(other), p80));
        }

        [Fact]
        public void NewMeterKeepsTheDefaultDataFont()
        {
            Font saved = RTAutoIndicator.DefaultDataValueFont;
            RTAutoIndicator.DefaultDataValueFont = new Font(FontFamily.GenericSerif, 14);
            try
            {
                Assert.Equal(14, new RTAutoMeterIndicator().NumericPanelMeter.NumericTemplate.TextFont.Size);
            }
            finally
            {
                RTAutoIndicator.DefaultDataValueFont = saved;
            }
        }

        [Fact]
        public void MeterAlarmPanelFollowsTheNumericReadout()
        {
            RTAutoMeterIndicator meter = new RTAutoMeterIndicator { Size = new Size(200, 200) };
            meter.NumericPanelMeter.PanelMeterPosition = 100;
            meter.NumericPanelMeter.SetLocation(0.05, 0.1, 3);
            meter.AlarmPanelMeter.PanelMeterPosition = 35;
            meter.UpdateMeter(50, false);
            Render(meter).Dispose();
            // The alarm box hangs below the readout, whose box ends at y 20.
            Bitmap bitmap = Render(meter);
            Assert.NotEqual(Color.LightBlue.ToArgb(), bitmap.GetPixel(17, 28).ToArgb());
        }

        [Fact]
        public void MeterNeedleFollowsAReversedScale()
        {
            RTAutoMeterIndicator meter = new RTAutoMeterIndicator { Size = new Size(200, 200) };
            meter.SetMeterFrame(215, 250, 100, 0, false, 0, -0.25, 0.8);
            meter.UpdateMeter(30, false);
            Bitmap bitmap = Render(meter);
            RTMeterCoordinates frame = meter.MeterFrame;
            Func<double, Color> needleAt = v => Pixel(bitmap, frame.ConvertCoord(0, new Point2D(0.45 * frame.ArcRadius, ChartSupport.ToRadians(frame.ValueToDegrees(v))), 2).ToPointF());
            AssertColor(Color.Black, needleAt(30));
            AssertColor(Color.LightBlue, needleAt(80));
        }

        [Fact]
        public void MeterArcRunsEitherWay()
        {
            RTMeterCoordinates clockwise = new RTMeterCoordinates(180, 180, 0, 100, false, 0, 0, 1);
            RTMeterCoordinates counter = new RTMeterCoordinates(180, 180, 0, 100, true, 0, 0, 1);
            Assert.Equal(new[] { 180.0, 90, 0 }, new[] { 0.0, 50, 100 }.Select(clockwise.ValueToDegrees));
            Assert.Equal(new[] { 180.0, 270, 360 }, new[] { 0.0, 50, 100 }.Select(counter.ValueToDegrees));
        }

        [Fact]
        public void SymbolMeterLightsSymbolsUpToValue()
        {
            RTMeterCoordinates frame = new RTMeterCoordinates(180, 180, 0, 100, false, 0, 0, 0.8) { GraphBorderFrame = new Rectangle2D(0, 0, 1, 1) };
            ChartView view = new ChartView { Size = new Size(200, 200) };
            RTProcessVar pv = new RTProcessVar("PV", null);
            RTMeterSymbolIndicator symbols = new RTMeterSymbolIndicator(frame, pv, 11, 12, new ChartAttribute(Green, 0, DashStyle.Solid, Green))
            {
                SymbolSpacing = 20,
                IndicatorBackgroundEnable = true,
            };
            view.AddChartObject(symbols);
            pv.SetCurrentValue(50);
            Bitmap bitmap = Render(view);
            Func<double, Color> symbolAt = v => Pixel(bitmap, frame.ConvertCoord(0, new Point2D(0.7 * 0.8, ChartSupport.ToRadians(frame.ValueToDegrees(v))), 2).ToPointF());
            AssertColor(Green, symbolAt(0));
            AssertColor(Green, symbolAt(40));
            AssertColor(Color.Black, symbolAt(60));
            AssertColor(Color.Black, symbolAt(100));
        }

        [Fact]
        public void BarsShowValuesInAlarmColours()
        {
            ChartView view = View(100, 200, out CartesianCoordinates scale, 1, 100);
            RTProcessVar pv = ProcessVar(70);
            view.AddChartObject(new RTMultiBarIndicator(scale, new[] { pv }, 0.5, 1, 0,
                new[] { new ChartAttribute(Green, 0, DashStyle.Solid, Green) }, 1, 1));
            pv.SetCurrentValue(60);
            Bitmap bitmap = Render(view);
            AssertColor(Green, bitmap.GetPixel(50, 150));
            AssertColor(Color.Black, bitmap.GetPixel(50, 50));
            pv.SetCurrentValue(80);
            AssertColor(Color.Red, Render(view).GetPixel(50, 150));
        }

        [Fact]
        public void BarPastItsScaleDrawsNothingOutsideItsPlotArea()
        {
            // The plot area is y 40..160 of the 200-pixel-high view.
            CartesianCoordinates scale = new CartesianCoordinates(0, 0, 1, 100) { GraphBorderFrame = new Rectangle2D(0, 0.2, 1, 0.6) };
            ChartView view = new ChartView { Size = new Size(100, 200) };
            RTProcessVar pv = new RTProcessVar("PV", null);
            view.AddChartObject(new RTMultiBarIndicator(scale, new[] { pv }, 0.5, 1, 0,
                new[] { new ChartAttribute(Green, 0, DashStyle.Solid, Green) }, 1, 1));
            foreach (double value in new[] { 150.0, -20.0 })
            {
                pv.SetCurrentValue(value);
                using (Bitmap bitmap = Render(view))
                {
                    if (value > 100)
                        AssertColor(Green, bitmap.GetPixel(50, 45));
                    Assert.Equal(0, bitmap.GetPixel(50, 20).A);
                    Assert.Equal(0, bitmap.GetPixel(50, 180).A);
                }
            }
        }

        [Fact]
        public void LedBarPaintsEachSegmentOnce()
        {
            ChartView view = View(200, 50, out CartesianCoordinates scale, 100, 1);
            RTProcessVar pv = new RTProcessVar("PV", null);
            Color translucent = Color.FromArgb(128, 255, 0, 0);
            view.AddChartObject(new RTMultiBarIndicator(scale, new[] { pv }, 0.5, 1, 0,
                new[] { new ChartAttribute(translucent, 0, DashStyle.Solid, translucent) }, 1, 0)
            {
                IndicatorSubType = RTMultiValueIndicator.MULTI_IND_SEGMENT_ACCUMULATE,
                IndicatorBackgroundEnable = false,
            });
            pv.SetCurrentValue(30);
            Bitmap bitmap = Render(view);
            // Segments of 8 every 10 from the base: 0-8, 10-18 and 20-28 are lit, 30-38 is not.
            Assert.Equal(128, bitmap.GetPixel(30, 25).A);
            Assert.Equal(128, bitmap.GetPixel(50, 25).A);
            Assert.Equal(0, bitmap.GetPixel(70, 25).A);
        }

        [Fact]
        public void LedBarSegmentsKeepToTheOffsetSlot()
        {
            // Slot 0 is moved up by the offset of 1: its bar spans y 1.25 to 1.75, pixel rows 12 to 37.
            ChartView view = View(200, 100, out CartesianCoordinates scale, 100, 2);
            RTProcessVar pv = new RTProcessVar("PV", null);
            view.AddChartObject(new RTMultiBarIndicator(scale, new[] { pv }, 0.5, 1, 0,
                new[] { new ChartAttribute(Green, 0, DashStyle.Solid, Green) }, 1, 0)
            {
                IndicatorSubType = RTMultiValueIndicator.MULTI_IND_SEGMENT_ACCUMULATE,
                IndicatorBackgroundEnable = false,
                BarOffset = 1,
            });
            pv.SetCurrentValue(30);
            Bitmap bitmap = Render(view);
            AssertColor(Green, bitmap.GetPixel(30, 25));
            Assert.Equal(0, bitmap.GetPixel(30, 75).A);
        }

        [Fact]
        public void AnnunciatorCellsLightInAlarmColour()
        {
            ChartView view = View(200, 100, out CartesianCoordinates scale, 1, 1);
            RTProcessVar hot = ProcessVar(50), cold = ProcessVar(50);
            RTMultiValueAnnunciator annunciator = new RTMultiValueAnnunciator(scale, new[] { hot, cold },
                new ChartAttribute(Color.Black, 1, DashStyle.Solid, Green));
            view.AddChartObject(annunciator);
            hot.SetCurrentValue(60);
            cold.SetCurrentValue(10);
            Bitmap bitmap = Render(view);
            AssertColor(Color.Red, bitmap.GetPixel(50, 50));
            AssertColor(Green, bitmap.GetPixel(150, 50));

            NearestPointData np = new NearestPointData();
            Assert.True(annunciator.CalcNearestPoint(new Point2D(150, 50), 0, np));
            Assert.True(np.NearestPointValid);
            Assert.Equal(1, np.NearestGroupIndex);

            view.ResetChartObjectList();
            view.AddChartObject((RTMultiValueAnnunciator)annunciator.Clone());
            AssertColor(Color.Red, Render(view).GetPixel(50, 50));
        }

        [Fact]
        public void ViewerHoldsNewestSamples()
        {
            ChartView view = new ChartView { Size = new Size(400, 100) };
            RTProcessVar first = new RTProcessVar("A", null), second = new RTProcessVar("B", null);
            RTProcessVarViewer columns = new RTProcessVarViewer(view, new Rectangle2D(0, 0, 1, 1), first, 3, 5, 0);
            RTProcessVarViewer rows = new RTProcessVarViewer(view, new Rectangle2D(0, 0, 1, 1), first, 4, 3, 0, 1);
            columns.AddProcessVar(second);
            rows.AddProcessVar(second);
            for (int i = 0; i < 12; i++)
            {
                first.SetCurrentValue(i);
                second.SetCurrentValue(100 + i);
            }
            Assert.Equal(12, columns.DataArray.NumColumns);
            Assert.Equal(new[] { 11.0, 111 }, new[] { columns.DataArray[1][11], columns.DataArray[2][11] });
            Assert.Equal(7, columns.StartCol);
            Assert.Equal(12, rows.DataArray.NumRows);
            Assert.Equal(new[] { 11.0, 111 }, new[] { rows.DataArray[11][1], rows.DataArray[11][2] });
            Assert.Equal(8, rows.StartRow);
            Assert.Equal(new Rectangle(0, 0, 400, 100), columns.Bounds);
        }

        [Fact]
        public void ShapesDrawAndHitWhereTheyAre()
        {
            ChartView view = View(100, 100, out CartesianCoordinates scale, 100, 100);
            RTGenShape ellipse = new RTGenShape(scale, 10, 10, 30, 30, 0, 3, 1) { ChartObjAttributes = new ChartAttribute(Green, 0, DashStyle.Solid, Green) };
            RTRoundedRectangle2D rounded = new RTRoundedRectangle2D(scale, 60, 60, 30, 30, 5, 1) { ChartObjAttributes = new ChartAttribute(Color.Red, 0, DashStyle.Solid, Color.Red) };
            RTSymbol marker = new RTSymbol(scale, 22, new ChartAttribute(Color.Blue, 0, DashStyle.Solid, Color.Blue) { SymbolSize = 4 });
            marker.SetLocation(50, 80);
            view.AddChartObject(ellipse);
            view.AddChartObject(rounded);
            view.AddChartObject(marker);
            Bitmap bitmap = Render(view);
            AssertColor(Green, bitmap.GetPixel(25, 75));
            AssertColor(Color.Red, bitmap.GetPixel(75, 25));
            AssertColor(Color.Blue, bitmap.GetPixel(50, 20));
            Assert.True(ellipse.CheckIntersection(new Point2D(25, 75), new NearestPointData()));
            Assert.False(ellipse.CheckIntersection(new Point2D(75, 25), new NearestPointData()));
            Assert.True(rounded.CheckIntersection(new Point2D(75, 25), new NearestPointData()));
            Assert.True(marker.CheckIntersection(new Point2D(50, 20), new NearestPointData()));
        }

        [Fact]
        public void RoundedShapesRoundTheirCornersInsideThePlotArea()
        {
            ChartView view = View(100, 100, out CartesianCoordinates scale, 100, 100);
            RTGenShape shape = new RTGenShape(scale, 0, 0, 1, 1, 0, 1, 1) { ChartObjAttributes = new ChartAttribute(Green, 0, DashStyle.Solid, Green) };
            shape.SetRoundedRect(10, 10, 80, 80, 30, 1);
            view.AddChartObject(shape);
            Bitmap bitmap = Render(view);
            Assert.Equal(0, bitmap.GetPixel(12, 12).A);
            AssertColor(Green, bitmap.GetPixel(50, 50));

            // The plot area is y 20..80 of the view.
            CartesianCoordinates inner = new CartesianCoordinates(0, 0, 100, 100) { GraphBorderFrame = new Rectangle2D(0, 0.2, 1, 0.6) };
            view.ResetChartObjectList();
            view.AddChartObject(new RTRoundedRectangle2D(inner, 10, -50, 80, 200, 5, 1) { ChartObjAttributes = new ChartAttribute(Color.Red, 0, DashStyle.Solid, Color.Red) });
            bitmap = Render(view);
            AssertColor(Color.Red, bitmap.GetPixel(50, 50));
            Assert.Equal(0, bitmap.GetPixel(50, 10).A);
        }

        [Fact]
        public void ClonedShapesDrawLikeTheirOriginals()
        {
            ChartView view = View(100, 100, out CartesianCoordinates scale, 100, 100);
            RTGenShape ellipse = new RTGenShape(scale, 10, 10, 80, 30, 0, 3, 1)
            {
                ChartObjAttributes = new ChartAttribute(Green, 0, DashStyle.Solid, Green),
                AspectRatioCorrection = 0,
            };
            // A custom marker: the square from (-1, -1) to (-0.2, -0.2), 10 pixels a unit.
            GraphicsPath square = new GraphicsPath();
            square.AddRectangle(new RectangleF(-1, -1, 0.8f, 0.8f));
            RTSymbol marker = new RTSymbol(scale, square, new ChartAttribute(Color.Blue, 0, DashStyle.Solid, Color.Blue) { SymbolSize = 10 });
            marker.SetLocation(50, 30);
            foreach (bool cloned in new[] { false, true })
            {
                view.ResetChartObjectList();
                view.AddChartObject(cloned ? (RTGenShape)ellipse.Clone() : ellipse);
                view.AddChartObject(cloned ? (RTSymbol)marker.Clone() : marker);
                Bitmap bitmap = Render(view);
                // The ellipse keeps its full width, x 10..90 over y 60..90.
                AssertColor(Green, bitmap.GetPixel(20, 75));
                AssertColor(Color.Blue, bitmap.GetPixel(44, 64));
            }
        }

        class PressableButton : RTControlButton
        {
            public PressableButton(int subtype) : base(subtype)
            {
            }

            public void Press() => OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            public void Release() => OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
        }

        [Fact]
        public void ControlButtonTogglesOrActsWhilePressed()
        {
            PressableButton toggle = new PressableButton(0);
            toggle.Press();
            toggle.Release();
            Assert.True(toggle.ButtonChecked);
            AssertColor(RT3DFrame.CalcShadowColor(Color.LightGray), toggle.BackColor);
            toggle.Press();
            Assert.False(toggle.ButtonChecked);
            AssertColor(Color.LightGray, toggle.BackColor);

            PressableButton momentary = new PressableButton(1);
            momentary.Press();
            Assert.True(momentary.ButtonChecked);
            momentary.Release();
            Assert.False(momentary.ButtonChecked);
        }
    }

    static class Point2DExtensions
    {
        public static PointF ToPointF(this Point2D p) => new PointF((float)p.X, (float)p.Y);
    }
}
