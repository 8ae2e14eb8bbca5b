using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnetcf;


namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// Draws a filled marker path at the object's location. Shapes are built in unit coordinates
    /// with the anchor point at the origin, then scaled by the symbol size.
    /// </summary>
    public class RTSymbol : GraphObj
    {
        internal int symbolNumber;
        internal int maxSymbolNum = 12;
        /// <summary>
        /// Unit-size path; null for symbol number 0 and for numbers CalcSymbolShape does not know.
        /// </summary>
        internal GraphicsPath symbolShape;

        private void InitDefaults()
        {
            ChartObjType = 5100;

            // The default clipping behavior for symbols is to clip if the
            // position type is defined in physical coordinates.
            ChartObjClipping = 3;

            // GraphObj.moveableType defaults to moveable pixel position.
            // The string does not have any axes assigned to it so it can't
            // have an axis position.
            MoveableType = 0;
        }

        /// <summary>
        /// RTSymbol required field checking.
        /// <param name="nerror">Input error code.</param>
        /// <returns>Return code: returncode==nerrorif nothingreturnscode!=nerrorif something is not defined.</returns>
        /// </summary>

        public override int ErrorCheck(int nerror)
        {
            return base.ErrorCheck(nerror);
        }

        /// <summary>
        /// Copy method for RTSymbol.
        /// <param name="source">RTSymbol Source object.</param>
        /// </summary>
        public void Copy(RTSymbol source)
        {
            if (source != null)
            {
                base.Copy(source);

                symbolNumber = source.symbolNumber;
                maxSymbolNum = source.maxSymbolNum;
                // The shape is taken from the source, so a copy of a custom shape keeps it.
                symbolShape = source.symbolShape == null ? null : (GraphicsPath)source.symbolShape.Clone();
            }
        }

        /// <summary>
        /// Override ChartObject.Clone
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Clone the elements of the chart grid object.
            RTSymbol temp = new RTSymbol();
            temp.Copy(this);
            return temp;
        }



        /// <summary>
        /// RTSymbol constructor that creates a RTSEntitySymbolDef object with default attribute settings.
        /// </summary>
        public RTSymbol()
        {
            InitDefaults();
        }


        /// <summary>
        /// RTSymbol constructor that creates a RTSEntitySymbolDef object according to the specified attributes.
        /// <param name="transform">Physical coordinate transformation.</param>
        /// <param name="nsymbol">Symbol number. @see RTSymbolID </param>
        /// <param name="attrib">ChartAttribute Atribute.</param>
        /// </summary>
        public RTSymbol(PhysicalCoordinates transform, int nsymbol, ChartAttribute attrib)

        {
            SetChartObjScale(transform);
            InitChartSymbol(nsymbol, attrib);
        }


        /// <summary>
        /// RTSymbol constructor that creates a RTSEntitySymbolDef object according to the specified attributes and shape for non-standard shapes. 
        /// <param name="transform">Physical coordinate transformation.</param>
        /// <param name="symbolshape">Symbol Shape. @see GraphicsPath </param>
        /// <param name="attrib">ChartAttribute Atribute.</param>
        /// </summary>
        public RTSymbol(PhysicalCoordinates transform, GraphicsPath symbolshape, ChartAttribute attrib)
        {
            InitDefaults();
            SetChartObjScale(transform);
            SetSymbolShape(symbolshape);
            ChartObjAttributes = attrib;
        }


        /// <summary>
        /// RTSymbol constructor that creates a RTSEntitySymbolDef object according to the specified attributes.
        /// <param name="transform">Physical coordinate transformation.</param>
        /// </summary>
        public RTSymbol(PhysicalCoordinates transform)
        {
            // symbolNumber stays 0 here, so Draw renders nothing until a symbol number is set.
            InitDefaults();
            SetChartObjScale(transform);
        }


        /// <summary>
        /// Used to initialize a standard symbol.
        /// <param name="nsymbol">Standard symbol number. @see RTSymbolID </param>
        /// <param name="attrib">ChartAttribute specifying symbol attributes such as color, line size, etc.</param>
        /// </summary>
        public void InitChartSymbol(int nsymbol, ChartAttribute attrib)

        {
            // InitDefaults also resets clipping and moveable type, so calling this again undoes
            // earlier changes to them.
            InitDefaults();
            symbolNumber = nsymbol;
            symbolShape = CalcSymbolShape(symbolNumber);
            ChartObjAttributes = attrib;
        }

        /// <summary>
        /// Set size for the symbol.
        /// <param name="size">Symbol size.</param>
        /// </summary>
        public void SetSymbolSize(double size)
        {
            ChartObjAttributes.SetSymbolSize(size);
        }

        /// <summary>
        /// Get the symbol size.
        /// <returns>Symbol size.</returns>
        /// </summary>
        public double GetSymbolSize()
        {
            return (ChartObjAttributes.GetSymbolSize());
        }


        /// <summary>
        /// Creates a display of the symbol on the Graphics display surface.
        /// <param name="g2">Graphic.</param>
        /// </summary>
        private void DrawSymbol(Graphics g2)
        {
            Point2D pos;

            // Get location of symbol in device coordinates.
            pos = ChartObjScale.ConvertCoord(0, GetLocation(), PositionType);

            // Get scale factor for the symbol.
            double s = ChartObjAttributes.GetSymbolSize() * ResizeMultiplier;

            // With the default prepend order, points are scaled first and then translated.
            // Example: size 8 at (100, 50) maps unit point (-1, 0.75) to (92, 56).
            Matrix symbolTransform = new Matrix();
            symbolTransform.Translate((float)pos.GetX(), (float)pos.GetY());
            symbolTransform.Scale((float)s, (float)s);

            // The stored unit shape is cloned so that transforming it does not alter it; otherwise
            // each draw would compound the scale and offset.
            GraphicsPath fillShape = (GraphicsPath)symbolShape.Clone();
            fillShape.Transform(symbolTransform);

            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);

            // Calculate the symbol coordindates.
            BoundingBox.Reset();
            ThePath.AddPath(fillShape, false);
            // The bounding box gets the same transformed path as ThePath, so intersection tests
            // match what is drawn.
            BoundingBox.AddPath(fillShape, false);

            // Draw the symbol on the display surface.
            ChartObjScale.DrawFillPath(g2, ThePath);
        }

        /// <summary>
        /// Get the current symbol number.
        /// <returns>Symbol number. @see RTSymbolID.</returns>
        /// </summary>
        public int GetSymbolNumber()
        {
            return (symbolNumber);
        }

        /// <summary>
        /// Set the symbol number.
        /// <param name="symbol">Symbol number. @see RTSymbolID.</param>
        /// </summary>
        public void SetSymbolNumber(int symbol)
        {
            symbolNumber = symbol;
            symbolShape = CalcSymbolShape(symbolNumber);
        }

        /// <summary>
        /// Get the symbol shape.
        /// <returns>Symbol shape. @see GraphicsPath.</returns>
        /// </summary>
        public GraphicsPath GetSymbolShape()
        {
            return (symbolShape);
        }

        /// <summary>
        /// Set the symbol shape.
        /// <param name="shape">Symbol shape. @see GraphicsPath.</param>
        /// </summary>
        public void SetSymbolShape(GraphicsPath shape)
        {
            symbolShape = shape;
            // 12 marks a custom shape so that Draw's nonzero check passes. 12 is also the standard
            // bottom-high number, so a later SetSymbolNumber(12) replaces this shape with the
            // standard one.
            symbolNumber = 12;
        }

        /// <summary>
        /// RTSymbol draw method for display on the specified Graphics surface. This is the main draw routine.
        /// <param name="g2">Graphics surface.</param>
        /// </summary>
        public override void Draw(Graphics g2)
        {
            if (GetChartObjEnable() != RTConstants.ENABLE) return;

            if (ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR) return;

            // Symbol number 0 means no symbol; nothing is drawn.
            if (symbolNumber != 0)
            {
                PrePlot(g2);
                BoundingBox.Reset();
                DrawSymbol(g2);
                ThePath = null;
            }
        }

        /// <summary>
        /// Unit y maps straight to device y with no flip, so +1 is below the anchor on screen. This
        /// triangle sits left of the anchor, under its level line.
        /// </summary>
        private GraphicsPath GetRTLeftLowAlarmSymbol()
        {

            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, -1, 0);
            gpath.AddLine(-1, 0, -1, 1);
            gpath.CloseFigure();

            return (gpath);

        }

        /// <summary>
        /// Same as the low symbol but above the anchor line (y = -1).
        /// </summary>
        private GraphicsPath GetRTLeftHighAlarmSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, -1, 0);
            gpath.AddLine(-1, 0, -1, -1);
            gpath.CloseFigure();

            return (gpath);
        }

        /// <summary>
        /// Triangle pointing right at the anchor, 1.5 units tall at its back edge.
        /// </summary>
        private GraphicsPath GetRTLeftSetpointSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, -1, 0.75f);
            gpath.AddLine(-1, 0.75f, -1, -0.75f);
            gpath.CloseFigure();

            return (gpath);
        }

        /// <summary>
        /// Arrow tip at the anchor, with a 3 by 2 body from x = -1 to x = -4.
        /// </summary>
        private GraphicsPath GetRTVerticalLeftTrackBarSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, -1, 1);
            gpath.AddLine(-1, 1, -4, 1);
            gpath.AddLine(-4, 1, -4, -1);
            gpath.AddLine(-4, -1, -1, -1);
            gpath.CloseFigure();

            return (gpath);
        }

        /// <summary>
        /// Arrow tip at the anchor pointing down, with the body above it from y = -1 to y = -4.
        /// </summary>
        private GraphicsPath GetRTHorizontalDownTrackBarSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, -1, -1);
            gpath.AddLine(-1, -1, -1, -4);
            gpath.AddLine(-1, -4, 1, -4);
            gpath.AddLine(1, -4, 1, -1);
            gpath.CloseFigure();

            return (gpath);
        }

        /// <summary>
        /// 4 by 2 rectangle centered on the anchor.
        /// </summary>
        private GraphicsPath GetRTVerticalCenterTrackBarSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(-2, -1, 2, -1);
            gpath.AddLine(2, -1, 2, 1);
            gpath.AddLine(2, 1, -2, 1);
            gpath.CloseFigure();

            return (gpath);
        }

        private GraphicsPath GetRTHorizontalCenterTrackBarSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(-1, -2, 1, -2);
            gpath.AddLine(1, -2, 1, 2);
            gpath.AddLine(1, 2, -1, 2);
            gpath.CloseFigure();

            return (gpath);
        }

        private GraphicsPath GetRTRightLowAlarmSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 1, 0);
            gpath.AddLine(1, 0, 1, 1);
            gpath.CloseFigure();

            return (gpath);

        }

        private GraphicsPath GetRTRightHighAlarmSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 1, 0);
            gpath.AddLine(1, 0, 1, -1);
            gpath.CloseFigure();

            return (gpath);
        }

        private GraphicsPath GetRTRightSetpointSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 1, 0.75f);
            gpath.AddLine(1, 0.75f, 1, -0.75f);
            gpath.CloseFigure();

            return (gpath);
        }

        private GraphicsPath GetRTBottomLowAlarmSymbol()
        {

            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 0, 1);
            gpath.AddLine(0, 1, -1, 1);
            gpath.CloseFigure();

            return (gpath);

        }

        private GraphicsPath GetRTBottomHighAlarmSymbol()
        {

            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 0, 1);
            gpath.AddLine(0, 1, 1, 1);
            gpath.CloseFigure();

            return (gpath);

        }

        private GraphicsPath GetRTBottomSetpointSymbol()
        {

            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 0.75f, 1);
            gpath.AddLine(0.75f, 1, -0.75f, 1);
            gpath.CloseFigure();

            return (gpath);

        }


        private GraphicsPath GetRTTopLowAlarmSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 0, -1);
            gpath.AddLine(0, -1, -1, -1);
            gpath.CloseFigure();

            return (gpath);

        }

        private GraphicsPath GetRTTopHighAlarmSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 0, -1);
            gpath.AddLine(0, -1, 1, -1);
            gpath.CloseFigure();

            return (gpath);

        }

         private GraphicsPath GetRTTopSetpointSymbol()
        {
            GraphicsPath gpath = new GraphicsPath();

            gpath.AddLine(0, 0, 0.75f, -1);
            gpath.AddLine(0.75f, -1, -0.75f, -1);
            gpath.CloseFigure();

            return (gpath);
        }

        /// <summary>
        /// Calculate the correct symbol shape for the input symbol number.
        /// <param name="nsymbol">Symbol number. @see RTSymbolID.</param>
        /// </summary>
        public GraphicsPath CalcSymbolShape(int nsymbol)
        {
            GraphicsPath symbolshape;

            // Numbers run 1-3 left, 4-6 right, 7-9 top and 10-12 bottom, each ordered low,
            // setpoint, high. 20-23 are track bars; 0 and any other value give null.
            switch (nsymbol)
            {
                case 0:
                    symbolshape = null;
                    break;

                case 1:
                    symbolshape = GetRTLeftLowAlarmSymbol();
                    break;

                case 2:
                    symbolshape = GetRTLeftSetpointSymbol();
                    break;

                case 3:
                    symbolshape = GetRTLeftHighAlarmSymbol();
                    break;

                case 4:
                    symbolshape = GetRTRightLowAlarmSymbol();
                    break;

                case 5:
                    symbolshape = GetRTRightSetpointSymbol();
                    break;

                case 6:
                    symbolshape = GetRTRightHighAlarmSymbol();
                    break;

                case 7:
                    symbolshape = GetRTTopLowAlarmSymbol();
                    break;

                case 8:
                    symbolshape = GetRTTopSetpointSymbol();
                    break;

                case 9:
                    symbolshape = GetRTTopHighAlarmSymbol();
                    break;

                case 10:
                    symbolshape = GetRTBottomLowAlarmSymbol();
                    break;

                case 11:
                    symbolshape = GetRTBottomSetpointSymbol();
                    break;

                case 12:
                    symbolshape = GetRTBottomHighAlarmSymbol();
                    break;

                case 20:
                    symbolshape = GetRTVerticalLeftTrackBarSymbol();
                    break;

                case 21:
                    symbolshape = GetRTHorizontalDownTrackBarSymbol();
                    break;

                case 22:
                    symbolshape = GetRTVerticalCenterTrackBarSymbol();
                    break;

                case 23:
                    symbolshape = GetRTHorizontalCenterTrackBarSymbol();
                    break;

                default:
                    symbolshape = null;
                    break;
            }
            return symbolshape;
        }

        /// <summary>
        /// RTSymbol check intersection method. Checks to see if a point lies on the RTSymbol
        /// <param name="testpoint">Point to check for intersection.</param>
        /// <param name="np">NearestPoint Data.</param>
        /// <returns>True if testpoint lies on the RTSymbol.</returns>
        /// </summary>
        public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
        {
            return DefaultCheckIntersection(testpoint, np);
        }


        /// <summary>
        /// SymbolSize field accessor
        /// </summary>
        public double SymbolSize
        {
            get
            {
                return ChartObjAttributes.GetSymbolSize();
            }
            set
            {
                ChartObjAttributes.SetSymbolSize(value);
            }
        }

        /// <summary>
        /// SymbolNumber field accessor
        /// </summary>
        public int SymbolNumber
        {
            get
            {
                return symbolNumber;
            }
            set
            {
                symbolNumber = value;
                symbolShape = CalcSymbolShape(symbolNumber);
            }
        }

    }
}
