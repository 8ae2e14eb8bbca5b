/*
 * Draws one bar per channel of a real-time process variable array, in one of several indicator
 * styles. The bars run along X when BarOrient is 0 and along Y otherwise. Draw checks for errors
 * and calls PrePlot before DrawMultiBarIndicator renders every channel through the shared ThePath.
 * Each fill goes into that path and the path is reset straight after, so shapes never pile up. Hit
 * testing in CheckIntersection rebuilds each channel's bar rectangle the same way drawing does, so
 * a bar that is drawn can be clicked. Subclasses can vary segment offset and width by value
 * through two virtual hooks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
	public class RTMultiBarIndicator : RTMultiValueIndicator
	{
		/// <summary>
		/// Selects the drawing style: a pointer symbol, a single solid bar, or a row of discrete
		/// segments that either accumulate or show only the last one.
		/// </summary>
		int indicatorSubType = SINGLE_IND_SEGMENT;
		/// <summary>
		/// Extent of each segment along the value axis in the multi-segment modes. Its size across
		/// the bar comes from GetCustomBarWidth.
		/// </summary>
		internal double segmentWidth = 8;
		/// <summary>
		/// Process value covered by one segment. It is also the step between segment start
		/// positions along the value axis.
		/// </summary>
		internal double segmentSpacing = 10;
		internal ChartAttribute indicatorBackground = new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.Black);
		internal bool indicatorBackgroundEnable = true;
		internal int segmentValueRoundMode = 2;
		/// <summary>
		/// Shift applied to every channel's bar position along the position axis, in
		/// DrawMultiBarIndicator and in CheckIntersection alike.
		/// </summary>
		private double barOffset;
		internal double segmentCornerRadius = 0;
		/// <summary>
		/// When true, SINGLE_IND_SEGMENT bars get an end symbol from CalcBulbSymbol.
		/// </summary>
		internal bool barEndBulb = false;
		/// <summary>
		/// Multiplier on the bar's pixel width that gives the bulb's symbol size.
		/// </summary>
		internal double barEndBulbScaleFactor = 1.3;
		/// <summary>
		/// Fraction of the bar-width square, in value units, that the bulb is moved away from
		/// FillBaseValue.
		/// </summary>
		internal double barEndBulbOffset = .4;
		/// <summary>
		/// Zero means "use the orientation default": symbol 8 when BarOrient is 0, symbol 5
		/// otherwise.
		/// </summary>
		internal int pointerSymbolNum = 0;
		/// <summary>
		/// Reassigned on every bulb drawn, so after a Draw it holds the bulb of the last channel
		/// that had one.
		/// </summary>
		internal ChartSymbol barBulbSymbol = new ChartSymbol();
		public override int ErrorCheck(int nerror)
		{
			return base.ErrorCheck(nerror);
		}
		private void InitDefaults()
		{
			ChartObjType = 5201;
			ChartObjClipping = 2;
		}
		public RTMultiBarIndicator()
		{
			InitDefaults();
		}
		/// <summary>
		/// Copies the base state first, then this class's settings. A null source leaves the object
		/// unchanged. The bulb symbol is kept as is when the source has none.
		/// </summary>
		public void Copy(RTMultiBarIndicator source)
		{
			if (source != null)
			{
				base.Copy(source);
				//
				// Plot Type attributes
				//
				this.indicatorSubType = source.indicatorSubType;
				this.barOffset = source.barOffset;
				this.segmentWidth = source.segmentWidth;
				this.segmentSpacing = source.segmentSpacing;
				// indicatorBackground and the bulb symbol are cloned, so the copies do not share them.
				this.indicatorBackground = (ChartAttribute)source.indicatorBackground.Clone();
				this.indicatorBackgroundEnable = source.indicatorBackgroundEnable;
				this.segmentValueRoundMode = source.segmentValueRoundMode;
				this.pointerSymbolNum = source.pointerSymbolNum;
				this.barEndBulb = source.barEndBulb;
				this.barEndBulbScaleFactor = source.barEndBulbScaleFactor;
				this.barEndBulbOffset = source.barEndBulbOffset;
				this.segmentCornerRadius = source.segmentCornerRadius;
				if (source.barBulbSymbol != null)
					this.barBulbSymbol = (ChartSymbol)source.barBulbSymbol.Clone();
			}
		}
		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <returns>a copy of the object</returns>
		public override object Clone()
		{
			// The new object gets its defaults from the constructor, and Copy then overwrites them
			// with this object's state.
			RTMultiBarIndicator newobj = new RTMultiBarIndicator();
			newobj.Copy(this);
			return newobj;
		}
		public RTMultiBarIndicator(PhysicalCoordinates transform)
		{
			InitDefaults();
			SetChartObjScale(transform);
		}
		/// <summary>
		/// creates a bar chart plot object with the specified data source, attributes, and bar width
		/// </summary>
		/// <param name="datasource">bar chart data source</param>
		/// <param name="barwidth">width of each bar</param>
		/// <param name="barspacing">space between each bar</param>
		/// <param name="barbase">base line value of chart</param>
		/// <param name="attribs">color and line attributes for each bar</param>
		/// <param name="barjust">justification of the bar</param>
		/// <param name="barorient">bar chart orientation</param>
		public RTMultiBarIndicator(PhysicalCoordinates transform,
			 RTProcessVar[] datasource,
			 double barwidth,
			 double barspacing,
			 double barbase,
			 ChartAttribute[] attribs,
			 int barjust,
			 int barorient)
		{
			// The scale and orientation are set before InitRTMultiBarPlot, so the object is fully
			// configured once construction ends.
			InitDefaults();
			SetChartObjScale(transform);
			SetBarOrient(barorient);
			InitRTMultiBarPlot(datasource, barwidth, barspacing, barbase, attribs, barjust);
		}
		public RTMultiBarIndicator(PhysicalCoordinates transform,
			 RTMultiProcessVar datasource,
			 double barwidth,
			 double barspacing,
			 double barbase,
			 ChartAttribute[] attribs,
			 int barjust,
			 int barorient)
		{
			InitDefaults();
			SetChartObjScale(transform);
			SetBarOrient(barorient);
			// Unwraps the multi-process variable into its array and then follows the same path as
			// the array overload.
			InitRTMultiBarPlot(datasource.GetProcessVarArray(), barwidth, barspacing, barbase, attribs, barjust);
		}
		/// <summary>
		/// Sets the values of the various fields in an RTMultiBarIndicator object.
		/// This method is called by the constructors to initialize the RTMultiBarIndicator object.
		/// </summary>
		public void InitRTMultiBarPlot(RTProcessVar[] datasource,
			 double barwidth,
			 double barspacing,
			 double barbase,
			 ChartAttribute[] attribs,
			 int barjust)
		{
			// The data source is assigned before the per-channel attribute array is built from
			// numChannels.
			SetRTDataSource(datasource);
			this.barSpacing = barspacing;
			this.BarWidth = barwidth;
			this.FillBaseValue = barbase;
			this.BarJust = barjust;
			MakeMultiValueAttribArray(attribs, this.numChannels);
		}
		/// <summary>
		/// Builds the end-bulb symbol for one bar. It returns a new ChartSymbol and does not draw
		/// it. x and y are the bar rectangle's corner, and only the position-axis coordinate is
		/// used. The value-axis coordinate is always derived from FillBaseValue.
		/// </summary>
		protected ChartSymbol CalcBulbSymbol(
			 double x,
			 double y,
			 ChartAttribute attrib)
		{
			double xx, yy, offset;

			// Moves the bulb across the bar to match the bar justification. BarJust 1 adds
			// nothing, BarJust 2 shifts by minus half a bar width, and any other value shifts by
			// plus half. For a BarWidth of 8 the shift is 0, -4 or +4.
			if (BarJust == 1) offset = 0;
			else if (BarJust == 2) offset = -BarWidth / 2;
			else offset = BarWidth / 2;
			double pixelwdth = 8;
			// calculate symbol size in device space
			Dimension pixdim = ChartObjScale.ConvertDimension(0, new Dimension(BarWidth, BarWidth), 1);
			// Takes the bar's device thickness from the axis across the bar: the height for
			// horizontal bars and the width for vertical ones.
			if (BarOrient == 0)
				pixelwdth = pixdim.Height;
			else
				pixelwdth = pixdim.Width;
			// set square area for symbol		
			pixdim.SetSize(pixelwdth, pixelwdth);
			// Turns a square of that pixel size back into the other coordinate space, which gives
			// a value-axis distance that looks as long as the bar is thick.
			Dimension sqdim = ChartObjScale.ConvertDimension(1, pixdim, 0);
			double symbolpixwidth = 8;
			if (BarOrient == 0)
			{
				yy = y + offset;
				symbolpixwidth = barEndBulbScaleFactor * pixelwdth;
				// The bulb sits barEndBulbOffset of that square past the base. For example, a
				// square 5 value units wide with offset 0.4 puts the bulb at FillBaseValue + 2.
				// With a 20-pixel bar and a scale factor of 1.3, the symbol size is 26.
				xx = FillBaseValue + sqdim.Width * barEndBulbOffset;
			}
			else
			{
				yy = FillBaseValue + sqdim.Height * barEndBulbOffset;
				symbolpixwidth = barEndBulbScaleFactor * pixelwdth;
				xx = x + offset;
			}
			// Symbol type 11 is used for every bulb, in the bar's own colour attributes.
			ChartSymbol cs = new ChartSymbol(ChartObjScale, 11, attrib);
			cs.ChartObjClipping = 1;
			cs.SymbolSize = symbolpixwidth;
			cs.SetLocation(xx, yy, 1);
			// One below the indicator's ZOrder, so the bulb is ordered beneath the bar.
			cs.ZOrder = ZOrder - 1;
			return cs;
		}
		/// <summary>
		/// Renders every channel in turn. For each one it picks the attributes, places the bar on
		/// the position axis, draws the chosen subtype, then draws the channel's strings. Each fill
		/// is added to path, drawn, and then reset.
		/// </summary>
		private void DrawMultiBarIndicator(Graphics g2, GraphicsPath path)
		{
			int i, j;
			double valueData;
			double xTickOffset;
			Rectangle2D segrect = new Rectangle2D();
			int segloop = 0;

			ChartAttribute drawatt;
			double currentProcessData = 0;
			for (i = 0; i < numChannels; i++)
			{
				// Cloned, so that the alarm colour override below does not change the stored
				// segment attributes.
				drawatt = (ChartAttribute)GetSegmentAttributes(segloop).Clone();

				currentProcessData = GetCurrentProcessValue(i);

				// In alarm colour mode, both fill and line take the colour for the current value,
				// so the whole bar changes colour on alarm.
				if (alarmIndicatorColorMode == 1)
				{
					drawatt.FillColor = GetAlarmFillColor(i, currentProcessData);
					drawatt.PrimaryColor = drawatt.FillColor;
				}

				ChartObjScale.SetCurrentAttributes(drawatt);
				if (BarOrient == 0)
				{
					valueData = currentProcessData;
					// Bars are centred in slots of width barSpacing. For example, with barOffset
					// 0, barSpacing 10 and BarWidth 8, channel 0 starts at 1, channel 1 at 11 and
					// channel 2 at 21.
					xTickOffset = barOffset + (barSpacing - BarWidth) / 2 + i * barSpacing;

					// The value goes first here because horizontal bars extend along X. The
					// vertical branch swaps the arguments.
					CalcBarRect(valueData, xTickOffset, segrect);
					if (indicatorSubType == SINGLE_IND_SYMBOL_VERT)
					{
						if (indicatorBackgroundEnable)
						{
							ChartObjScale.SetCurrentAttributes(indicatorBackground);
							// The background strip spans the whole X scale, at the bar's position
							// and thickness.
							ChartObjScale.WRectangle(path, ChartObjScale.ScaleStartX , xTickOffset, ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX, BarWidth);
							if (this.GetChartObjEnable() == RTConstants.ENABLE)
								ChartObjScale.DrawFillPath(g2, path);
							// Cleared before the pointer is drawn, so the background shape is not
							// filled again.
							path.Reset();
						}
						// The pointer inherits the enable state and resize multiplier, so it
						// matches the bar it stands for.
						int symbolNum = 8;
						if (pointerSymbolNum != 0)
							symbolNum = pointerSymbolNum;
						RTSymbol pointer = new RTSymbol(ChartObjScale, symbolNum, drawatt);
						pointer.SetLocation(valueData, xTickOffset);
						pointer.SetChartObjClipping(1);
						pointer.SetChartObjEnable(this.GetChartObjEnable());
						pointer.SetResizeMultiplier(this.ResizeMultiplier);
						pointer.Draw(g2);
					}
					else if (indicatorSubType == SINGLE_IND_SEGMENT)
					{
						if (barEndBulb)
						{
							// The bulb is drawn before the background and the bar.
							barBulbSymbol = CalcBulbSymbol(segrect.GetX(), segrect.GetY(), drawatt);
							barBulbSymbol.Draw(g2);
						}
						if (indicatorBackgroundEnable)
						{
							ChartObjScale.SetCurrentAttributes(indicatorBackground);
							ChartObjScale.WRectangle(path, ChartObjScale.ScaleStartX, segrect.Y, ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX, segrect.GetHeight());
							if (this.GetChartObjEnable() == RTConstants.ENABLE)
								ChartObjScale.DrawFillPath(g2, path);
							path.Reset();
						}
						ChartObjScale.SetCurrentAttributes(drawatt);
						ChartObjScale.WRectangle(path, segrect.GetX(), segrect.GetY(), segrect.GetWidth(), segrect.GetHeight());
						if (this.GetChartObjEnable() == RTConstants.ENABLE)
							ChartObjScale.DrawFillPath(g2, path);
					}
					else if (indicatorSubType == MULTI_IND_SEGMENT_ACCUMULATE || indicatorSubType == MULTI_IND_SEGMENT_INCREMENT)
					{
						int numSegmentsToPlot = GetNumSegments(FillBaseValue, valueData, segmentSpacing, segmentValueRoundMode);
						double limspan = ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX;
						int numsegs = (int)Math.Round(Math.Abs(limspan / segmentSpacing));

						double increment = segmentSpacing;
						double segwidth = segmentWidth;
						double ycurr = ChartObjScale.ScaleStartX;
						double xOffset = segrect.GetY();
						// The background draws every segment slot. It goes first from the base up
						// to ScaleStopX, then from the base down to ScaleStartX with a negated
						// width, so slots on both sides of the base are filled.
						if (indicatorBackgroundEnable)
						{
							ChartObjScale.SetCurrentAttributes(indicatorBackground);
							numSegmentsToPlot = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStopX, segmentSpacing, segmentValueRoundMode);
							ycurr = FillBaseValue;
							for (j = 0; j < numSegmentsToPlot; j++)
							{
								ChartObjScale.WRoundedRectangle(path, ycurr, xOffset +
									GetCustomBarOffset(ycurr), segwidth,
									GetCustomBarWidth(ycurr), segmentCornerRadius);
								if (this.GetChartObjEnable() == RTConstants.ENABLE)
									ChartObjScale.DrawFillPath(g2, path);
								ycurr = ycurr + increment;
								path.Reset();
							}
							numSegmentsToPlot = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStartX, segmentSpacing, segmentValueRoundMode);
							ycurr = FillBaseValue;
							segwidth = -segwidth;
							for (j = 0; j < numSegmentsToPlot; j++)
							{
								ChartObjScale.WRoundedRectangle(path, ycurr, xOffset +
									GetCustomBarOffset(ycurr), segwidth,
									GetCustomBarWidth(ycurr), segmentCornerRadius);
								if (this.GetChartObjEnable() == RTConstants.ENABLE)
									ChartObjScale.DrawFillPath(g2, path);
								ycurr = ycurr - increment;
								path.Reset();
							}
						}

						// The count and cap are recomputed because the background block above
						// reused these variables.
						numSegmentsToPlot = GetNumSegments(FillBaseValue, valueData, segmentSpacing, segmentValueRoundMode);
						limspan = ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX;
						// Caps the segment count at the whole scale span divided by the spacing.
						// For example, a scale of 0 to 100 with spacing 10 allows at most 10
						// segments, whatever the value.
						numsegs = (int)Math.Round(Math.Abs(limspan / segmentSpacing));
						increment = segmentSpacing;
						segwidth = segmentWidth;
						ycurr = FillBaseValue;
						xOffset = segrect.GetY();
						// For values below the base, both the step and the segment extent are
						// negated, so segments grow from the base toward smaller values.
						if (valueData < FillBaseValue)
						{
							increment = -increment;
							segwidth = -segwidth;
						}

						ChartObjScale.SetCurrentAttributes(drawatt);
						for (j = 0; j < numsegs; j++)
						{
							bool inrange = false;
							if (j >= numSegmentsToPlot) break;
							// ACCUMULATE fills every segment up to the value. INCREMENT fills only
							// the last one, and ycurr still advances through the skipped ones.
							if (indicatorSubType == MULTI_IND_SEGMENT_ACCUMULATE)
								inrange = true;
							else if (j == numSegmentsToPlot - 1)
								inrange = true;
							if (inrange)
							{
								ChartObjScale.WRoundedRectangle(path, ycurr, xOffset +
									GetCustomBarOffset(ycurr), segwidth,
									GetCustomBarWidth(ycurr), segmentCornerRadius);
								if (this.GetChartObjEnable() == RTConstants.ENABLE)
									ChartObjScale.DrawFillPath(g2, path);
							}
							ycurr = ycurr + increment;
							path.Reset();
						}
					}
				}
				else
				{
					valueData = currentProcessData;
					// Same slot formula as the horizontal case, here applied along X.
					xTickOffset = barOffset + (barSpacing - BarWidth) / 2 + i * barSpacing;

					CalcBarRect(xTickOffset, valueData, segrect);
					if (indicatorSubType == SINGLE_IND_SYMBOL_VERT)
					{
						if (indicatorBackgroundEnable)
						{
							ChartObjScale.SetCurrentAttributes(indicatorBackground);
							ChartObjScale.WRectangle(path, xTickOffset, ChartObjScale.ScaleStartY, BarWidth, ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY);
							if (this.GetChartObjEnable() == RTConstants.ENABLE)
								ChartObjScale.DrawFillPath(g2, path);
							path.Reset();
						}
						// The default pointer symbol for vertical bars is 5. A non-zero
						// pointerSymbolNum overrides it.
						int symbolNum = 5;
						if (pointerSymbolNum != 0)
							symbolNum = pointerSymbolNum;
						RTSymbol pointer = new RTSymbol(ChartObjScale, symbolNum, drawatt);
						pointer.SetLocation(xTickOffset, valueData);
						pointer.SetChartObjClipping(1);
						pointer.SetResizeMultiplier(this.ResizeMultiplier);
						pointer.SetChartObjEnable(this.GetChartObjEnable());
						pointer.Draw(g2);
					}

					else if (indicatorSubType == SINGLE_IND_SEGMENT)
					{
						if (barEndBulb)
						{
							barBulbSymbol = CalcBulbSymbol(segrect.GetX(), segrect.GetY(), drawatt);
							barBulbSymbol.Draw(g2);
						}
						if (indicatorBackgroundEnable)
						{
							ChartObjScale.SetCurrentAttributes(indicatorBackground);
							// The background column spans the full Y scale at the bar's X position
							// and width.
							ChartObjScale.WRectangle(path, segrect.X, ChartObjScale.ScaleStartY, segrect.Width, ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY);
							if (this.GetChartObjEnable() == RTConstants.ENABLE)
								ChartObjScale.DrawFillPath(g2, path);
							path.Reset();
						}
						ChartObjScale.SetCurrentAttributes(drawatt);
						ChartObjScale.WRectangle(path, segrect.GetX(), segrect.GetY(), segrect.GetWidth(), segrect.GetHeight());
						if (this.GetChartObjEnable() == RTConstants.ENABLE)
							ChartObjScale.DrawFillPath(g2, path);

					}
					else if (indicatorSubType == MULTI_IND_SEGMENT_ACCUMULATE || indicatorSubType == MULTI_IND_SEGMENT_INCREMENT)
					{
						int numSegmentsToPlot = GetNumSegments(FillBaseValue, valueData, segmentSpacing, segmentValueRoundMode);
						double xOffset = segrect.GetX();
						double ycurr = ChartObjScale.ScaleStartY;
						double limspan = ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY;
						int numsegs = (int)Math.Round(Math.Abs(limspan / segmentSpacing));
						double increment = segmentSpacing;
						double segwidth = segmentWidth;
						if (indicatorBackgroundEnable)
						{
							ChartObjScale.SetCurrentAttributes(indicatorBackground);
							numSegmentsToPlot = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStopY, segmentSpacing, segmentValueRoundMode);
							ycurr = FillBaseValue;
							for (j = 0; j < numSegmentsToPlot; j++)
							{
								ChartObjScale.WRoundedRectangle(path, xOffset + GetCustomBarOffset(ycurr), ycurr, GetCustomBarWidth(ycurr),
									segwidth, segmentCornerRadius);
								if (this.GetChartObjEnable() == RTConstants.ENABLE)
									ChartObjScale.DrawFillPath(g2, path);
								ycurr = ycurr + increment;
								path.Reset();
							}
							// Mirror of the upward pass: slots from the base down to ScaleStartY,
							// with a negated segment extent.
							numSegmentsToPlot = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStartY, segmentSpacing, segmentValueRoundMode);
							ycurr = FillBaseValue;
							segwidth = -segmentWidth;
							for (j = 0; j < numSegmentsToPlot; j++)
							{
								ChartObjScale.WRoundedRectangle(path, xOffset + GetCustomBarOffset(ycurr), ycurr, GetCustomBarWidth(ycurr),
									segwidth, segmentCornerRadius);
								if (this.GetChartObjEnable() == RTConstants.ENABLE)
									ChartObjScale.DrawFillPath(g2, path);
								ycurr = ycurr - increment;
								path.Reset();
							}
						}
						ChartObjScale.SetCurrentAttributes(drawatt);
						numSegmentsToPlot = GetNumSegments(FillBaseValue, valueData, segmentSpacing, segmentValueRoundMode);
						xOffset = segrect.GetX();
						ycurr = FillBaseValue;
						// As in the other orientation, the segment cap is counted over the whole scale.
						limspan = ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY;
						numsegs = (int)Math.Round(Math.Abs(limspan / segmentSpacing));

						increment = segmentSpacing;
						segwidth = segmentWidth;
						if (valueData < FillBaseValue)
						{
							increment = -increment;
							segwidth = -segwidth;
						}

						// The same ACCUMULATE/INCREMENT selection and numsegs cap as in the
						// horizontal branch, but stepping along Y.
						for (j = 0; j < numsegs; j++)
						{
							bool inrange = false;
							if (j >= numSegmentsToPlot) break;
							if (indicatorSubType == MULTI_IND_SEGMENT_ACCUMULATE)
								inrange = true;
							else if (j == numSegmentsToPlot - 1)
								inrange = true;
							if (inrange)
							{
								ChartObjScale.WRoundedRectangle(path, xOffset + GetCustomBarOffset(ycurr), ycurr, GetCustomBarWidth(ycurr),
									segwidth, segmentCornerRadius);
								if (this.GetChartObjEnable() == RTConstants.ENABLE)
									ChartObjScale.DrawFillPath(g2, path);
							}
							ycurr = ycurr + increment;
							path.Reset();
						}
					}
				}
				// segloop advances once per channel, so channel i always uses segment attributes
				// i.
				segloop++;
				path.Reset();
				// Gets the rectangle of this channel's bar, which places the channel's strings.
				DrawRTIndicatorStrings(g2, i, segrect);
			}
		}
		/// <summary>
		/// draws the bar plot object on the device surface
		/// </summary>
		/// <param name="g2">device surface for rendering</param>
		public override void Draw(Graphics g2)
		{

			// Disabled objects and objects that fail ErrorCheck draw nothing, and then PrePlot is
			// not called either.
			if (GetChartObjEnable() != RTConstants.ENABLE)return;

			if (ErrorCheck(RTConstants.NOERROR) != RTConstants.NOERROR)
			{
				return;
			}
			PrePlot(g2); // must be called before anything else is drawn
			DrawMultiBarIndicator(g2, ThePath);

		}
		/// <summary>
		/// determines if a datapoint exists nearest to a test point
		/// </summary>
		/// <param name="testpoint">test point location</param>
		/// <param name="nmode">not used for this implementation</param>
		/// <param name="nearestpoint">nearest point result object</param>
		public override bool CalcNearestPoint(Point2D testpoint,
			int nmode,
			NearestPointData nearestpoint)
		{
			bool pdata = false;
			// nmode is ignored. The result is just the outcome of the intersection test.
			if(CheckIntersection(testpoint, nearestpoint) == true)
				pdata = true;
			return pdata;

		}
		/// <summary>
		/// determines if an intersection exists near testpoint
		/// </summary>
		/// <param name="testpoint">point to test for intersection</param>
		/// <returns>true if a bar element near testpoint exists, false if not</returns>
		public override bool CheckIntersection(Point2D testpoint, 
			NearestPointData np)
		{
			bool pdata = false;
			double valueData = 0;
			double xValue = 0;
			double yValue = 0;
			Rectangle2D segrect = new Rectangle2D();
			// phystest is the test point in the other coordinate space and is reported as the
			// actual point.
			Point2D phystest = ChartObjScale.ConvertCoord(1, testpoint, 0);

			// Channels are tested in order, and the first bar that contains the point wins.
			for (int j = 0; j < NumChannels; j++)
			{
				valueData = GetCurrentProcessValue(j);
				if (BarOrient == 0)
				{
					xValue = valueData;
					// Same slot formula as in drawing, so the hit area lines up with the drawn
					// bar.
					yValue = barOffset + (barSpacing - BarWidth) / 2 + j * barSpacing;
				}
				else
				{
					yValue = valueData;
					xValue = barOffset + (barSpacing - BarWidth) / 2 + j * barSpacing;
				}
				CalcBarRect(xValue, yValue, segrect);
				// Converts the bar rectangle in place into the test point's coordinate space
				// before the containment test.
				ChartObjScale.ConvertRect(segrect, 0, segrect, 1);
				// The test point is truncated to whole units before the test.
				if (segrect.Contains((int)testpoint.X, (int)testpoint.Y) == true)
				{
					pdata = true;
					np.NearestPointValid = true;
					// Reports the bar's value and position as the nearest point, with distance 0,
					// group index set to the channel, and point index always 0.
					np.NearestPoint.SetLocation(xValue, yValue);
					np.ActualPoint.SetLocation(phystest);
					np.NearestPointMinDistance = 0;
					np.NearestGroupIndex = j;
					np.NearestPointIndex = 0;
					break;
				}
			}
			return pdata;
		}
		/// <summary>
		/// Gets a custom bar offset for bar implementation controls that support it; BarOffset is
		/// already in the segment rectangle it is added to, so none here
		/// </summary>
		/// <param name="v">process variable value</param>
		public virtual double GetCustomBarOffset(double v)
		{
			return 0;
		}
		/// <summary>
		/// Gets a custom bar width for bar implementation controls that support it
		/// </summary>
		/// <param name="v">process variable value</param>
		public virtual double GetCustomBarWidth(double v)
		{
			// In the multi-segment modes, sets each segment's size across the bar. A subclass can
			// return a value-dependent width to taper segments.
			return BarWidth;
		}
		/// <summary>
		/// Sets/gets the width of each indicator segment when using the multiple indicator segment modes
		/// </summary>
		public double SegmentWidth
		{
			get { return segmentWidth; }
			set { segmentWidth = value; }
		}
		/// <summary>
		/// Sets/gets the process variable value per segment when using the multiple indicator segment modes
		/// </summary>
		public double SegmentSpacing
		{
			get { return segmentSpacing; }
			set { segmentSpacing = value; }
		}
		/// <summary>
		/// Sets/gets the background rendering attributes of the
		/// indicator. These attributes define line color, pattern, and background fill color
		/// attributes.
		/// </summary>
		public ChartAttribute IndicatorBackground
		{
			get { return indicatorBackground; }
			// A null value is ignored and the current background attributes are kept.
			set { if (value != null) indicatorBackground = value; }
		}
		/// <summary>
		/// Sets/gets background enable for the indicator. If enabled, the background plot area will be drawn
		/// even if no indicator value exists.
		/// </summary>
		public bool IndicatorBackgroundEnable
		{
			get { return indicatorBackgroundEnable; }
			set { indicatorBackgroundEnable = value; }
		}
		/// <summary>
		/// Sets/gets how segments are rounded and displayed when numeric values don't match segment value increments
		/// </summary>
		public int SegmentValueRoundMode
		{
			get { return this.segmentValueRoundMode; }
			set { this.segmentValueRoundMode = value; }
		}
		/// <summary>
		/// Sets/gets the offset of the bars along the bar position axis
		/// </summary>
		public double BarOffset
		{
			get { return barOffset; }
			set { barOffset = value; }
		}

		public int IndicatorSubType
		{
			get { return indicatorSubType; }
			set { indicatorSubType = value; }
		}

		public int PointerSymbolNum
		{
			get { return pointerSymbolNum; }
			set { pointerSymbolNum = value; }
		}
		public double SegmentCornerRadius
		{
			get { return this.segmentCornerRadius; }
			set { this.segmentCornerRadius = value; }
		}
		public bool BarEndBulb
		{
			get { return this.barEndBulb; }
			set { this.barEndBulb = value; }
		}
		public double BarEndBulbScaleFactor
		{
			get { return barEndBulbScaleFactor; }
			set { this.barEndBulbScaleFactor = value; }
		}

		public double BarEndBulbOffset
		{
			get { return barEndBulbOffset; }
			set { this.barEndBulbOffset = value; }
		}
		public ChartSymbol BarBulbSymbol
		{
			get { return barBulbSymbol; }
			// Only stays as set while barEndBulb is off, because drawing with the bulb on replaces
			// it.
			set { barBulbSymbol = value; }
		}
	}
}
