/*
 * Draws a circular process meter. It builds one shared coordinate frame plus two backgrounds, an
 * axis with labels, a needle, arc or symbol indicator, and four panel meters (alarm, numeric, tag,
 * units) that all read the same process variable. The constructor creates every object and applies
 * the bottom layout through FormatOptions. Property setters and FormatOptions change only fields
 * and object settings. BuildChart pushes those fields into the frame, picks the active indicator
 * and adds the objects to the view. Draw rebuilds only after a resize or when buildFlag is false,
 * then scales the frame radius by the control's height-to-width ratio.
 */
namespace com.ixnerel.rtgraphnetcf
{
using System;
using chart2d=com.ixnerel.chart2dnetcf;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

/// <summary>
/// RTAutoMeterIndicator - This class displays a linear or circular process meter.
/// </summary>
public class RTAutoMeterIndicator : RTAutoIndicator
{
    /// <summary>
    /// Chooses the active indicator in InitMeterNeedle: RTMeterPlot.NEEDLE, ARC or SYMBOL, and any
    /// other value falls back to the needle.
    /// </summary>
    internal int indicatorType;
    /// <summary>
    /// Copied into meterFrame at each build. The 180TOP formats set it true and the 360 formats set
    /// it false; every other format leaves it as it was.
    /// </summary>
    internal bool arcDirection;
    /// <summary>
    /// Arc center in meterFrame units; like the other arc fields it reaches the frame only through
    /// UpdateMeterFrames during a build.
    /// </summary>
    internal double centerX;
    internal double centerY;
    /// <summary>
    /// One frame instance is shared as ChartObjScale by the backgrounds, axis, labels, indicators
    /// and panel meters, so re-initializing it moves all of them together.
    /// </summary>
    internal RTMeterCoordinates meterFrame;
    /// <summary>
    /// The three indicators are created once and kept; only the one referenced by meterIndicator is
    /// added to the chart.
    /// </summary>
    internal RTMeterArcIndicator meterArcIndicator;
    internal RTMeterNeedleIndicator meterNeedleIndicator;
    internal RTMeterSymbolIndicator meterSymbolIndicator;
    /// <summary>
    /// Owns the panel meter list for the current build and is the indicator the axis follows.
    /// </summary>
    internal RTMeterIndicator meterIndicator;
    /// <summary>
    /// This initial instance is replaced in InitDefaults by the axis the frame returns from
    /// GetCompatibleAxis.
    /// </summary>
    internal RTMeterAxis meterAxis = new RTMeterAxis();
    internal RTMeterAxisLabels meterAxisLab = new RTMeterAxisLabels();
    /// <summary>
    /// These three defaults shape only the first frame; the constructor's
    /// FormatOptions(METER_BOTTOM) then sets 215, 250 and 0.8, which take effect at the first
    /// build.
    /// </summary>
    internal double startArcAngle=220.0;
    internal double arcExtent=260.0;
    internal double arcRadius=0.75;

    /// <summary>
    /// Default constructor
    /// </summary>
    public RTAutoMeterIndicator()
    {
        // InitDefaults finishes inside the constructor, so the needle and panel meters exist
        // before any property such as NeedleLineColor dereferences them.
        defaultConstructor = true;
        InitDefaults();
    }


    /// <summary>
    /// Set the meter scale parameters.
    /// </summary>
    /// <param name="startarcangle">starting angle on the arc, degrees</param>
    /// <param name="arcextent">how many degrees the arc extends</param>
    /// <param name="startarcscale">lower indicator display range</param>
    /// <param name="endarcscale">upper indicator display range</param>
    /// <param name="arcdirection">clockwise or counterclockwise arc</param>
    /// <param name="x">x center position, meters</param>
    /// <param name="y">y center position, meters</param>
    /// <param name="arcradius">radius of arc meters</param>
    public void SetMeterFrame(double startarcangle,double arcextent,double startarcscale,
        double endarcscale,bool arcdirection,double x,double y,double arcradius)
    {
        // Only stores the values: the scale ends become the inherited min/max indicator values,
        // and nothing is redrawn until BuildChart runs.
        startArcAngle=startarcangle;
        arcExtent=arcextent;
        minIndicatorValue=startarcscale;
        maxIndicatorValue=endarcscale;
        arcDirection=arcdirection;
        centerX=x;
        centerY=y;
        arcRadius=arcradius;
    }


