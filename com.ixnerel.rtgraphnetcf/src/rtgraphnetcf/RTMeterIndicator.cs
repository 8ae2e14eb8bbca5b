using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
	/// <summary>
	/// Serve as a base class for indicators to be used in an meter type widget
	/// e.g. gauge, dashboard, etc.
	/// </summary>
	public abstract class  RTMeterIndicator : RTSingleValueIndicator
	{
		/// <summary>
		/// Fraction of the arc extent the indicator may travel past the start of the scale; -0.1
		/// lets it go 10% beyond the start.
		/// </summary>
		internal double underRangeNormalizedValue = -0.1;
		/// <summary>
		/// Fraction of the arc extent the indicator may travel past the end of the scale; 0.1 lets
		/// it go 10% beyond the end.
		/// </summary>
		internal double overRangeNormalizedValue = 0.1;
		internal RTMeterAxis meterAxis;
		internal int indicatorSubtype = 1;
		internal ChartAttribute indicatorBackground = new ChartAttribute(System.Drawing.Color.Black, 1.0D, System.Drawing.Drawing2D.DashStyle.Solid, System.Drawing.Color.Black);
		internal bool indicatorBackgroundEnable;

		/// <summary>
		/// Performs error checking on all of the RTMeterIndicator properties. This function
		/// is also called internally in all the RTMeterIndicator chart functions.
		/// </summary>
		public override int ErrorCheck(int nerror)
		{
			return base.ErrorCheck(nerror);
		}
		private void InitDefaults()
		{
			ChartObjType = 5330;
			ZOrder = 150;
		}
		public RTMeterIndicator()
		{
			InitDefaults();
		}

		public void Copy(RTMeterIndicator source)
		{
			if (source != null)
			{
				base.Copy(source);
				underRangeNormalizedValue = source.underRangeNormalizedValue;
				overRangeNormalizedValue = source.overRangeNormalizedValue;
				meterAxis = source.meterAxis;
				indicatorSubtype = source.indicatorSubtype;
				// A null source background leaves this object's own background in place.
				if (source.indicatorBackground != null)
							indicatorBackground = (ChartAttribute) source.indicatorBackground.Clone();
			   indicatorBackgroundEnable = source.indicatorBackgroundEnable;

			}
		}

		/// <summary>
		/// Re-applies the defaults, so the type code and z-order set by InitDefaults win over
		/// earlier assignments.
		/// </summary>
		public void InitRTMeterIndicator(RTMeterCoordinates frame, RTProcessVar datasource, ChartAttribute attrib)
		{
			InitDefaults();
			SetChartObjScale(frame);
			SetRTDataSource(datasource);
			ChartObjAttributes = attrib;

		}

		/// <summary>
		/// Limits a value to the scale range widened by the under and over range fractions. With a
		/// scale from 0 to 100 and the defaults, the result lies between -10 and 110.
		/// </summary>
		protected double ClampIndicatorPosition(double mvalue)
		{
			RTMeterCoordinates meterframe;
			double minvalue, maxvalue;
			double arc_extent;

			meterframe = (RTMeterCoordinates)ChartObjScale;
			// The extent is negative for a reversed scale, which turns the limits round; they are
			// swapped back so the value is still held between them.
			arc_extent = meterframe.endArcScale - meterframe.StartArcScale;
			minvalue = meterframe.StartArcScale + arc_extent * underRangeNormalizedValue;
			maxvalue = meterframe.EndArcScale + arc_extent * overRangeNormalizedValue;
			if (minvalue > maxvalue)
			{
				double swap = minvalue;
				minvalue = maxvalue;
				maxvalue = swap;
			}

			if (mvalue < minvalue)
				mvalue = minvalue;

			if (mvalue > maxvalue)
				mvalue = maxvalue;

			return mvalue;

		}

		#region public properties

		public RTMeterAxis MeterAxis
		{
			get
			{
				return meterAxis;
			}
			set
			{
				meterAxis = value;
			}
		}

		public double UnderRangeNormalizedValue
		{
			get
			{
				return underRangeNormalizedValue;
			}
			set
			{
				underRangeNormalizedValue = value;
			}
		}
		public double OverRangeNormalizedValue
		{
			get
			{
				return overRangeNormalizedValue;
			}
			set
			{
				overRangeNormalizedValue = value;
			}
		}

		public int IndicatorSubtype
		{
			get
			{
				return indicatorSubtype;
			}
			set
			{
				indicatorSubtype = value;
			}
		}

		public ChartAttribute IndicatorBackground
		{
			get
			{
				return indicatorBackground;
			}
			set
			{
				indicatorBackground = value;
			}
		}

		public bool IndicatorBackgroundEnable
		{
			get
			{
				return indicatorBackgroundEnable;
			}
			set
			{
				indicatorBackgroundEnable = value;
			}
		}
		#endregion

	}

}
