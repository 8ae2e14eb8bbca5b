using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// A dial indicator drawn as a needle at the angle of the clamped value: from NeedleOverhang
    /// behind the centre out to NeedleLength, both in frame radius units.
    /// </summary>
    public class RTMeterNeedleIndicator : RTMeterIndicator
    {
        internal double needleLength = 1.0;
        internal double needleOverhang;
        /// <summary>
        /// Half the needle's width at the centre, in frame radius units.
        /// </summary>
        internal double needleHalfWidth = 0.04;

        public RTMeterNeedleIndicator(RTMeterCoordinates frame, RTProcessVar datasource)
        {
            InitRTMeterIndicator(frame, datasource, new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.Black));
        }

        public override void Draw(Graphics g2)
        {
            if (GetChartObjEnable() != RTConstants.ENABLE || ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)
                return;
            PrePlot(g2);
            RTMeterCoordinates frame = (RTMeterCoordinates)ChartObjScale;
            double value = GetCurrentProcessValue(primaryChannel);
            double angle = frame.ValueToDegrees(ClampIndicatorPosition(value));
            ThePath.AddPolygon(new PointF[]
            {
                frame.PolarToDevice(needleLength, angle),
                frame.PolarToDevice(needleHalfWidth, angle + 90),
                frame.PolarToDevice(needleOverhang, angle + 180),
                frame.PolarToDevice(needleHalfWidth, angle - 90),
            });
            frame.SetCurrentAttributes(GetAlarmAttributes(primaryChannel, ChartObjAttributes, value));
            frame.DrawFillPath(g2, ThePath);
            DrawRTIndicatorStrings(g2, primaryChannel, new Rectangle2D(-frame.ArcRadius, -frame.ArcRadius, 2 * frame.ArcRadius, 2 * frame.ArcRadius));
        }

        public double NeedleLength
        {
            get { return needleLength; }
            set { needleLength = value; }
        }

        public double NeedleOverhang
        {
            get { return needleOverhang; }
            set { needleOverhang = value; }
        }
    }

    /// <summary>
    /// A dial indicator drawn as a band between 45 and 60 % of the radius, from the start of the
    /// scale to the clamped value; with IndicatorBackgroundEnable the whole band is first drawn
    /// in IndicatorBackground.
    /// </summary>
    public class RTMeterArcIndicator : RTMeterIndicator
    {
        public RTMeterArcIndicator(RTMeterCoordinates frame, RTProcessVar datasource)
        {
            InitRTMeterIndicator(frame, datasource, new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.Black));
        }

        void DrawBand(Graphics g2, RTMeterCoordinates frame, ChartAttribute attrib, double startangle, double endangle)
        {
            PointF[] band = new PointF[92];
            for (int i = 0; i <= 45; i++)
            {
                double angle = startangle + (endangle - startangle) * i / 45;
                band[i] = frame.PolarToDevice(0.6 * frame.ArcRadius, angle);
                band[91 - i] = frame.PolarToDevice(0.45 * frame.ArcRadius, angle);
            }
            ThePath.Reset();
            ThePath.AddPolygon(band);
            frame.SetCurrentAttributes(attrib);
            frame.DrawFillPath(g2, ThePath);
        }

        public override void Draw(Graphics g2)
        {
            if (GetChartObjEnable() != RTConstants.ENABLE || ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)
                return;
            PrePlot(g2);
            RTMeterCoordinates frame = (RTMeterCoordinates)ChartObjScale;
            double value = GetCurrentProcessValue(primaryChannel);
            double start = frame.ValueToDegrees(frame.StartArcScale);
            if (indicatorBackgroundEnable)
                DrawBand(g2, frame, indicatorBackground, start, frame.ValueToDegrees(frame.EndArcScale));
            DrawBand(g2, frame, GetAlarmAttributes(primaryChannel, ChartObjAttributes, value), start, frame.ValueToDegrees(ClampIndicatorPosition(value)));
            DrawRTIndicatorStrings(g2, primaryChannel, new Rectangle2D(-frame.ArcRadius, -frame.ArcRadius, 2 * frame.ArcRadius, 2 * frame.ArcRadius));
        }
    }
}
