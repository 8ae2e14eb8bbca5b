using System;
using System.Drawing;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// Coordinate system of a dial. Physical units are centred on the dial, y up, with one unit
    /// being half the plot width on both axes, so the dial stays round; the dial centre sits at
    /// (centerX, centerY) from the middle of the plot area. Position type 2 is polar (radius,
    /// radians) about the centre. Values map to angles from StartArcAngle over ArcExtent degrees,
    /// clockwise unless arcDirection is set.
    /// </summary>
    public class RTMeterCoordinates : PhysicalCoordinates
    {
        internal double startArcAngle;
        internal double arcExtent;
        internal double startArcScale;
        internal double endArcScale;
        internal bool arcDirection;
        internal double centerX;
        internal double centerY;
        internal double arcRadius;

        public RTMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale,
            bool arcdirection, double centerx, double centery, double arcradius)
        {
            InitMeterCoordinates(startarcangle, arcextent, startarcscale, endarcscale, arcdirection, centerx, centery, arcradius);
        }

        public void InitMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale,
            bool arcdirection, double centerx, double centery, double arcradius)
        {
            startArcAngle = startarcangle;
            arcExtent = arcextent;
            startArcScale = startarcscale;
            endArcScale = endarcscale;
            arcDirection = arcdirection;
            centerX = centerx;
            centerY = centery;
            arcRadius = arcradius;
        }

        /// <summary>
        /// An axis drawn in this frame that follows the indicator (which may still be null).
        /// </summary>
        public RTMeterAxis GetCompatibleAxis(RTMeterIndicator indicator)
        {
            RTMeterAxis axis = new RTMeterAxis();
            axis.ChartObjScale = this;
            axis.MeterIndicator = indicator;
            return axis;
        }

        /// <summary>
        /// Angle of a value, in degrees.
        /// </summary>
        public double ValueToDegrees(double value)
        {
            return startArcAngle - ValueToDegreesW(value - startArcScale);
        }

        /// <summary>
        /// Angle a span of values covers, in degrees, positive when the arc runs clockwise.
        /// </summary>
        public double ValueToDegreesW(double valuespan)
        {
            double degrees = valuespan / (endArcScale - startArcScale) * arcExtent;
            return arcDirection ? -degrees : degrees;
        }

        internal PointF PolarToDevice(double radius, double degrees)
        {
            Point2D p = ConvertCoord(0, new Point2D(radius, ChartSupport.ToRadians(degrees)), 2);
            return new PointF((float)p.X, (float)p.Y);
        }

        internal double PixelsPerUnit
        {
            get { return PlotArea.Width / 2; }
        }

        protected override void PhysicalToDevice(ref double x, ref double y)
        {
            RectangleF p = PlotArea;
            x = p.X + p.Width / 2 + (centerX + x) * PixelsPerUnit;
            y = p.Y + p.Height / 2 - (centerY + y) * PixelsPerUnit;
        }

        protected override void DeviceToPhysical(ref double x, ref double y)
        {
            RectangleF p = PlotArea;
            x = (x - p.X - p.Width / 2) / PixelsPerUnit - centerX;
            y = (p.Y + p.Height / 2 - y) / PixelsPerUnit - centerY;
        }

        public double ArcRadius
        {
            get { return arcRadius; }
        }

        public double StartArcAngle
        {
            get { return startArcAngle; }
        }

        public double ArcExtent
        {
            get { return arcExtent; }
        }

        public double StartArcScale
        {
            get { return startArcScale; }
        }

        public double EndArcScale
        {
            get { return endArcScale; }
        }
    }

    /// <summary>
    /// The scale of a dial: the arc at ArcRadius with radial major and minor ticks, inside the
    /// arc or, with tick direction 2, outside it.
    /// </summary>
    public class RTMeterAxis : Axis
    {
        internal RTMeterIndicator meterIndicator;

        public RTMeterAxisLabels GetCompatibleAxisLabels()
        {
            RTMeterAxisLabels labels = new RTMeterAxisLabels();
            labels.ChartObjScale = ChartObjScale;
            labels.SetBaseAxis(this);
            return labels;
        }

        /// <summary>
        /// Takes the range from the frame's arc scale, then picks the tick steps.
        /// </summary>
        public override void CalcAutoAxis()
        {
            RTMeterCoordinates frame = (RTMeterCoordinates)ChartObjScale;
            AxisMin = frame.StartArcScale;
            AxisMax = frame.EndArcScale;
            base.CalcAutoAxis();
        }

        /// <summary>
        /// Side of the arc the ticks and labels go to: -1 inside, 1 outside.
        /// </summary>
        internal static double Side(int dir)
        {
            return dir == 2 ? 1 : -1;
        }

        public override void Draw(Graphics g2)
        {
            RTMeterCoordinates frame = (RTMeterCoordinates)ChartObjScale;
            double r = frame.ArcRadius;
            double start = frame.ValueToDegrees(AxisMin), end = frame.ValueToDegrees(AxisMax);
            PointF[] arc = new PointF[91];
            for (int i = 0; i <= 90; i++)
                arc[i] = frame.PolarToDevice(r, start + (end - start) * i / 90);
            using (Pen pen = new Pen(LineColor, (float)LineWidth))
                g2.DrawLines(pen, arc);
            int n = (int)Math.Round(Math.Abs(AxisMax - AxisMin) / AxisMinorTickSpacing);
            int minorPerMajor = (int)Math.Round(AxisMajorTickSpacing / AxisMinorTickSpacing);
            for (int i = 0; i <= n; i++)
            {
                bool major = i % minorPerMajor == 0;
                double angle = frame.ValueToDegrees(AxisMin + i * AxisMinorTickSpacing * Math.Sign(AxisMax - AxisMin));
                double tick = r * (1 + Side(GetAxisTickDir()) * (major ? 0.1 : 0.05));
                using (Pen pen = new Pen(LineColor, (float)(major ? MajorTickLineWidth : MinorTickLineWidth)))
                    g2.DrawLine(pen, frame.PolarToDevice(r, angle), frame.PolarToDevice(tick, angle));
            }
        }

        public RTMeterIndicator MeterIndicator
        {
            get { return meterIndicator; }
            set { meterIndicator = value; }
        }
    }

    /// <summary>
    /// The values at the major ticks of an RTMeterAxis, beyond the ticks on the side set by
    /// SetAxisLabelsDir. On a full circle the end label, which would cover the first, is left out.
    /// </summary>
    public class RTMeterAxisLabels : AxisLabels
    {
        public override void Draw(Graphics g2)
        {
            RTMeterCoordinates frame = (RTMeterCoordinates)ChartObjScale;
            Axis axis = BaseAxis;
            int n = (int)Math.Round(Math.Abs(axis.AxisMax - axis.AxisMin) / axis.AxisMajorTickSpacing);
            double side = RTMeterAxis.Side(AxisLabelsDir);
            using (Brush brush = new SolidBrush(ChartObjAttributes.PrimaryColor))
                for (int i = 0; i <= n; i++)
                {
                    if ((i == 0 && (AxisLabelsEnds & 1) == 0) || (i == n && ((AxisLabelsEnds & 2) == 0 || Math.Abs(frame.ArcExtent) >= 360)))
                        continue;
                    double value = axis.AxisMin + i * axis.AxisMajorTickSpacing * Math.Sign(axis.AxisMax - axis.AxisMin);
                    string label = value.ToString("0.##");
                    SizeF size = g2.MeasureString(label, TextFont);
                    double radius = frame.ArcRadius * (1 + side * 0.12) + side * Math.Max(size.Width, size.Height) / 2 / frame.PixelsPerUnit;
                    PointF p = frame.PolarToDevice(radius, frame.ValueToDegrees(value));
                    g2.DrawString(label, TextFont, brush, p.X - size.Width / 2, p.Y - size.Height / 2);
                }
        }
    }
}