    /// <summary>
    /// Set the default attributes for the various components of the display.
    /// </summary>
    private void InitDefaults()
    {

        // This value is recomputed once the new background is assigned, so the 2.0 line width set
        // here is what nudges the panel meters.
        double lwidth = graphBackground.ChartObjAttributes.LineWidth;

        // make sure that each instance of control has a unique chart object type

        chartObjType=5465;


        SetMinimumSize(new Size(25,25));

        // Built from the field defaults: start 220, extent 260, radius 0.75, center (0, 0).
        meterFrame = new RTMeterCoordinates(startArcAngle, arcExtent,minIndicatorValue, maxIndicatorValue, arcDirection, centerX, centerY, arcRadius);

        graphBorder = new chart2d.Rectangle2D(.1,.2,.8,.6);
        // The frame gets a copy of the border, and BuildChart copies it again on each build, so
        // later edits to graphBorder show up at the next build.
        meterFrame.GraphBorderFrame = (chart2d.Rectangle2D)graphBorder.Clone();

        faceplateBackground = true;
        // The graph background is created with index 0 and the plot background with index 1, both
        // scaled by the shared frame.
        graphBackground = new chart2d.Background(meterFrame, 0,Color.White);
        graphBackground.ChartObjAttributes = new chart2d.ChartAttribute(Color.LightBlue, 2.0, DashStyle.Solid, Color.LightBlue);
        lwidth = graphBackground.ChartObjAttributes.LineWidth;
        plotBackground = new chart2d.Background(meterFrame, 1,Color.White);

        meterAxis = meterFrame.GetCompatibleAxis(meterNeedleIndicator);// intitialize axis
        meterAxis.LineWidth = 2.0;
        meterAxis.MajorTickLineWidth = 2.0;
        meterAxis.MinorTickLineWidth = 1.0;
        meterAxis.ChartObjScale = meterFrame;

        // The labels come from the axis so they use the same tick layout, and then get the default
        // label font.
        meterAxisLab = meterAxis.GetCompatibleAxisLabels();
        meterAxisLab.SetTextFont(defaultAxisLabelsFont);
        meterAxisLab.ChartObjScale = meterFrame;

        // Three alarms with limits of 20 (low, blue), 70 (high, red) and 50 (setpoint, green,
        // message "OK") go into the inherited alarmList in that order.
        lowAlarm = new RTAlarm(1, 20.0);
        lowAlarm.AlarmMessage = "Low Alarm";
        lowAlarm.AlarmSymbolColor = Color.Blue;
        lowAlarm.AlarmTextColor = Color.Blue;

        highAlarm = new RTAlarm(2, 70.0);
        highAlarm.AlarmMessage = "High Alarm";
        highAlarm.AlarmSymbolColor = Color.Red;
        highAlarm.AlarmTextColor = Color.Red;

        setpointAlarm = new RTAlarm(0, 50.0);
        setpointAlarm.AlarmMessage = "OK";
        setpointAlarm.AlarmSymbolColor = Color.Green;

        alarmList.Add(lowAlarm);
        alarmList.Add(highAlarm);
        alarmList.Add(setpointAlarm);

        // Must run before the panel meters and indicators below, because each of them is
        // constructed with processVariable.
        InitRTProcessVar();

        alarmPanelMeter = new RTAlarmPanelMeter(meterFrame, processVariable, panelMeterAttribute);
        alarmPanelMeter.PanelMeterPosition = 12;
        alarmPanelMeter.AlarmTemplate.TextBgMode = true;
        alarmPanelMeter.AlarmTemplate.LineColor = Color.SpringGreen;
        alarmPanelMeter.AlarmTemplate.TextFont = defaultAlarmFont;
        // With the default 2.0 line width this nudge is (0, -2); the tag meter below is nudged the
        // opposite way, (0, +2).
        alarmPanelMeter.PanelMeterNudge = new chart2d.Point2D(0.0, -(lwidth));
        alarmPanelMeter.AlarmIndicatorColorMode = 2;
       

        numericPanelMeter = new RTNumericPanelMeter(meterFrame, processVariable, panelMeterAttribute);
        numericPanelMeter.PanelMeterPosition = 36;
        // The numeric and alarm meters each take the other as their position reference.
        numericPanelMeter.SetPositionReference(alarmPanelMeter);
        alarmPanelMeter.SetPositionReference(numericPanelMeter);
        numericPanelMeter.NumericTemplate.TextBgMode = true;
        numericPanelMeter.NumericTemplate.LineColor = Color.SpringGreen;
        numericPanelMeter.NumericTemplate.TextFont = defaultDataValueFont;
        numericPanelMeter.NumericTemplate.DecimalPos = 0;

        numericPanelMeter.AlarmIndicatorColorMode = 2;

        tagPanelMeter = new RTStringPanelMeter(meterFrame, processVariable, tagAttribute, 2);
        tagPanelMeter.PanelMeterPosition = 13;
        tagPanelMeter.StringTemplate.TextBgMode = true;
        tagPanelMeter.StringTemplate.TextFont = defaultTagFont;
        tagPanelMeter.PanelMeterNudge = new chart2d.Point2D(0.0, lwidth);
        tagPanelMeter.AlarmIndicatorColorMode = 0;

        unitsPanelMeter = new RTStringPanelMeter(meterFrame, processVariable, tagAttribute, 3);
        unitsPanelMeter.PanelMeterPosition = 100;
        unitsPanelMeter.StringTemplate.XJust = chart2d.ChartText.CENTER;
        unitsPanelMeter.StringTemplate.YJust = chart2d.ChartText.BOTTOM;
        // Bottom-justified at (0, 0.2). The 180TOP formats move it to (0, -0.2) and top-justify
        // it.
        unitsPanelMeter.SetLocation(0.0, 0.2);
        unitsPanelMeter.StringTemplate.TextBgMode = true;
        unitsPanelMeter.SetPositionReference(tagPanelMeter);
        unitsPanelMeter.StringTemplate.TextFont = defaultUnitsFont;
        unitsPanelMeter.PanelMeterNudge = new chart2d.Point2D(0.0, 0.0);
        unitsPanelMeter.AlarmIndicatorColorMode = 0;
        unitsPanelMeter.Frame3DEnable = false;
        unitsPanelMeter.StringTemplate.TextBgMode = false;

        // Built after the process variable exists, all three on the same frame, with the needle
        // active by default.
        meterNeedleIndicator = new RTMeterNeedleIndicator(meterFrame, processVariable);
        meterArcIndicator = new RTMeterArcIndicator(meterFrame, processVariable);
        meterSymbolIndicator = new RTMeterSymbolIndicator(meterFrame, processVariable);

        meterIndicator = meterNeedleIndicator;

        // Applies the default layout: start 215, extent 250, center (0, -0.25), radius 0.8.
        FormatOptions(RTMeterIndicator.METER_BOTTOM);
    }

