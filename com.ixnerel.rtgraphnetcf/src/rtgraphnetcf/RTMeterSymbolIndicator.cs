using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using com.ixnerel.chart2dnetcf;


namespace com.ixnerel.rtgraphnetcf
{
	/// <summary>
	/// Draws a row or column of scalable symbols that can be used to represent a measurement
	/// along a meter scale.
	/// </summary>
	public  class RTMeterSymbolIndicator : RTMeterIndicator
	{
		internal int symbolNum = 11;
		internal double symbolSpacing = 10.0;
		internal int segmentValueRoundMode = 1;
		internal double symbolPosPercent = 0.7;
		internal double symbolSize = 20.0D;

		/// <summary>
		/// Performs error checking on all of the RTMeterSymbolIndicator properties. This function
		/// is also called internally in all the RTMeterSymbolIndicator chart functions.
		/// </summary>
		public override  int ErrorCheck(int nerror)
		{
			return base.ErrorCheck(nerror);
		}
		private void InitDefaults()
		{
			ChartObjType = 5332;
			// Subtype 7 draws a filled run of symbols from the start of the arc; any other subtype
			// highlights only the single symbol at the current value.
			indicatorSubtype = 7;
			ZOrder = 150;
		}
		/// <summary>
		/// The default constructor for a RTMeterSymbolIndicator object. You must define
		/// RTChartCoordinates, RTProcessVar, symbolNum, symbolSize, and symbolSpacing before
		/// you add it to the chart.
		/// </summary>
		public RTMeterSymbolIndicator()
		{
			InitDefaults();
		}


		/// <summary>
		/// Copies the properties of the source object to this object.
		/// </summary>
		public void Copy(RTMeterSymbolIndicator source)
		{
			if (source != null)
			{
				base.Copy(source);
				symbolPosPercent = source.symbolPosPercent;
				symbolSize = source.symbolSize;
				symbolNum = source.symbolNum;
				symbolSpacing = source.symbolSpacing;
				// The background attribute is cloned, so later edits to one leave the other as it is.
				if (source.indicatorBackground != null)
					indicatorBackground = (ChartAttribute)source.indicatorBackground.Clone();
				indicatorBackgroundEnable = source.indicatorBackgroundEnable;
				segmentValueRoundMode = source.segmentValueRoundMode;
				indicatorSubtype = source.indicatorSubtype;
			}
		}

		/// <summary>
		/// Definition of virtual Clone function to return a new copy of a RTMeterSymbolIndicator object.
		/// </summary>
		public override object Clone()
		{
			RTMeterSymbolIndicator newobj = new RTMeterSymbolIndicator();
			newobj.Copy(this);
			return newobj;
		}


		#region Init functions
		/// <summary>
		/// This function definition is to set up a default RTMeterSymbolIndicator. You must define
		/// RTChartCoordinates, RTProcessVar, symbolNum, symbolSize, and symbolSpacing before
		/// you add it to the chart.
		/// </summary>
		public void InitMeterSymbol(RTProcessVar datasource, int symbolnum, double symbolsize, ChartAttribute attrib)
		{
			SetRTDataSource(datasource);
			symbolSize = symbolsize;
			symbolNum = symbolnum;
			ChartObjAttributes = attrib;

			// Copies the symbol size from the attribute passed in, so attrib must not be null.
			indicatorBackground.SymbolSize = attrib.SymbolSize;
		}
		/// <summary>
		/// Alternate constructor to define a default RTMeterSymbolIndicator. You also must define RTProcessVar before
		/// you add it to the chart.
		/// </summary>
		public RTMeterSymbolIndicator(RTMeterCoordinates frame, RTProcessVar datasource)
		{
			InitDefaults();
			SetChartObjScale(frame);
			InitMeterSymbol(datasource, 11, symbolSize, new ChartAttribute());

		}
		/// <summary>
		/// Alternate constructor to define a default RTMeterSymbolIndicator.
		/// </summary>
		public RTMeterSymbolIndicator(RTMeterCoordinates frame, RTProcessVar datasource, int symbolnum, double symbolsize, ChartAttribute attrib)
		{
			InitDefaults();
			SetChartObjScale(frame);
			InitMeterSymbol(datasource, symbolnum, symbolsize, attrib);
		}

