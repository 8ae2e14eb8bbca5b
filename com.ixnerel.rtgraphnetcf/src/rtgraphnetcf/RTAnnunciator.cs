using System;
using System.Drawing;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// One annunciator cell: a rectangle in physical units, filled in its process variable's
    /// alarm colour while an alarm is active and in its own colour otherwise, raised by a 3D
    /// frame if enabled, with its panel meters inside.
    /// </summary>
    public class RTAnnunciator : RTSingleValueIndicator
    {
        internal Rectangle2D annunciatorRect;
        internal bool frame3DEnable = true;

        public RTAnnunciator(PhysicalCoordinates transform, RTProcessVar datasource, Rectangle2D rect, ChartAttribute attrib)
        {
            SetChartObjScale(transform);
            SetRTDataSource(datasource);
            annunciatorRect = rect;
            ChartObjAttributes = attrib;
        }

        RectangleF GetCellBox()
        {
            Rectangle2D box = new Rectangle2D();
            ChartObjScale.ConvertRect(box, 0, annunciatorRect, 1);
            return box.ToRectangleF();
        }

        public override void Draw(Graphics g2)
        {
            if (GetChartObjEnable() != RTConstants.ENABLE || ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)
                return;
            PrePlot(g2);
            ChartAttribute attrib = GetAlarmAttributes(primaryChannel, ChartObjAttributes, GetCurrentProcessValue(primaryChannel));
            ThePath.AddRectangle(GetCellBox());
            ChartObjScale.SetCurrentAttributes(attrib);
            ChartObjScale.DrawFillPath(g2, ThePath);
            if (frame3DEnable)
                RT3DFrame.DrawBevel(g2, GetCellBox(), attrib.FillColor, 3);
            DrawRTIndicatorStrings(g2, primaryChannel, annunciatorRect);
        }

        /// <summary>
        /// True when the cell holds the device point.
        /// </summary>
        public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
        {
            bool hit = GetCellBox().Contains((float)testpoint.X, (float)testpoint.Y);
            if (hit)
            {
                np.NearestPointValid = true;
                np.ActualPoint.SetLocation(testpoint);
            }
            return hit;
        }

        public Rectangle2D AnnunciatorRect
        {
            get { return annunciatorRect; }
            set { annunciatorRect = value; }
        }

        public bool Frame3DEnable
        {
            get { return frame3DEnable; }
            set { frame3DEnable = value; }
        }
    }

    /// <summary>
    /// A raised panel over a rectangle in the given position type: filled in the attribute's fill
    /// colour, with a light bevel along the top and left edges and a dark one along the bottom
    /// and right, LineWidth pixels wide.
    /// </summary>
    public class RT3DFrame : GraphObj
    {
        internal Rectangle2D frameRect;

        public RT3DFrame(PhysicalCoordinates transform, Rectangle2D rect, ChartAttribute attrib, int postype)
        {
            SetChartObjScale(transform);
            frameRect = rect;
            ChartObjAttributes = attrib;
            SetPositionType(postype);
        }

        /// <summary>
        /// A darker shade of the colour: R, G and B halved.
        /// </summary>
        public static Color CalcShadowColor(Color c)
        {
            return Color.FromArgb(c.A, c.R / 2, c.G / 2, c.B / 2);
        }

        internal static void DrawBevel(Graphics g2, RectangleF box, Color c, int width)
        {
            Color light = Color.FromArgb(c.A, (c.R + 255) / 2, (c.G + 255) / 2, (c.B + 255) / 2);
            using (Pen lightpen = new Pen(light), darkpen = new Pen(CalcShadowColor(c)))
                for (int i = 0; i < width; i++)
                {
                    float left = box.Left + i, top = box.Top + i, right = box.Right - 1 - i, bottom = box.Bottom - 1 - i;
                    g2.DrawLines(lightpen, new PointF[] { new PointF(left, bottom), new PointF(left, top), new PointF(right, top) });
                    g2.DrawLines(darkpen, new PointF[] { new PointF(right, top), new PointF(right, bottom), new PointF(left, bottom) });
                }
        }

        public override void Draw(Graphics g2)
        {
            Rectangle2D box = new Rectangle2D();
            ChartObjScale.ConvertRect(box, 0, frameRect, GetPositionType());
            using (Brush brush = new SolidBrush(ChartObjAttributes.FillColor))
                g2.FillRectangle(brush, box.ToRectangleF());
            DrawBevel(g2, box.ToRectangleF(), ChartObjAttributes.FillColor, (int)Math.Max(1, ChartObjAttributes.LineWidth));
        }
    }
}
