// Stand-in for the charting base com.ixnerel.chart2dnetcf, which is not in this project: the
// geometry, attribute and helper types that com.ixnerel.rtgraphnetcf calls, written from its
// callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnetcf
{
    /// <summary>
    /// A point. It is a class, so callers fill one in place.
    /// </summary>
    public class Point2D
    {
        public Point2D()
        {
        }

        public Point2D(double x, double y)
        {
            SetLocation(x, y);
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double GetX() => X;
        public double GetY() => Y;

        public void SetLocation(double x, double y)
        {
            X = x;
            Y = y;
        }

        public void SetLocation(Point2D p) => SetLocation(p.X, p.Y);
    }

    /// <summary>
    /// A width and a height; either may be negative after a conversion that flips an axis.
    /// </summary>
    public class Dimension
    {
        public Dimension(double width, double height)
        {
            SetSize(width, height);
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public void SetSize(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }

    public class Rectangle2D : ICloneable
    {
        public Rectangle2D()
        {
        }

        public Rectangle2D(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rectangle2D(Rectangle2D source) : this(source.X, source.Y, source.Width, source.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double GetX() => X;
        public double GetY() => Y;
        public double GetWidth() => Width;
        public double GetHeight() => Height;
        public void Copy(Rectangle2D source) => (X, Y, Width, Height) = (source.X, source.Y, source.Width, source.Height);
        public object Clone() => new Rectangle2D(this);
        public bool Contains(double x, double y) => x >= X && x <= X + Width && y >= Y && y <= Y + Height;
        public RectangleF ToRectangleF() => new RectangleF((float)X, (float)Y, (float)Width, (float)Height);
    }

    /// <summary>
    /// What a hit test found: the point hit, the test point and the group (channel) index.
    /// </summary>
    public class NearestPointData
    {
        public bool NearestPointValid { get; set; }
        public Point2D NearestPoint { get; } = new Point2D();
        public Point2D ActualPoint { get; } = new Point2D();
        public double NearestPointMinDistance { get; set; }
        public int NearestGroupIndex { get; set; }
        public int NearestPointIndex { get; set; }
    }

    /// <summary>
    /// Line colour (the primary colour), width and dash, fill colour and symbol size of a graph
    /// object. Paths are filled only while FillFlag is set, which the four-value constructor does.
    /// </summary>
    public class ChartAttribute : ICloneable
    {
        public ChartAttribute() : this(Color.Black, 1, DashStyle.Solid, Color.Black)
        {
            FillFlag = false;
        }

        public ChartAttribute(Color lineColor, double lineWidth, DashStyle lineStyle, Color fillColor)
        {
            PrimaryColor = lineColor;
            LineWidth = lineWidth;
            LineStyle = lineStyle;
            FillColor = fillColor;
            FillFlag = true;
        }

        public ChartAttribute(ChartAttribute source) : this(source.PrimaryColor, source.LineWidth, source.LineStyle, source.FillColor)
        {
            FillFlag = source.FillFlag;
            SymbolSize = source.SymbolSize;
        }

        public Color PrimaryColor { get; set; }
        public double LineWidth { get; set; }
        public DashStyle LineStyle { get; set; }
        public Color FillColor { get; set; }
        public bool FillFlag { get; set; }
        public double SymbolSize { get; set; } = 8;
        public Color GetLineColor() => PrimaryColor;
        public void SetLineColor(Color color) => PrimaryColor = color;
        public Color GetFillColor() => FillColor;
        public void SetFillColor(Color color) => FillColor = color;
        public double GetLineWidth() => LineWidth;
        public void SetLineWidth(double width) => LineWidth = width;
        public double GetSymbolSize() => SymbolSize;
        public void SetSymbolSize(double size) => SymbolSize = size;
        public object Clone() => MemberwiseClone();
    }

    public class ChartSupport
    {
        /// <summary>
        /// False for values that are not data: NaN and the infinities.
        /// </summary>
        public static bool BGoodValue(double value) => !double.IsNaN(value) && !double.IsInfinity(value);

        public static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }

    public class CFSupportClasses
    {
        public static Color DefColor(int a, int r, int g, int b) => Color.FromArgb(a, r, g, b);
    }
}