		#endregion Init functions

		#region Draw functions
		/// <summary>
		/// Places nsegments + 1 symbols along the arc at symbolPosPercent of the radius, stepping
		/// from the start angle by the symbol spacing converted to degrees.
		/// </summary>
		private void DrawSymbolArc(Graphics g2, GraphicsPath path, double currentvalue)
		{
			RTMeterCoordinates meterframe;
			Point2D p = new Point2D();
			double currentvalue_constrained;
			double segmentvalue, pt_angle, arcRadius;
			double segmentspacing;
			int nsegments, segmentend;
			int j;
			ChartSymbol symb;
			ChartAttribute cattrib;
			meterframe = (RTMeterCoordinates)ChartObjScale;


			currentvalue_constrained = ClampIndicatorPosition(currentvalue);

			segmentvalue = meterframe.ValueToDegrees(currentvalue_constrained);

			symb = new ChartSymbol(ChartObjScale, symbolNum, GetChartObjAttributes());
			double aspect = ChartObjScale.GetGraphAspectRatio();

			symb.SetSymbolSize(symbolSize);

			indicatorBackground.SetSymbolSize(symbolSize);
			arcRadius = meterframe.ArcRadius;
			segmentspacing = meterframe.ValueToDegreesW(symbolSpacing);
			// Finds the index of the symbol that matches the clamped value, using the rounding
			// mode to pick a neighbour when the value falls between two symbols.
			segmentend = GetNumSegments(meterframe.StartArcAngle, segmentvalue, segmentspacing, segmentValueRoundMode);
			segmentvalue = meterframe.StartArcAngle;
			// A symbol spacing of zero gives a division by zero here, and Math.Round of the result
			// cannot be cast to a usable count.
			nsegments = (int)System.Math.Round(System.Math.Abs(meterframe.ArcExtent / segmentspacing));
			cattrib = (ChartAttribute)ChartObjAttributes.Clone();
			// In alarm color mode, every foreground symbol takes the alarm fill color of the
			// unclamped current value.
			if (AlarmIndicatorColorMode == 1)
			{
				cattrib.FillColor = GetAlarmFillColor(primaryChannel, currentvalue);
				cattrib.PrimaryColor = cattrib.FillColor;
			}
			// The bound is inclusive, so an arc of 100 degrees with 10-degree spacing draws 11
			// symbols.
			for (j = 0; j <= nsegments; j++)
			{
				symb.SetChartObjAttributes(cattrib);

				pt_angle = ChartSupport.ToRadians(segmentvalue);
				p.SetLocation((arcRadius * symbolPosPercent), pt_angle);
				ChartObjScale.ConvertCoord(p, 0, p, 2);
				symb.SetLocation(p.GetX(), p.GetY(), 0);
				symb.SymbolRotation = segmentvalue;
				symb.SymbolSize = symbolSize;

				if (indicatorSubtype == 7)
				{
					if (j > segmentend)
					{
						// With no background enabled, the symbols past the current value are
						// simply not drawn, and the loop ends early.
						if (!indicatorBackgroundEnable) return;

						symb.SetChartObjAttributes(indicatorBackground);
						symb.SymbolSize = symbolSize;
					}
				}
				else
				{
					if (j != segmentend)
					{
						symb.SetChartObjAttributes(indicatorBackground);
						symb.SymbolSize = symbolSize;
					}
					else
					{
						symb.SetChartObjAttributes(cattrib);
						symb.SymbolSize = symbolSize ;
					}

				}
				symb.SetResizeMultiplier(ResizeMultiplier);
				symb.Draw(g2);
				// Angles decrease from the start angle, so the symbols run clockwise in degree
				// terms.
				segmentvalue -= segmentspacing;
			}
		}
		private void DrawSymbolIndicator(Graphics g2, GraphicsPath path, double currentvalue)
		{
			path.Reset();
			switch (indicatorSubtype)
			{
				// Subtypes other than 7 and 8 draw no symbols, but the indicator strings are still
				// drawn afterwards.
				default:
					return;
				case 7:
					DrawSymbolArc(g2, path, currentvalue);
					break;
				case 8:
					DrawSymbolArc(g2, path, currentvalue);
					break;
			}
		}

