using System;
using System.Drawing;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// A text box that an indicator draws with a channel, showing its own process variable or,
    /// when it has none, the channel's. PanelMeterPosition places it: 12 at the bottom edge of
    /// the view, 13 at its top edge, 35 below and 36 above the reference meter, 100 at its own
    /// location, and any other code at the centre of the indicator, in the template's
    /// justification. The nudge then moves it by device pixels.
    /// </summary>
    public abstract class RTPanelMeter : GraphObj
    {
        internal RTProcessVar processVar;
        internal ChartText template;
        internal int panelMeterPosition = 47;
        internal RTPanelMeter positionReference;
        internal Point2D panelMeterNudge = new Point2D();
        /// <summary>
        /// With an active alarm, 1 fills the box and 2 draws the text in the alarm's colour; 0
        /// keeps the template's colours.
        /// </summary>
        internal int alarmIndicatorColorMode;
        internal bool frame3DEnable = true;
        /// <summary>
        /// Device box of the last draw, for the meters placed against this one.
        /// </summary>
        internal RectangleF panelMeterBox;

        internal RTPanelMeter(PhysicalCoordinates frame, RTProcessVar datasource, ChartAttribute attrib, ChartText texttemplate)
        {
            ChartObjScale = frame;
            processVar = datasource;
            template = texttemplate;
            template.ChartObjAttributes = attrib;
        }

        internal abstract string GetPanelMeterString(RTProcessVar datasource);

        internal void DrawPanelMeter(Graphics g2, RTProcessVar channelvar, Rectangle2D indicatorRect)
        {
            if (GetChartObjEnable() != RTConstants.ENABLE)
                return;
            RTProcessVar pv = processVar ?? channelvar;
            int xjust = template.XJust, yjust = template.YJust;
            Rectangle2D view = new Rectangle2D();
            ChartObjScale.ConvertRect(view, 0, new Rectangle2D(0, 0, 1, 1), 3);
            RectangleF reference = positionReference == null ? RectangleF.Empty : positionReference.panelMeterBox;
            Point2D anchor;
            switch (panelMeterPosition)
            {
                case 12:
                    anchor = new Point2D(view.X + view.Width / 2, view.Y + view.Height);
                    xjust = ChartText.CENTER;
                    yjust = ChartText.BOTTOM;
                    break;
                case 13:
                    anchor = new Point2D(view.X + view.Width / 2, view.Y);
                    xjust = ChartText.CENTER;
                    yjust = ChartText.TOP;
                    break;
                case 35 when positionReference != null:
                    anchor = new Point2D(reference.X + reference.Width / 2, reference.Bottom);
                    xjust = ChartText.CENTER;
                    yjust = ChartText.TOP;
                    break;
                case 36 when positionReference != null:
                    anchor = new Point2D(reference.X + reference.Width / 2, reference.Top);
                    xjust = ChartText.CENTER;
                    yjust = ChartText.BOTTOM;
                    break;
                case 100:
                    anchor = ChartObjScale.ConvertCoord(0, GetLocation(), PositionType);
                    break;
                default:
                    anchor = ChartObjScale.ConvertCoord(0, new Point2D(indicatorRect.X + indicatorRect.Width / 2, indicatorRect.Y + indicatorRect.Height / 2), 1);
                    break;
            }
            RTAlarm alarm = pv.GetActiveAlarm();
            ChartAttribute attrib = template.ChartObjAttributes;
            Color textcolor = alarm != null && alarmIndicatorColorMode == 2 ? alarm.AlarmTextColor : template.LineColor;
            Color boxcolor = alarm != null && alarmIndicatorColorMode == 1 ? alarm.AlarmSymbolColor : attrib.FillColor;
            panelMeterBox = template.DrawText(g2, GetPanelMeterString(pv), anchor.X + panelMeterNudge.X, anchor.Y + panelMeterNudge.Y,
                xjust, yjust, textcolor, boxcolor);
            if (frame3DEnable)
                RT3DFrame.DrawBevel(g2, panelMeterBox, attrib.PrimaryColor, (int)Math.Max(1, attrib.LineWidth));
        }

        public void SetPositionReference(RTPanelMeter reference)
        {
            positionReference = reference;
        }

        public int PanelMeterPosition
        {
            get { return panelMeterPosition; }
            set { panelMeterPosition = value; }
        }

        public Point2D PanelMeterNudge
        {
            get { return panelMeterNudge; }
            set { panelMeterNudge = value; }
        }

        public int AlarmIndicatorColorMode
        {
            get { return alarmIndicatorColorMode; }
            set { alarmIndicatorColorMode = value; }
        }

        public bool Frame3DEnable
        {
            get { return frame3DEnable; }
            set { frame3DEnable = value; }
        }
    }

    /// <summary>
    /// A panel meter showing the value with NumericTemplate.DecimalPos decimals.
    /// </summary>
    public class RTNumericPanelMeter : RTPanelMeter
    {
        public RTNumericPanelMeter(PhysicalCoordinates frame, RTProcessVar datasource, ChartAttribute attrib)
            : base(frame, datasource, attrib, new NumericLabel())
        {
        }

        internal override string GetPanelMeterString(RTProcessVar datasource)
        {
            return datasource.CurrentValue.ToString("F" + NumericTemplate.DecimalPos);
        }

        public NumericLabel NumericTemplate
        {
            get { return (NumericLabel)template; }
        }
    }

    /// <summary>
    /// A panel meter showing the message of the active alarm or, with none active, that of the
    /// process variable's type 0 alarm (such as "OK").
    /// </summary>
    public class RTAlarmPanelMeter : RTPanelMeter
    {
        public RTAlarmPanelMeter(PhysicalCoordinates frame, RTProcessVar datasource, ChartAttribute attrib)
            : base(frame, datasource, attrib, new ChartText())
        {
        }

        internal override string GetPanelMeterString(RTProcessVar datasource)
        {
            RTAlarm alarm = datasource.GetActiveAlarm();
            if (alarm != null)
                return alarm.AlarmMessage;
            foreach (RTAlarm a in datasource.alarmList)
                if (a.AlarmType == 0)
                    return a.AlarmMessage;
            return "";
        }

        public ChartText AlarmTemplate
        {
            get { return template; }
        }
    }

    /// <summary>
    /// A panel meter showing the tag name (string type 2) or the units (3) of the process
    /// variable.
    /// </summary>
    public class RTStringPanelMeter : RTPanelMeter
    {
        internal int stringType;

        public RTStringPanelMeter(PhysicalCoordinates frame, RTProcessVar datasource, ChartAttribute attrib, int stringtype)
            : base(frame, datasource, attrib, new ChartText())
        {
            stringType = stringtype;
        }

        internal override string GetPanelMeterString(RTProcessVar datasource)
        {
            return stringType == 2 ? datasource.TagName : stringType == 3 ? datasource.UnitsString : "";
        }

        public ChartText StringTemplate
        {
            get { return template; }
        }
    }
}