    /// <summary>
    /// Update the display coordinates and objects
    /// </summary>
    private void UpdateMeterFrames()
    {

        // Re-initializes the frame from the current fields and points each object back at it. The
        // arc and symbol indicators are not listed here; InitMeterNeedle sets the scale of
        // whichever one is active.
        meterFrame.InitMeterCoordinates(startArcAngle, arcExtent, minIndicatorValue, maxIndicatorValue, arcDirection, centerX, centerY, arcRadius);
        graphBackground.ChartObjScale = meterFrame;
        plotBackground.ChartObjScale = meterFrame;
        meterAxis.ChartObjScale = meterFrame;
        meterAxisLab.ChartObjScale = meterFrame;
        meterNeedleIndicator.ChartObjScale = meterFrame;;
        numericPanelMeter.ChartObjScale = meterFrame;
        alarmPanelMeter.ChartObjScale = meterFrame;
        tagPanelMeter.ChartObjScale = meterFrame;
        unitsPanelMeter.ChartObjScale = meterFrame;
    }

    /// <summary>
    /// Initialize the colors and formats used in the meter indicator.
    /// </summary>
    /// <param name="indicatortype">Indicator Type: needle, arc, or symbol indicator</param>
    /// <param name="colr">Color to use.</param>
    private void InitMeterNeedle(int indicatortype,Color colr)
    {

        // Creates the process variable if it is missing, so the active indicator always gets a
        // data source.
        indicatorType=indicatortype;
        if(processVariable==null)
        InitRTProcessVar();

        switch (indicatorType)
        {
            case RTMeterPlot.NEEDLE:
                meterIndicator = meterNeedleIndicator;
                break;

            case RTMeterPlot.ARC:
                meterIndicator = meterArcIndicator;
                break;

            case RTMeterPlot.SYMBOL:
                meterIndicator = meterSymbolIndicator;
                break;

            default:
                meterIndicator = meterNeedleIndicator;

                break;
        }
        // Binds the chosen indicator to the frame and the data, and makes the axis follow it.
        meterIndicator.SetChartObjScale(meterFrame);
        meterIndicator.SetRTDataSource(processVariable);
        meterAxis.MeterIndicator = meterIndicator;
        
        // Runs on every build with the inherited plotAttrib.FillColor, so primary and fill colors
        // set directly on the active indicator are replaced each time.
        SetDefaultPlotAttributes(meterIndicator,colr);

    }
    /// <summary>
    /// The default formats provided for various display formats.
    /// </summary>
    /// <param name="format">Indicator Formats (RTMeterIndicator.METER_BOTTOM, METER_180LEFT, etc.)</param>
    public override void FormatOptions(int format)
    {
         // Margins grow with the indicator's ResizeMultiplier. With the 2.0 line width and a
         // multiplier of 1, npmarg is 4 and lwidth is 2, so a 2*npmarg nudge is 8 units.
         double lwidth = graphBackground.ChartObjAttributes.LineWidth;
        double npmarg = 4;

        // Used only by METER_360ALARMNUMERICTOP. For a control 200 wide and 100 high the ratio is
        // 0.5, giving a stored radius of 0.8*0.5 = 0.4, which Draw then scales again by the same
        // ratio.
        double aspectratio=((double)Height/(double)Width);

        if (meterIndicator != null)
        {
            npmarg *= meterIndicator.ResizeMultiplier;
            lwidth *= meterIndicator.ResizeMultiplier;
        }

        switch (format)
        {
            // An unknown format changes nothing. Known formats also reset nothing they do not
            // name: panel positions, justifications and the tick direction 2 set by one format
            // remain if another format is applied later.
            default:
                break;
            case RTMeterIndicator.METER_BOTTOM:
                {
                    // Lowers the center to -0.25 so the 250-degree arc has room for the panel
                    // meters.
                    startArcAngle = 215;
                    arcExtent = 250;
                    centerX = 0; centerY = -0.25;
                    arcRadius = 0.8;
                }
                break;
            case RTMeterIndicator.METER_BOTTOM_MIRRORDARK:
                {
                    startArcAngle = 215;
                    arcExtent = 250;
                    centerX = 0; centerY = -0.5;
                    arcRadius = 0.8;
                    // The mirror-dark variants share the same steps: tick direction 2, labels
                    // following the tick direction, OverlapLabelMode 0 and AxisLabelsEnds 7.
                    meterAxis.SetAxisTickDir(2);
                    meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
                    meterAxisLab.OverlapLabelMode = 0;
                    meterAxisLab.AxisLabelsEnds = 7;
               }
                break;
            case RTMeterIndicator.METER_180RIGHT:
                {
                    startArcAngle = 180;
                    arcExtent = 180;centerX=0;
                    centerY = -.5;
                    arcRadius = 1.1;

               }
                break;
            case RTMeterIndicator.METER_180RIGHT_MIRRORDARK:
                {
                    startArcAngle = 180;
                    arcExtent = 180;
                    centerX = 0; centerY = -.5;
                    arcRadius = 0.8;
                    meterAxis.SetAxisTickDir(2);
                    meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
                    meterAxisLab.OverlapLabelMode = 0;
                    meterAxisLab.AxisLabelsEnds = 7;
                }
                break;
            case RTMeterIndicator.METER_180TOP:
                {
                    // Centered at y 0.8 with the direction flag set true, so the units text is
                    // moved below the center and top-justified.
                    arcDirection = true;
                    startArcAngle = 180;
                    arcExtent = 180; centerX = 0;
                    centerY = 0.8;
                    arcRadius = 1.0;

                    unitsPanelMeter.SetLocation(0.0, -0.2);
                    unitsPanelMeter.StringTemplate.YJust = chart2d.ChartText.TOP;
                    
                }
                break;
            case RTMeterIndicator.METER_180TOP_MIRRORDARK:
                {
                    arcDirection = true;
                    startArcAngle = 180;
                    arcExtent = 180;
                    centerX = 0; centerY = 0.8;
                    arcRadius = 0.8;
                    meterAxis.SetAxisTickDir(2);
                    unitsPanelMeter.SetLocation(0.0, -0.2);
                    unitsPanelMeter.StringTemplate.YJust = chart2d.ChartText.TOP;

                    meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
                    meterAxisLab.OverlapLabelMode = 0;
                    meterAxisLab.AxisLabelsEnds = 7;
                }
                break;

            case RTMeterIndicator.METER_180LEFT:
                {
                    startArcAngle = 90;
                    arcExtent = 180;
                    centerX = 0; centerY = -0;
                    // The numeric readout is right-justified and nudged left by 2*npmarg (-8 with
                    // the default margin), and the units meter is positioned relative to it.
                    numericPanelMeter.PanelMeterPosition = 47;
                    numericPanelMeter.NumericTemplate.XJust = chart2d.ChartText.RIGHT;
                    numericPanelMeter.NumericTemplate.YJust = chart2d.ChartText.CENTER;
                    numericPanelMeter.PanelMeterNudge = new chart2d.Point2D(-npmarg*2, 0.0);
                    arcRadius = .7;

                    unitsPanelMeter.PanelMeterPosition = 35;
                    unitsPanelMeter.SetPositionReference(numericPanelMeter);

                }
                break;
            case RTMeterIndicator.METER_180LEFT_MIRRORDARK:
                {
                    startArcAngle = 90;
                    arcExtent = 180;
                    centerX = 0; centerY = -0;
                    numericPanelMeter.PanelMeterPosition = 47;
                    numericPanelMeter.NumericTemplate.XJust = chart2d.ChartText.RIGHT;
                    numericPanelMeter.NumericTemplate.YJust = chart2d.ChartText.CENTER;
                    numericPanelMeter.PanelMeterNudge = new chart2d.Point2D(-npmarg * 2, 0.0);
                    unitsPanelMeter.PanelMeterPosition = 35;
                    unitsPanelMeter.SetPositionReference(numericPanelMeter);
                    // A smaller radius than the plain 180LEFT layout (0.4 against 0.7), combined
                    // with the inward tick direction.
                    arcRadius = 0.4;
                    meterAxis.SetAxisTickDir(2);
                    meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
                    meterAxisLab.OverlapLabelMode = 0;
                    meterAxisLab.AxisLabelsEnds = 7;

                }
                break;
            case RTMeterIndicator.METER_180RIGHTNUMLEFT:
                {
                    // The 180-degree arc starts at 270, with the numeric readout left-justified
                    // and nudged right by 2*npmarg.
                    startArcAngle = 270;
                    arcExtent = 180;
                    centerX = 0; centerY = -0;
                    
                    numericPanelMeter.PanelMeterPosition = 47;
                    numericPanelMeter.NumericTemplate.XJust = chart2d.ChartText.LEFT;
                    numericPanelMeter.NumericTemplate.YJust = chart2d.ChartText.CENTER;
                    numericPanelMeter.PanelMeterNudge = new chart2d.Point2D(npmarg*2, 0.0);
                    arcRadius = .7;

                    unitsPanelMeter.PanelMeterPosition = 35;
                    unitsPanelMeter.SetPositionReference(numericPanelMeter);

                }
                break;
            case RTMeterIndicator.METER_180RIGHTNUMLEFT_MIRRORDARK:
                {
                    startArcAngle = 270;
                    arcExtent = 180;
                    centerX = 0; centerY = -0;

                    numericPanelMeter.PanelMeterPosition = 47;
                    numericPanelMeter.NumericTemplate.XJust = chart2d.ChartText.LEFT;
                    numericPanelMeter.NumericTemplate.YJust = chart2d.ChartText.CENTER;
                    numericPanelMeter.PanelMeterNudge = new chart2d.Point2D(npmarg * 2, 0.0);
                    arcRadius = 0.35;
                    unitsPanelMeter.PanelMeterPosition = 35;
                    unitsPanelMeter.SetPositionReference(numericPanelMeter);
                    meterAxis.SetAxisTickDir(2);
                    meterAxisLab.SetAxisLabelsDir(meterAxis.GetAxisTickDir());
                    meterAxisLab.OverlapLabelMode = 0;
                    meterAxisLab.AxisLabelsEnds = 7;

                }
                break;
            case RTMeterIndicator.METER_360:
                {
                    // A full 360-degree circle starting at 90 with the direction flag false,
                    // centered slightly above the origin at y 0.15.
                    startArcAngle = 90;
                    arcExtent = 360;
                    arcDirection = false;
                    arcRadius = .7;
                    centerX = 0;
                    centerY = 0.15;
                }
                break;
            case RTMeterIndicator.METER_360ALARMNUMERICINSIDE:
                {
                    // Both readouts use position 100 with explicit SetLocation points. The alarm
                    // nudge (-lwidth, -lwidth-2*npmarg) is (-2, -10) with the default widths.
                    numericPanelMeter.PanelMeterPosition = 100;
                    numericPanelMeter.NumericTemplate.XJust = chart2d.ChartText.RIGHT;
                    numericPanelMeter.NumericTemplate.YJust = chart2d.ChartText.TOP;
                    numericPanelMeter.SetLocation(1.0, 0.2, 3);
                    numericPanelMeter.PanelMeterNudge = new chart2d.Point2D(-lwidth, 0.0);
                    alarmPanelMeter.PanelMeterPosition = 100;
                    alarmPanelMeter.AlarmTemplate.XJust = chart2d.ChartText.RIGHT;
                    alarmPanelMeter.AlarmTemplate.YJust = chart2d.ChartText.BOTTOM;
                    alarmPanelMeter.SetLocation(1.0, 1.0, 3);
                    alarmPanelMeter.PanelMeterNudge = new chart2d.Point2D(-lwidth, -lwidth-2*npmarg);
                    startArcAngle = 90;
                    arcExtent = 360;
                    arcDirection = false;
                    arcRadius = .7;
                    centerX = -0;
                    centerY = -0;
                }
                break;
            case RTMeterIndicator.METER_360ALARMNUMERICTOP:
                {
                    numericPanelMeter.PanelMeterPosition = 47;
                    numericPanelMeter.NumericTemplate.XJust = chart2d.ChartText.CENTER;
                    numericPanelMeter.NumericTemplate.YJust = chart2d.ChartText.TOP;
                    numericPanelMeter.PanelMeterNudge = new chart2d.Point2D(0.0, 2*npmarg);
                    startArcAngle = 90;
                    arcExtent = 360;
                    arcDirection = false;
                    // The radius depends on the control's shape when this runs, so calling this
                    // format before the control is sized uses that earlier ratio.
                    arcRadius = .8*aspectratio;
                    centerX = 0;
                    centerY = -0;
                   
                }
                break;
        }

    }