		private void DrawSymbolMeterIndicator(Graphics g2, GraphicsPath path)
		{
			RTMeterCoordinates meterframe;
			double currentvalue;
			Rectangle2D meterrect;

			meterframe = (RTMeterCoordinates)ChartObjScale;
			// Square bounding the full meter circle, used to place the indicator strings.
			meterrect = new Rectangle2D(-meterframe.ArcRadius, -meterframe.ArcRadius, 2 * meterframe.ArcRadius, 2 * meterframe.ArcRadius);

			currentvalue = GetCurrentProcessValue(primaryChannel);
			ChartObjScale.SetCurrentAttributes(ChartObjAttributes);

			DrawSymbolIndicator(g2, path, currentvalue);
			path.Reset();
		   DrawRTIndicatorStrings(g2, primaryChannel, meterrect);
		}

		/// <summary>
		/// Draw the RTMeterSymbolIndicator. This function is normally called by the
		/// RTMeter object to which it was added. The user would only call this
		/// function if they're performing custom drawing.
		/// </summary>
		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != RTConstants.ENABLE)
				return;
			if (ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)
				return;

			PrePlot(g2);   // Make any initializations        

			DrawSymbolMeterIndicator(g2, ThePath);


		}
		#endregion Draw functions

		#region Check/Calc Intersection functions
		/// <summary>
		/// Always returns FALSE; the RTMeterSymbolIndicator does not support nearest point calculations.
		/// </summary>
		/// <param name="testpoint">
		/// Coordinates of the location to test
		/// (for example, Mouse location)
		/// </param>
		/// <param name="nmode">
		/// Search mode
		/// </param>
		/// <param name="nearestpoint">
		/// NearestPointData
		/// </param>
		/// <returns>
		/// Returns FALSE.
		/// </returns>
		public override bool CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData nearestpoint)
		{
			return false;
		}
		/// <summary>
		/// Always returns FALSE; the RTMeterSymbolIndicator does not support hit testing.
		/// </summary>
		/// <param name="testpoint">
		/// Coordinates of the location to test
		/// (for example, Mouse location)
		/// </param>
		/// <param name="np">
		/// NearestPointData
		/// </param>
		/// <returns>
		/// Returns FALSE.
		/// </returns>
		public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			return false;
		}
		#endregion Check/Calc Intersection functions


		#region Properties
		/// <summary>
		/// Gets or sets position of symbol along needle.
		/// </summary>
		public double SymbolPosPercent
		{
			get
			{
				return symbolPosPercent;
			}
			set
			{
				symbolPosPercent = value;
			}
		}
		/// <summary>
		/// Gets or sets the size of the symbols.
		/// </summary>
		public double SymbolSize
		{
			get
			{
				return symbolSize;
			}
			set
			{
				symbolSize = value;
			}
		}
		/// <summary>
		/// Gets or sets symbol number.
		/// </summary>
		public int SymbolNum
		{
			get
			{
				return symbolNum;
			}
			set
			{
				symbolNum = value;
			}
		}

		/// <summary>
		/// Gets or sets the rounding mode used when calculating the current segment.
		/// </summary>
		public int SegmentValueRoundMode
		{
			get
			{
				return segmentValueRoundMode;
			}
			set
			{
				segmentValueRoundMode = value;
			}
		}

		/// <summary>
		/// Gets or sets spacing between symbols.
		/// </summary>
		public double SymbolSpacing
		{
			get
			{
				return symbolSpacing;
			}
			set
			{
				symbolSpacing = value;
			}

		}

		#endregion Properties
	}
}
