// Stand-in for the charting base com.ixnerel.chart2dnetcf, which is not in this project: the
// coordinate systems that map physical (world) units onto a view's pixels and draw paths in them,
// written from the calls com.ixnerel.rtgraphnetcf makes.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnetcf
{
    /// <summary>
    /// The device side of a coordinate system: the whole graph area in pixels, which the view sets
    /// before each paint, and the plot area inside it.
    /// </summary>
    public class WorkingCoordinates
    {
        internal RectangleF graphArea;

        /// <summary>
        /// The plot area as a normalized rectangle inside the graph area.
        /// </summary>
        public Rectangle2D GraphBorderFrame { get; set; } = new Rectangle2D(0.1, 0.1, 0.8, 0.8);

        protected internal RectangleF PlotArea => new RectangleF(
            graphArea.X + (float)GraphBorderFrame.X * graphArea.Width, graphArea.Y + (float)GraphBorderFrame.Y * graphArea.Height,
            (float)GraphBorderFrame.Width * graphArea.Width, (float)GraphBorderFrame.Height * graphArea.Height);
    }

    /// <summary>
    /// Position types: 0 device pixels (y down), 1 physical units, 2 polar (radius, angle in
    /// radians) about the physical origin, 3 normalized over the graph area (y down). The physical
    /// mapping is linear over the plot area with y up; other systems override it.
    /// </summary>
    public class PhysicalCoordinates : WorkingCoordinates
    {
        ChartAttribute currentAttributes = new ChartAttribute();
        internal GraphObj drawingObject;

        public double ScaleStartX { get; private set; }
        public double ScaleStartY { get; private set; }
        public double ScaleStopX { get; private set; } = 1;
        public double ScaleStopY { get; private set; } = 1;

        public void SetCoordinateBounds(double minx, double miny, double maxx, double maxy)
        {
            ScaleStartX = minx;
            ScaleStartY = miny;
            ScaleStopX = maxx;
            ScaleStopY = maxy;
        }

        public double GetGraphAspectRatio() => PlotArea.Height / PlotArea.Width;

        protected virtual void PhysicalToDevice(ref double x, ref double y)
        {
            RectangleF p = PlotArea;
            x = p.Left + (x - ScaleStartX) / (ScaleStopX - ScaleStartX) * p.Width;
            y = p.Bottom - (y - ScaleStartY) / (ScaleStopY - ScaleStartY) * p.Height;
        }

        protected virtual void DeviceToPhysical(ref double x, ref double y)
        {
            RectangleF p = PlotArea;
            x = ScaleStartX + (x - p.Left) / p.Width * (ScaleStopX - ScaleStartX);
            y = ScaleStartY + (p.Bottom - y) / p.Height * (ScaleStopY - ScaleStartY);
        }

        /// <summary>
        /// Converts src from srcType to destType into dest, which may be src itself.
        /// </summary>
        public void ConvertCoord(Point2D dest, int destType, Point2D src, int srcType)
        {
            double x = src.X, y = src.Y, t = x;
            if (srcType == 2)
            {
                x = t * Math.Cos(src.Y);
                y = t * Math.Sin(src.Y);
            }
            if (srcType == 1 || srcType == 2)
                PhysicalToDevice(ref x, ref y);
            else if (srcType == 3)
            {
                x = graphArea.X + x * graphArea.Width;
                y = graphArea.Y + y * graphArea.Height;
            }
            if (destType == 1 || destType == 2)
                DeviceToPhysical(ref x, ref y);
            if (destType == 2)
            {
                t = Math.Atan2(y, x);
                x = Math.Sqrt(x * x + y * y);
                y = t;
            }
            else if (destType == 3)
            {
                x = (x - graphArea.X) / graphArea.Width;
                y = (y - graphArea.Y) / graphArea.Height;
            }
            dest.SetLocation(x, y);
        }

        public Point2D ConvertCoord(int destType, Point2D src, int srcType)
        {
            Point2D dest = new Point2D();
            ConvertCoord(dest, destType, src, srcType);
            return dest;
        }

        /// <summary>
        /// Signed: a physical height, which points up, comes out negative in device units.
        /// </summary>
        public Dimension ConvertDimension(int destType, Dimension src, int srcType)
        {
            Point2D origin = ConvertCoord(destType, new Point2D(0, 0), srcType);
            Point2D corner = ConvertCoord(destType, new Point2D(src.Width, src.Height), srcType);
            return new Dimension(corner.X - origin.X, corner.Y - origin.Y);
        }

        /// <summary>
        /// Converts both corners of src; dest gets a rectangle of non-negative size.
        /// </summary>
        public void ConvertRect(Rectangle2D dest, int destType, Rectangle2D src, int srcType)
        {
            Point2D a = ConvertCoord(destType, new Point2D(src.X, src.Y), srcType);
            Point2D b = ConvertCoord(destType, new Point2D(src.X + src.Width, src.Y + src.Height), srcType);
            dest.Copy(new Rectangle2D(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y)));
        }

        public void SetCurrentAttributes(ChartAttribute attrib) => currentAttributes = attrib;

        /// <summary>
        /// Fills the path in the current fill colour while FillFlag is set, outlines it in the
        /// current line colour, width and dash, and records it for the hit test of the object
        /// being drawn.
        /// </summary>
        public void DrawFillPath(Graphics g, GraphicsPath path)
        {
            if (path.PointCount == 0)
                return;
            if (currentAttributes.FillFlag)
            {
                using (Brush brush = new SolidBrush(currentAttributes.FillColor))
                    g.FillPath(brush, path);
            }
            if (currentAttributes.LineWidth > 0)
            {
                using (Pen pen = new Pen(currentAttributes.PrimaryColor, (float)currentAttributes.LineWidth) { DashStyle = currentAttributes.LineStyle })
                    g.DrawPath(pen, path);
            }
            drawingObject?.BoundingBox.AddPath(path, false);
        }

        /// <summary>
        /// Adds a rectangle given in physical units; the width or height may be negative.
        /// </summary>
        public void WRectangle(GraphicsPath path, double x, double y, double w, double h) => WRoundedRectangle(path, x, y, w, h, 0);

        /// <summary>
        /// As WRectangle, with corners rounded by a radius in pixels.
        /// </summary>
        public void WRoundedRectangle(GraphicsPath path, double x, double y, double w, double h, double radius)
        {
            Rectangle2D r = new Rectangle2D(x, y, w, h);
            ConvertRect(r, 0, r, 1);
            RectangleF d = r.ToRectangleF();
            float dia = (float)Math.Min(2 * radius, Math.Min(d.Width, d.Height));
            if (dia <= 0)
            {
                path.AddRectangle(d);
                return;
            }
            path.AddArc(d.Left, d.Top, dia, dia, 180, 90);
            path.AddArc(d.Right - dia, d.Top, dia, dia, 270, 90);
            path.AddArc(d.Right - dia, d.Bottom - dia, dia, dia, 0, 90);
            path.AddArc(d.Left, d.Bottom - dia, dia, dia, 90, 90);
            path.CloseFigure();
        }
    }

    public class CartesianCoordinates : PhysicalCoordinates
    {
        public CartesianCoordinates(double minx, double miny, double maxx, double maxy)
        {
            SetCoordinateBounds(minx, miny, maxx, maxy);
        }
    }
}