    /// <summary>
    /// Fills the indicator with a single color used for both primary and fill, and turns on its
    /// background.
    /// </summary>
    private void SetDefaultPlotAttributes(RTMeterIndicator plot,Color colr)
    {
        plot.ChartObjAttributes.PrimaryColor = colr;
        plot.ChartObjAttributes.FillColor = colr;
        plot.ChartObjAttributes.FillFlag = true;
        plot.IndicatorBackgroundEnable = true;
    }

    /// <summary>
    /// This method assembles all the objects together to draw a meter indicator.
    /// </summary>
    public override void BuildChart()
    {
        // Uses the control itself as the target ChartView.
        BuildChart(this);
    }

    /// <summary>
    /// Predraw routine to initalize variuous object drawing parameters.
    /// </summary>
    private void PreDrawGraphObjects()
    {
            // buildFlag is true only during the base PreRender and is left false afterward, so the
            // Draw after an explicit BuildChart call builds again.
            buildFlag = true;
            base.PreRender();
            buildFlag = false;
    }

    /// <summary>
    /// This method assembles all the objects together to draw a meter indicator.
    /// </summary>
    /// <param name="chartVu">ChartView to use.</param>
    public void BuildChart(chart2d.ChartView chartVu)
    {
        // Clearing the view's objects and the previous indicator's panel list first keeps repeated
        // builds from adding duplicates.
        chartVu.ResetChartObjectList();
        meterIndicator.ResetPanelMeterList();
        // The indicator must be chosen before UpdateMeterFrames, which re-initializes the frame it
        // now uses.
        InitMeterNeedle(indicatorType, plotAttrib.FillColor);
        UpdateMeterFrames();
        meterFrame.GraphBorderFrame = (chart2d.Rectangle2D)graphBorder.Clone();

        // create the faceplate and background graph objects.
        BuildBackground(chartVu);

        // All four panel meters hang off the active indicator, so they are drawn only through it.
        meterIndicator.AddPanelMeter(alarmPanelMeter);
        meterIndicator.AddPanelMeter(numericPanelMeter);
        meterIndicator.AddPanelMeter(tagPanelMeter);
        meterIndicator.AddPanelMeter(unitsPanelMeter);
        chartVu.AddChartObject(meterIndicator);

        // The needle's length takes the unscaled arcRadius field and is reset on every build, even
        // when the needle is not active.
        meterNeedleIndicator.NeedleLength = arcRadius;
        meterNeedleIndicator.NeedleOverhang = 0.1;

        meterAxis.LineColor = Color.Black;
        // The axis range is recalculated after the frame is updated, so ticks follow the current
        // min/max indicator values.
        meterAxis.CalcAutoAxis();
        chartVu.AddChartObject(meterAxis);

        // The labels are bound to the axis only after its range has been computed.
        meterAxisLab.SetBaseAxis(meterAxis);
        chartVu.AddChartObject(meterAxisLab);
        PreDrawGraphObjects();
     }

