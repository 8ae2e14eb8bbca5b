using System;
using System.Collections;
using System.Drawing;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// What the single and multi-value indicators share: one process variable per channel, alarm
    /// colouring, segment counting and the panel meters drawn with each channel.
    /// </summary>
    public abstract class RTIndicator : GraphObj
    {
        internal RTProcessVar[] processVars = new RTProcessVar[0];
        internal int numChannels;
        internal int primaryChannel;
        /// <summary>
        /// 1 fills the indicator in the colour of its channel's active alarm; 0 keeps its own.
        /// </summary>
        internal int alarmIndicatorColorMode = 1;
        internal ChartAttribute[] segmentAttributes = new ChartAttribute[0];
        internal ArrayList panelMeterList = new ArrayList();

        public void Copy(RTIndicator source)
        {
            if (source != null)
            {
                base.Copy(source);
                processVars = source.processVars;
                numChannels = source.numChannels;
                primaryChannel = source.primaryChannel;
                alarmIndicatorColorMode = source.alarmIndicatorColorMode;
                segmentAttributes = source.segmentAttributes;
                panelMeterList = (ArrayList)source.panelMeterList.Clone();
            }
        }

        public RTProcessVar GetRTProcessVar(int channel)
        {
            return processVars[channel];
        }

        public double GetCurrentProcessValue(int channel)
        {
            return processVars[channel].CurrentValue;
        }

        /// <summary>
        /// The channel's own attributes; the indicator's when it has none per channel.
        /// </summary>
        public ChartAttribute GetSegmentAttributes(int channel)
        {
            return channel < segmentAttributes.Length ? segmentAttributes[channel] : ChartObjAttributes;
        }

        /// <summary>
        /// The symbol colour of the channel's active alarm, which its process variable checked
        /// against the value; with none active, the channel's own fill colour.
        /// </summary>
        public Color GetAlarmFillColor(int channel, double value)
        {
            RTAlarm alarm = processVars[channel].GetActiveAlarm();
            return alarm != null ? alarm.AlarmSymbolColor : GetSegmentAttributes(channel).FillColor;
        }

        /// <summary>
        /// attrib, or with AlarmIndicatorColorMode 1 a copy of it in GetAlarmFillColor's colour.
        /// </summary>
        internal ChartAttribute GetAlarmAttributes(int channel, ChartAttribute attrib, double value)
        {
            if (alarmIndicatorColorMode != 1)
                return attrib;
            ChartAttribute alarmattrib = (ChartAttribute)attrib.Clone();
            alarmattrib.FillColor = GetAlarmFillColor(channel, value);
            alarmattrib.PrimaryColor = alarmattrib.FillColor;
            return alarmattrib;
        }

        /// <summary>
        /// Whole spacing steps from start to value, either way round: round mode 0 rounds down, 1
        /// to the nearest and any other up.
        /// </summary>
        public int GetNumSegments(double start, double value, double spacing, int roundMode)
        {
            double n = Math.Abs((value - start) / spacing);
            if (roundMode == 0)
                return (int)Math.Floor(n);
            if (roundMode == 1)
                return (int)Math.Round(n);
            return (int)Math.Ceiling(n);
        }

        /// <summary>
        /// Draws each panel meter of the list for the channel, placed against indicatorRect (in
        /// the indicator's physical units).
        /// </summary>
        public void DrawRTIndicatorStrings(Graphics g, int channel, Rectangle2D indicatorRect)
        {
            foreach (RTPanelMeter panelmeter in panelMeterList)
                panelmeter.DrawPanelMeter(g, processVars[channel], indicatorRect);
        }

        public void AddPanelMeter(RTPanelMeter panelmeter)
        {
            panelMeterList.Add(panelmeter);
        }

        public void ResetPanelMeterList()
        {
            panelMeterList.Clear();
        }

        public ArrayList PanelMeterList
        {
            get { return panelMeterList; }
            set { panelMeterList = value; }
        }

        public int NumChannels
        {
            get { return numChannels; }
        }

        public int AlarmIndicatorColorMode
        {
            get { return alarmIndicatorColorMode; }
            set { alarmIndicatorColorMode = value; }
        }
    }

    /// <summary>
    /// An indicator of one process variable.
    /// </summary>
    public abstract class RTSingleValueIndicator : RTIndicator
    {
        /// <summary>
        /// Dial layouts of RTAutoMeterIndicator.FormatOptions.
        /// </summary>
        public const int METER_BOTTOM = 0, METER_BOTTOM_MIRRORDARK = 1, METER_180RIGHT = 2, METER_180RIGHT_MIRRORDARK = 3,
            METER_180TOP = 4, METER_180TOP_MIRRORDARK = 5, METER_180LEFT = 6, METER_180LEFT_MIRRORDARK = 7,
            METER_180RIGHTNUMLEFT = 8, METER_180RIGHTNUMLEFT_MIRRORDARK = 9, METER_360 = 10,
            METER_360ALARMNUMERICINSIDE = 11, METER_360ALARMNUMERICTOP = 12;

        public void SetRTDataSource(RTProcessVar datasource)
        {
            processVars = new RTProcessVar[] { datasource };
            numChannels = 1;
        }
    }

    /// <summary>
    /// An indicator of several process variables, one bar (or cell) per channel. Bars are
    /// BarWidth thick, one per BarSpacing along the position axis, and run from FillBaseValue to
    /// the value: along x with BarOrient 0, along y otherwise.
    /// </summary>
    public abstract class RTMultiValueIndicator : RTIndicator
    {
        /// <summary>
        /// Indicator subtypes: a solid bar, a pointer on a track, a ladder of segments up to the
        /// value, only the value's segment.
        /// </summary>
        public const int SINGLE_IND_SEGMENT = 0, SINGLE_IND_SYMBOL_VERT = 1, MULTI_IND_SEGMENT_ACCUMULATE = 2, MULTI_IND_SEGMENT_INCREMENT = 3;

        internal double barWidth = 1;
        internal double barSpacing = 1;
        internal double fillBaseValue;
        internal int barJust;
        internal int barOrient;

        public void Copy(RTMultiValueIndicator source)
        {
            if (source != null)
            {
                base.Copy(source);
                barWidth = source.barWidth;
                barSpacing = source.barSpacing;
                fillBaseValue = source.fillBaseValue;
                barJust = source.barJust;
                barOrient = source.barOrient;
            }
        }

        public void SetRTDataSource(RTProcessVar[] datasource)
        {
            processVars = datasource;
            numChannels = datasource.Length;
        }

        public void InitSegmentAttributes(ChartAttribute attrib, int n)
        {
            InitSegmentAttributes(new ChartAttribute[] { attrib }, n);
        }

        /// <summary>
        /// Gives n channels their attributes; channels past the end of the array take the last.
        /// </summary>
        public void InitSegmentAttributes(ChartAttribute[] attribs, int n)
        {
            segmentAttributes = new ChartAttribute[n];
            for (int i = 0; i < n; i++)
                segmentAttributes[i] = attribs[Math.Min(i, attribs.Length - 1)];
        }

        public void MakeMultiValueAttribArray(ChartAttribute[] attribs, int n)
        {
            InitSegmentAttributes(attribs, n);
        }

        /// <summary>
        /// Fills result with the bar from FillBaseValue to the value, BarWidth thick from the
        /// position: called as (value, position) with BarOrient 0, else as (position, value).
        /// </summary>
        public void CalcBarRect(double x, double y, Rectangle2D result)
        {
            if (barOrient == 0)
                result.Copy(new Rectangle2D(Math.Min(fillBaseValue, x), y, Math.Abs(x - fillBaseValue), barWidth));
            else
                result.Copy(new Rectangle2D(x, Math.Min(fillBaseValue, y), barWidth, Math.Abs(y - fillBaseValue)));
        }

        public void SetBarOrient(int orient)
        {
            barOrient = orient;
        }

        public int BarOrient
        {
            get { return barOrient; }
        }

        public double BarWidth
        {
            get { return barWidth; }
            set { barWidth = value; }
        }

        public double FillBaseValue
        {
            get { return fillBaseValue; }
            set { fillBaseValue = value; }
        }

        public int BarJust
        {
            get { return barJust; }
            set { barJust = value; }
        }
    }

    /// <summary>
    /// Codes shared by the indicators: no error, and the enabled state.
    /// </summary>
    public class RTConstants
    {
        public const int NOERROR = 0;
        public const int ENABLE = 1;
    }

    /// <summary>
    /// Indicator types of RTAutoMeterIndicator.
    /// </summary>
    public class RTMeterPlot
    {
        public const int NEEDLE = 0, ARC = 1, SYMBOL = 2;
    }
}
