// Stand-in for the charting base com.ixnerel.chart2dnetcf, which is not in this project: the chart
// objects (graph objects, background, text, symbols, axes) and the double-buffered ChartView that
// draws them in z-order, written from the calls com.ixnerel.rtgraphnetcf makes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace com.ixnerel.chart2dnetcf
{
    public class ChartObj : ICloneable
    {
        public int ChartObjType { get; set; }
        public virtual object Clone() => MemberwiseClone();

        /// <summary>
        /// Returns the code passed in: this level finds nothing wrong.
        /// </summary>
        public virtual int ErrorCheck(int nerror) => nerror;

        public void Copy(ChartObj source)
        {
            if (source != null)
                ChartObjType = source.ChartObjType;
        }
    }

    /// <summary>
    /// An object drawn in a coordinate system, with attributes, enable flag (1 is on), z-order
    /// and a location in one of the position types of PhysicalCoordinates (physical by default).
    /// </summary>
    public class GraphObj : ChartObj
    {
        Point2D location = new Point2D();

        public PhysicalCoordinates ChartObjScale { get; set; }
        public ChartAttribute ChartObjAttributes { get; set; } = new ChartAttribute();
        public int ChartObjEnable { get; set; } = 1;
        public int ChartObjClipping { get; set; }
        public int ZOrder { get; set; }
        public int PositionType { get; set; } = 1;
        public int MoveableType { get; set; }
        public double ResizeMultiplier { get; set; } = 1;
        public GraphicsPath ThePath { get; set; } = new GraphicsPath();

        /// <summary>
        /// What the object drew, in device pixels, for DefaultCheckIntersection.
        /// </summary>
        public GraphicsPath BoundingBox { get; } = new GraphicsPath();

        public void SetChartObjScale(PhysicalCoordinates transform) => ChartObjScale = transform;
        public PhysicalCoordinates GetChartObjScale() => ChartObjScale;
        public void SetChartObjAttributes(ChartAttribute attrib) => ChartObjAttributes = attrib;
        public ChartAttribute GetChartObjAttributes() => ChartObjAttributes;
        public void SetChartObjEnable(int enable) => ChartObjEnable = enable;
        public int GetChartObjEnable() => ChartObjEnable;
        public void SetChartObjClipping(int clipping) => ChartObjClipping = clipping;
        public void SetPositionType(int postype) => PositionType = postype;
        public int GetPositionType() => PositionType;
        public void SetResizeMultiplier(double multiplier) => ResizeMultiplier = multiplier;
        public void SetLocation(double x, double y) => location.SetLocation(x, y);
        public Point2D GetLocation() => location;

        public void SetLocation(double x, double y, int postype)
        {
            location.SetLocation(x, y);
            PositionType = postype;
        }

        /// <summary>
        /// Starts a draw: an empty ThePath (made again if it was set to null) and BoundingBox,
        /// and the clip to the plot area that ChartObjClipping asks for (3 asks it only for a
        /// physical position type).
        /// </summary>
        public void PrePlot(Graphics g)
        {
            if (ThePath == null)
                ThePath = new GraphicsPath();
            ThePath.Reset();
            BoundingBox.Reset();
            if (ChartObjScale != null)
            {
                ChartObjScale.drawingObject = this;
                if (ChartObjClipping != 0 && (ChartObjClipping != 3 || PositionType == 1))
                    g.SetClip(ChartObjScale.PlotArea);
            }
        }

        public virtual void Draw(Graphics g)
        {
        }

        public virtual bool CheckIntersection(Point2D testpoint, NearestPointData np) => false;
        public virtual bool CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData np) => CheckIntersection(testpoint, np);

        /// <summary>
        /// Tests a device point against BoundingBox, whose figures count as a union (a figure
        /// recorded twice must not cancel itself out).
        /// </summary>
        public bool DefaultCheckIntersection(Point2D testpoint, NearestPointData np)
        {
            BoundingBox.FillMode = FillMode.Winding;
            bool hit = BoundingBox.IsVisible((float)testpoint.X, (float)testpoint.Y);
            if (hit && np != null)
            {
                np.NearestPointValid = true;
                np.NearestPoint.SetLocation(testpoint);
                np.ActualPoint.SetLocation(testpoint);
            }
            return hit;
        }

        public static Font GetDefaultChartFont() => new Font("Microsoft Sans Serif", 8);

        public void Copy(GraphObj source)
        {
            if (source == null)
                return;
            base.Copy(source);
            ChartObjScale = source.ChartObjScale;
            ChartObjAttributes = (ChartAttribute)source.ChartObjAttributes.Clone();
            ChartObjEnable = source.ChartObjEnable;
            ChartObjClipping = source.ChartObjClipping;
            ZOrder = source.ZOrder;
            PositionType = source.PositionType;
            MoveableType = source.MoveableType;
            ResizeMultiplier = source.ResizeMultiplier;
            location = new Point2D(source.location.X, source.location.Y);
        }
    }

    /// <summary>
    /// Fills the whole graph area (type 0) or the plot area (type 1).
    /// </summary>
    public class Background : GraphObj
    {
        readonly int backgroundType;

        public Background(PhysicalCoordinates transform, int bgtype, Color color)
        {
            ChartObjScale = transform;
            backgroundType = bgtype;
            ChartObjAttributes = new ChartAttribute(color, 1, DashStyle.Solid, color);
        }

        public override void Draw(Graphics g)
        {
            using (Brush brush = new SolidBrush(ChartObjAttributes.FillColor))
                g.FillRectangle(brush, backgroundType == 0 ? ChartObjScale.graphArea : ChartObjScale.PlotArea);
        }
    }

    /// <summary>
    /// Text settings: font, text colour (LineColor), justification about the anchor and an
    /// optional box behind the text in the object's attributes.
    /// </summary>
    public class ChartText : GraphObj
    {
        public const int LEFT = 0, BOTTOM = 0, CENTER = 1, RIGHT = 2, TOP = 2;

        public string TextString { get; set; } = "";
        public Font TextFont { get; set; } = GetDefaultChartFont();
        public Color LineColor { get; set; } = Color.Black;
        public bool TextBgMode { get; set; }
        public int XJust { get; set; }
        public int YJust { get; set; }

        /// <summary>
        /// Draws text justified about the device point (x, y), on a box filled in boxColor when
        /// TextBgMode is set, and returns the box, which leaves 3 pixels around the text.
        /// </summary>
        public RectangleF DrawText(Graphics g, string text, double x, double y, int xjust, int yjust, Color textColor, Color boxColor)
        {
            SizeF size = g.MeasureString(text, TextFont) + new SizeF(6, 6);
            RectangleF box = new RectangleF((float)x - size.Width * xjust / 2, (float)y - size.Height * (2 - yjust) / 2, size.Width, size.Height);
            if (TextBgMode)
            {
                using (Brush brush = new SolidBrush(boxColor))
                    g.FillRectangle(brush, box);
                using (Pen pen = new Pen(ChartObjAttributes.PrimaryColor, (float)ChartObjAttributes.LineWidth))
                    g.DrawRectangle(pen, box.X, box.Y, box.Width, box.Height);
            }
            using (Brush brush = new SolidBrush(textColor))
                g.DrawString(text, TextFont, brush, box.X + 3, box.Y + 3);
            return box;
        }
    }

    public class NumericLabel : ChartText
    {
        public int DecimalPos { get; set; }
    }

    public class ChartTitle : ChartText
    {
    }

    /// <summary>
    /// A marker SymbolSize pixels across centred on its location: symbol 11 is a circle, any
    /// other number a square turned by SymbolRotation degrees.
    /// </summary>
    public class ChartSymbol : GraphObj
    {
        readonly int symbolNumber;

        public ChartSymbol()
        {
        }

        public ChartSymbol(PhysicalCoordinates transform, int symbolnum, ChartAttribute attrib)
        {
            ChartObjScale = transform;
            symbolNumber = symbolnum;
            ChartObjAttributes = attrib;
        }

        public double SymbolSize
        {
            get { return ChartObjAttributes.SymbolSize; }
            set { ChartObjAttributes.SymbolSize = value; }
        }

        public double SymbolRotation { get; set; }
        public void SetSymbolSize(double size) => SymbolSize = size;

        public override void Draw(Graphics g)
        {
            if (ChartObjEnable != 1)
                return;
            PrePlot(g);
            Point2D p = ChartObjScale.ConvertCoord(0, GetLocation(), PositionType);
            float s = (float)Math.Abs(SymbolSize * ResizeMultiplier);
            RectangleF r = new RectangleF(-s / 2, -s / 2, s, s);
            if (symbolNumber == 11)
                ThePath.AddEllipse(r);
            else
                ThePath.AddRectangle(r);
            using (Matrix m = new Matrix())
            {
                m.Translate((float)p.X, (float)p.Y);
                m.Rotate(-(float)SymbolRotation);
                ThePath.Transform(m);
            }
            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            ChartObjScale.DrawFillPath(g, ThePath);
        }
    }

    /// <summary>
    /// Axis settings and the tick steps over AxisMin..AxisMax; a subclass draws it.
    /// </summary>
    public class Axis : GraphObj
    {
        int axisTickDir = 1;

        public double LineWidth { get; set; } = 1;
        public double MajorTickLineWidth { get; set; } = 1;
        public double MinorTickLineWidth { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Black;
        public double AxisMin { get; set; }
        public double AxisMax { get; set; } = 1;
        public double AxisMajorTickSpacing { get; private set; } = 0.1;
        public double AxisMinorTickSpacing { get; private set; } = 0.02;
        public void SetAxisTickDir(int dir) => axisTickDir = dir;
        public int GetAxisTickDir() => axisTickDir;

        /// <summary>
        /// Picks 1, 2 or 5 times a power of ten as the major step, giving about ten intervals,
        /// and a fifth of it as the minor step.
        /// </summary>
        public virtual void CalcAutoAxis()
        {
            double rough = Math.Abs(AxisMax - AxisMin) / 10;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            double n = rough / magnitude;
            AxisMajorTickSpacing = magnitude * (n <= 1 ? 1 : n <= 2 ? 2 : n <= 5 ? 5 : 10);
            AxisMinorTickSpacing = AxisMajorTickSpacing / 5;
        }
    }

    /// <summary>
    /// Settings of the labels at the major ticks of BaseAxis; a subclass draws them.
    /// </summary>
    public class AxisLabels : GraphObj
    {
        public Font TextFont { get; private set; } = GetDefaultChartFont();
        public int AxisLabelsDir { get; private set; } = 1;
        public int OverlapLabelMode { get; set; }

        /// <summary>
        /// Bit 1 keeps the label at the start of the axis, bit 2 the one at its end.
        /// </summary>
        public int AxisLabelsEnds { get; set; } = 3;

        public Axis BaseAxis { get; private set; }
        public void SetTextFont(Font font) => TextFont = font;
        public void SetAxisLabelsDir(int dir) => AxisLabelsDir = dir;
        public void SetBaseAxis(Axis axis) => BaseAxis = axis;
    }

    /// <summary>
    /// A double-buffered control that draws its graph objects.
    /// </summary>
    public class ChartView : UserControl
    {
        readonly List<GraphObj> chartObjects = new List<GraphObj>();

        public ChartView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public void AddChartObject(GraphObj obj) => chartObjects.Add(obj);
        public void ResetChartObjectList() => chartObjects.Clear();
        public void UpdateDraw() => Invalidate();
        public void SetMinimumSize(Size size) => MinimumSize = size;

        /// <summary>
        /// Nothing is prepared ahead of a paint here: Draw does all the work.
        /// </summary>
        public void PreRender()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Fits each object's coordinate system to the client area and draws the enabled
        /// objects, lowest ZOrder first (in the order added where equal), each with its own clip.
        /// </summary>
        public virtual void Draw(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (GraphObj obj in chartObjects.OrderBy(o => o.ZOrder))
            {
                if (obj.ChartObjScale != null)
                    obj.ChartObjScale.graphArea = ClientRectangle;
                if (obj.ChartObjEnable == 1)
                {
                    GraphicsState state = g.Save();
                    obj.Draw(g);
                    g.Restore(state);
                }
            }
        }
    }
}