    /// <summary>
    /// Updates the needle position to the given value.
    /// </summary>
    /// <param name="value">Value to position indicator to.</param>
    /// <param name="updatedraw">Update Drawing display when called from user code.</param>
    public void UpdateMeter(double value,bool updatedraw)
    {
        // Forwards to the inherited UpdateIndicator; a layout change does not trigger a rebuild
        // here.
        UpdateIndicator(value, updatedraw);
    }

    /// <summary>
    /// Draws the meter indicator display.
    /// </summary>
    /// <param name="g">System.Drawing Graphics context for the UserControl.</param>
    public override void Draw(Graphics g)
    {

        // A size change clears buildFlag and forces a full rebuild before drawing.
        if (ObjectResized(DisplayRectangle.Width, DisplayRectangle.Height))
            buildFlag = false;

        if (!buildFlag)
            BuildChart(this);

        double aspectratio=((double)Height/(double)Width);
        // The frame radius is set from the unscaled field on every draw, so the scaling never
        // compounds. For example, a 200 by 100 control with radius 0.8 draws at 0.8*0.5 = 0.4.
        meterFrame.arcRadius = arcRadius*aspectratio;
        buildFlag = true;
        base.Draw(g);
    }

    /// <summary>
    /// Returns the live frame. Its arc parameters are reset from this control's fields at each
    /// build.
    /// </summary>
    public RTMeterCoordinates MeterFrame
    {
        get
        {
            return meterFrame;
        }
    }

    /// <summary>
    /// BuildChart sets the axis line color to black on each build, so a color set through this
    /// object does not persist.
    /// </summary>
    public chart2d.Axis MeterAxis
    {
        get
        {
            return meterAxis;
        }
    }

    public chart2d.AxisLabels MeterAxisLab
    {
        get
        {
            return meterAxisLab;
        }
    }


    /// <summary>
    /// NeedleLength and NeedleOverhang set through this object are replaced on each build.
    /// </summary>
    public RTMeterNeedleIndicator MeterNeedleIndicator
    {
        get
        {
            return meterNeedleIndicator;
        }
    }

    /// <summary>
    /// Used only when IndicatorType selects ARC.
    /// </summary>
    public RTMeterArcIndicator MeterArcIndicator
    {
        get
        {
            return meterArcIndicator;
        }
    }
    /// <summary>
    /// Used only when IndicatorType selects SYMBOL.
    /// </summary>
    public RTMeterSymbolIndicator MeterSymbolIndicator
    {
        get
        {
            return meterSymbolIndicator;
        }
    }

    public Color NeedleLineColor
    {
        get
        {
            return meterNeedleIndicator.ChartObjAttributes.GetLineColor();
        }
        set
        {
            meterNeedleIndicator.ChartObjAttributes.SetLineColor(value);
        }
    }

    /// <summary>
    /// While the needle is active, the fill set here is replaced by plotAttrib.FillColor at the
    /// next build.
    /// </summary>
    public Color NeedleFillColor
    {
        get
        {
            return meterNeedleIndicator.ChartObjAttributes.GetFillColor();
        }
        set
        {
            meterNeedleIndicator.ChartObjAttributes.SetFillColor(value);
        }
    }

    public double NeedleLineWidth
    {
        get
        {
            return meterNeedleIndicator.ChartObjAttributes.GetLineWidth();
        }
        set
        {
            meterNeedleIndicator.ChartObjAttributes.SetLineWidth(value);
        }
    }
    /// <summary>
    /// Returns the setpoint alarm, which defaults to a level of 50 with the message "OK".
    /// </summary>
    public RTAlarm NoAlarm
    {
        get
        {
            return setpointAlarm;
        }
    }

    /// <summary>
    /// Setting this does not clear buildFlag, so the new indicator appears at the next BuildChart
    /// or the Draw after a resize.
    /// </summary>
    public int IndicatorType
    {
        get
        {
            return indicatorType;
        }
        set
        {
            indicatorType = value;
        }
    }
    /// <summary>
    /// Like the other arc setters below, this only stores the value, which the frame picks up at
    /// the next build.
    /// </summary>
    public double StartArcAngle
    {
        get
        {
            return startArcAngle;
        }
        set
        {
            startArcAngle = value;
        }
    }
    public double ArcExtent
    {
        get
        {
            return arcExtent;
        }
        set
        {
            arcExtent = value;
        }
    }
    public bool ArcDirection
    {
        get
        {
            return arcDirection;
        }
        set
        {
            arcDirection = value;
        }
    }
    /// <summary>
    /// Sets the needle length at build time and is multiplied by the height-to-width ratio when
    /// drawn.
    /// </summary>
    public double ArcRadius
    {
        get
        {
            return arcRadius;
        }
        set
        {
            arcRadius = value;
        }


    }

    /// <summary>
    /// Same units as the center passed to SetMeterFrame; takes effect at the next build.
    /// </summary>
    public double CenterX
    {
        get
        {
            return centerX;
        }
        set
        {
            centerX = value;
        }
    }

    public double CenterY
    {
        get
        {
            return centerY;
        }
        set
        {
            centerY = value;
        }
    }


}
}
