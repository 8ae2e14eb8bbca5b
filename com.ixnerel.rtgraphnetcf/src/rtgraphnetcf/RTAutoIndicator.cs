/*
 * Holds the shared setup for real-time indicator chart views: static default fonts, a coordinate
 * system, backgrounds, process variables, alarms and panel meters. Subclasses supply the chart
 * objects through BuildChart and the format handling through FormatOptions. Draw builds lazily:
 * when the display size has changed since the last Draw, or buildFlag is false, it calls
 * BuildChart before the base ChartView draws. New readings arrive through UpdateIndicator, which
 * writes either to the single processVariable or to the entries of processVariableArray, and can
 * optionally redraw. InitRTProcessVar must run before InitStrings(title, units) or the
 * single-value UpdateIndicator, because both of those dereference processVariable.
 */
using System;
using System.Drawing;
using System.Collections;


using System.ComponentModel;
using System.Windows.Forms;

using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
    {
    /// <summary>
    /// Abstract base class for the automatically configured real-time indicators.
    /// </summary>
    public abstract class RTAutoIndicator : ChartView
        {
        /// <summary>
        /// These statics are shared by every indicator instance. The Font fields below are built
        /// from this name once, during type initialization, so assigning DefaultFontString
        /// afterwards does not rebuild them.
        /// </summary>
        internal static string defaultFontString = "Microsoft Sans Serif";
        internal static Font defaultDataValueFont = new Font(defaultFontString, 10, FontStyle.Bold);
        internal static Font defaultAxisLabelsFont = new Font(defaultFontString, 8, FontStyle.Regular);
        internal static Font defaultMainTitleFont = new Font(defaultFontString, 10, FontStyle.Bold);
        internal static Font defaultTagFont = new Font(defaultFontString, 8, FontStyle.Bold);
        internal static Font defaultAlarmFont = new Font(defaultFontString, 8, FontStyle.Bold);
        internal static Font defaultUnitsFont = new Font(defaultFontString, 8, FontStyle.Bold);
        /// <summary>
        /// The constructor replaces this instance with one whose vertical bounds come from
        /// minIndicatorValue and maxIndicatorValue.
        /// </summary>
        internal PhysicalCoordinates coordinateSystem = new CartesianCoordinates(0, 0, 1, 100);
        internal Background graphBackground = new Background(null, 0, Color.White);
        internal Background plotBackground = new Background(null, 1, Color.White);
        /// <summary>
        /// These two values are read only by the constructor when it builds coordinateSystem.
        /// Changing them later through the properties does not rescale anything; SetScale does
        /// that.
        /// </summary>
        internal double minIndicatorValue = 0;								/* minimum indicator reading */
        internal double maxIndicatorValue = 100.0;							/* maximum indicator reading */
        /// <summary>
        /// The constructor assigns a clone of this rectangle to the coordinate system's
        /// GraphBorderFrame. Replacing graphBorder afterwards through GraphBorder leaves that frame
        /// unchanged.
        /// </summary>
        internal Rectangle2D graphBorder = new Rectangle2D(0.3, 0.2, 0.4, 0.5);
        internal bool resetOnDraw = true;
        /// <summary>
        /// Draw calls BuildChart whenever this is false. Nothing in this class sets it to true, so
        /// it stays false until BuildChart or a caller sets it through BuildFlag.
        /// </summary>
        internal bool buildFlag = false;
        /// <summary>
        /// Holds the last display size that ObjectResized saw. It starts at 100 by 100, so a first
        /// Draw at any other size counts as a resize.
        /// </summary>
        Size frameSize = new Size(100, 100);
        /// <summary>
        /// Flagged if the constructor of this object was called.
        /// </summary>
        internal bool defaultConstructor = true;

        /// <summary>
        /// The default units and tag strings are copied into process variables when
        /// InitRTProcessVar creates them.
        /// </summary>
        internal string unitsString = "Deg.";
        internal string tagString = "PV1";
        internal RTProcessVar processVariable;
        internal ChartTitle mainTitle = new ChartTitle();
        /// <summary>
        /// The alarm fields are not created in this class. InitRTProcessVar passes whatever they
        /// hold at that moment to AddAlarm.
        /// </summary>
        internal RTAlarm lowAlarm;
        internal RTAlarm highAlarm;
        internal RTAlarm setpointAlarm;

        /// <summary>
        /// The panel meters are only exposed through read-only properties here; this class never
        /// creates them.
        /// </summary>
        internal RTNumericPanelMeter numericPanelMeter;
        internal RTAlarmPanelMeter alarmPanelMeter;
        internal RTStringPanelMeter tagPanelMeter;
        internal RTStringPanelMeter unitsPanelMeter;

        /// <summary>
        /// The GraphFormat setter stores this value and then calls FormatOptions.
        /// </summary>
        internal int graphFormat;
        internal bool faceplateBackground = false;
        /// <summary>
        /// Holds RTProcessVar entries for multi-value indicators. InitRTProcessVar(int) fills it,
        /// and the array overloads of InitStrings and UpdateIndicator read it.
        /// </summary>
        internal System.Collections.ArrayList processVariableArray = new System.Collections.ArrayList();
        internal ChartAttribute plotAttrib = new ChartAttribute(Color.Black, 0.0, System.Drawing.Drawing2D.DashStyle.Solid, Color.Black);
        internal ChartAttribute panelMeterAttribute = new ChartAttribute(Color.SteelBlue, 2, System.Drawing.Drawing2D.DashStyle.Solid, Color.Black);
        internal ChartAttribute tagAttribute = new ChartAttribute(Color.Black, 2, System.Drawing.Drawing2D.DashStyle.Solid, Color.White);
        internal ChartAttribute unitsAttribute = new ChartAttribute(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.White);
        internal System.Collections.ArrayList alarmList = new System.Collections.ArrayList();
        /// <summary>
        /// Incremented once per UpdateIndicator call, whether or not a redraw is requested.
        /// </summary>
        private int updateCount = 0;

        /// <summary>
        /// This chart object type is assigned to this object.
        /// </summary>
        internal int chartObjType = 5460;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Kitchen sink constructors. It is best to provide explicit values for
        /// all properties and style before using the chart. Then call BuildChart().
        /// </summary>
        public RTAutoIndicator()
            {
            defaultConstructor = true;

            // Passes minIndicatorValue and maxIndicatorValue in the same positions as the 0, 0, 1,
            // 100 field initializer, so with the defaults the bounds are unchanged.
            coordinateSystem = new CartesianCoordinates(0, minIndicatorValue, 1, maxIndicatorValue);
            // Assigns a clone rather than the graphBorder instance itself.
            coordinateSystem.GraphBorderFrame = (Rectangle2D)graphBorder.Clone();
            InitDefaults();
            }

        /// <summary>
        /// Builds the chart objects of the indicator.
        /// </summary>
        public abstract void BuildChart();

        /// <summary>
        /// Applies the format options of the indicator.
        /// </summary>
        /// <param name="format">Format of the indicator</param>
        public abstract void FormatOptions(int format);

        /// <summary>
        /// This is called by the constructors to setup the default values of the properties by calling
        /// one or more other methods.
        /// </summary>
        private void InitDefaults()
            {
            // Set the default chart object type.
            chartObjType = 5460;
            }
        /// <summary>
        /// Set the limits of the indicator's range.
        /// </summary>
        public void SetScale(double minx, double miny, double maxx, double maxy)
            {
            // Arguments pass through in the order minx, miny, maxx, maxy. This does not update
            // minIndicatorValue or maxIndicatorValue, and it does not clear buildFlag.
            coordinateSystem.SetCoordinateBounds(minx, miny, maxx, maxy);
            }

        /// <summary>
        /// Build the background for the graph. This is for internal use only. 
        /// </summary>
        /// <param name="chartVu">ChartView to add graphics to. Can pass this in</param>
        internal void BuildBackground(ChartView chartVu)
            {
            // With faceplateBackground set, a 3D frame covering the unit rectangle 0,0 to 1,1 is
            // added in coordinateSystem, using an attribute built from graphBackground's
            // attributes. Otherwise the graphBackground object itself is added to chartVu.
            if (faceplateBackground)
                {
                Rectangle2D faceplateRect = new Rectangle2D(0, 0, 1, 1);
                ChartAttribute tempAttrib = new ChartAttribute(graphBackground.ChartObjAttributes);
                RT3DFrame tframe = new RT3DFrame(coordinateSystem, faceplateRect, tempAttrib, 3);
                chartVu.AddChartObject(tframe);
                }

            else
                chartVu.AddChartObject(graphBackground);
            }

        /// <summary>
        /// Replaces processVariable with a new green variable named by the current tagString. Its
        /// value limits are 0 to 200 and its default display range is 0 to 100. The low, high and
        /// setpoint alarms are added in that order, and the current unitsString is applied.
        /// </summary>
        internal void InitRTProcessVar()
            {
            processVariable = new RTProcessVar(tagString, new ChartAttribute(Color.Green, 1.0,System.Drawing.Drawing2D.DashStyle.Solid, Color.Green));
            processVariable.MinimumValue = 0;
            processVariable.MaximumValue = 200;
            processVariable.DefaultMinimumDisplayValue = 0;
            processVariable.DefaultMaximumDisplayValue = 100;
            // Configure the alarm values for this process variable
            processVariable.AddAlarm(lowAlarm);
            processVariable.AddAlarm(highAlarm);
            processVariable.AddAlarm(setpointAlarm);
            processVariable.UnitsString = unitsString;
            }

        /// <summary>
        /// Clears the array, then creates num variables named "PV0" up to "PV" plus num minus one;
        /// for example, num 3 gives PV0, PV1 and PV2. A num of zero or less leaves the array empty.
        /// The same three alarm objects are added to every variable.
        /// </summary>
        internal void InitRTProcessVar(int num)
            {
            RTProcessVar pv;
            processVariableArray.Clear();
            for (int i = 0; i < num; i++)
                {
                pv = new RTProcessVar("PV" + i.ToString(), new ChartAttribute(Color.Green, 1.0,System.Drawing.Drawing2D.DashStyle.Solid, Color.Green));
                pv.MinimumValue = 0;
                pv.MaximumValue = 200;
                pv.DefaultMinimumDisplayValue = 0;
                pv.DefaultMaximumDisplayValue = 100;
                // Configure the alarm values for this process variable
                pv.AddAlarm(lowAlarm);
                pv.AddAlarm(highAlarm);
                pv.AddAlarm(setpointAlarm);
                pv.UnitsString = unitsString;
                processVariableArray.Add(pv);
                }
            }
        /// <summary>
        /// Set the strings for the indicator. 
        /// </summary>
        /// <param name="title">Title of indicator</param>
        /// <param name="units">Units string (e.g. "Deg" for degrees</param>
        public void InitStrings(string title, string units)
            {
            // Updates both the stored strings and the existing processVariable. If
            // InitRTProcessVar has not run, processVariable is null and the property writes throw
            // a NullReferenceException.
            tagString = title;
            unitsString = units;
            processVariable.TagName = title;
            processVariable.UnitsString = units;
            }

        /// <summary>
        /// In this overload the title goes to mainTitle rather than tagString, and unitsString is
        /// stored without being pushed to the existing variables. Tags are applied by position up
        /// to the shorter length: 5 tags with 3 variables renames only the first 3.
        /// </summary>
        public void InitStrings(string title, string units, string[] tags)
            {
            mainTitle.TextString = title;
            unitsString = units;
            int maxsize = System.Math.Min(tags.Length, processVariableArray.Count);
            for (int i = 0; i < maxsize; i++)
                {
                RTProcessVar pv = (RTProcessVar)processVariableArray[i];
                pv.TagName = tags[i];
                }
            }

        internal bool ObjEnabled(GraphObj obj)
            {
            // Counts as enabled only when ChartObjEnable equals RTConstants.ENABLE exactly.
            if (obj.ChartObjEnable == RTConstants.ENABLE)
                return true;
            else
                return false;
            }

        /// <summary>
        /// Update the indicator with a new process variable value. 
        /// </summary>
        /// <param name="value">Process variable value</param>
        public void UpdateIndicator(double value, bool updatedraw)
            {
            // Stores the reading on the single processVariable. A redraw happens only when
            // updatedraw is true, which lets a caller batch several updates before one redraw.
            processVariable.SetCurrentValue(value);
            if (updatedraw)
                UpdateDraw();
            updateCount++;
            }
        /// <summary>
        /// Update the indicator with new process variable values. 
        /// </summary>
        /// <param name="values">Process variable values</param>
        public void UpdateIndicator(double[] values, bool updatedraw)
            {
            // Only the overlapping positions are written. For example, 2 values with 4 variables
            // updates PV0 and PV1, and the other two keep their previous readings.
            int maxsize = System.Math.Min(values.Length, processVariableArray.Count);
            for (int i = 0; i < maxsize; i++)
                {
                RTProcessVar pv = (RTProcessVar)processVariableArray[i];
                pv.SetCurrentValue(values[i]);
                }
            // The redraw is requested once, after all values have been set, rather than once per
            // variable.
            if (updatedraw)
                UpdateDraw();
            updateCount++;
            }

        /// <summary>
        /// Always records the new size, so the result is true only for the first call after a
        /// change. For example, a stored 100x100 followed by 200x100 returns true, and a second
        /// call at 200x100 returns false.
        /// </summary>
        internal bool ObjectResized(int width, int height)
            {
            bool result = false;

            if (frameSize.Width != width || frameSize.Height != height)
                result = true;
            frameSize.Width = width;
            frameSize.Height = height;

            return result;
            }

        public override void Draw(Graphics g)
            {
            // A size change clears buildFlag, so the chart objects are rebuilt for the new display
            // rectangle before drawing.
            if (ObjectResized(DisplayRectangle.Width, DisplayRectangle.Height))
                {
                // here only if graph window has been resized
                buildFlag = false;
                }

            if (buildFlag == false)
                BuildChart();
            // Drawing is delegated to ChartView only after any needed rebuild has finished.
            base.Draw(g);
            }

        #region public Properties
        /// <summary>
        /// The static font setters ignore null, so each default font always keeps a usable value.
        /// Each change applies to every instance.
        /// </summary>
        public static Font DefaultAxisLabelsFont
            {
            get
                {
                return defaultAxisLabelsFont;
                }
            set
                {
                if (null != value)
                    defaultAxisLabelsFont = value;
                }
            }
        public static Font DefaultDataValueFont
            {
            get
                {
                return defaultDataValueFont;
                }
            set
                {
                if (null != value)
                    defaultDataValueFont = value;
                }
            }
        public ChartAttribute PlotAttrib
            {
            get
                {
                return plotAttrib;
                }
            }
        public PhysicalCoordinates CoordinateSystem
            {
            get
                {
                return coordinateSystem;
                }
            }
        public Background GraphBackground
            {
            get
                {
                return graphBackground;
                }
            }
        public Background PlotBackground
            {
            get
                {
                return plotBackground;
                }
            }
        public static Font DefaultTagFont
            {
            get
                {
                return defaultTagFont;
                }
            set
                {
                if (null != value)
                    defaultTagFont = value;
                }
            }

        public static Font DefaultAlarmFont
            {
            get
                {
                return defaultAlarmFont;
                }
            set
                {
                if (null != value)
                    defaultAlarmFont = value;
                }
            }

        public String TagString
            {
            get
                {
                return tagString;
                }
            set
                {
                tagString = value;
                }
            }
        public ChartTitle MainTitle
            {
            get
                {
                return mainTitle;
                }
            }


        public static Font DefaultUnitsFont
            {
            get
                {
                return defaultUnitsFont;
                }
            set
                {
                if (null != value)
                    defaultUnitsFont = value;
                }
            }
        /// <summary>
        /// Setting this replaces the stored rectangle only. The coordinate system keeps the frame
        /// it was given in the constructor.
        /// </summary>
        public Rectangle2D GraphBorder
            {
            get
                {
                return graphBorder;
                }
            set
                {
                graphBorder = value;
                }
            }
        public bool ResetOnDraw
            {
            get
                {
                return resetOnDraw;
                }
            set
                {
                resetOnDraw = value;
                }
            }
        /// <summary>
        /// Null is ignored. Changing the name does not rebuild the default Font objects, which were
        /// created from the earlier name.
        /// </summary>
        public static String DefaultFontString
            {
            get
                {
                return defaultFontString;
                }
            set
                {
                if (null != value)
                    defaultFontString = value;
                }
            }

        /// <summary>
        /// Setting this to false forces BuildChart on the next Draw.
        /// </summary>
        public bool BuildFlag
            {
            get
                {
                return buildFlag;
                }
            set
                {
                buildFlag = value;
                }
            }

        public RTProcessVar ProcessVariable
            {
            get
                {
                return processVariable;
                }
            }

        /// <summary>
        /// Casts the ArrayList entry back to RTProcessVar. An index outside 0 to Count minus one
        /// makes ArrayList throw ArgumentOutOfRangeException.
        /// </summary>
        public RTProcessVar GetProcessVariable(int index)
            {
                return (RTProcessVar)(processVariableArray[index]);
            }

        public RTAlarm LowAlarm
            {
            get
                {
                return lowAlarm;
                }
            }
        public RTAlarm HighAlarm
            {
            get
                {
                return highAlarm;
                }
            }
        public RTAlarm SetpointAlarm
            {
            get
                {
                return setpointAlarm;
                }
            }
        public System.Collections.ArrayList AlarmList
            {
            get
                {
                return alarmList;
                }
            }

        /// <summary>
        /// The setter stores the value before calling the subclass's FormatOptions, so
        /// FormatOptions sees the new graphFormat.
        /// </summary>
        public int GraphFormat
            {
            get
                {
                return graphFormat;
                }
            set
                {
                graphFormat = value;
                FormatOptions(value);
                }
            }
        public String UnitsString
            {
            get
                {
                return unitsString;
                }
            set
                {
                unitsString = value;
                }
            }

        public static Font DefaultMainTitleFont
            {
            get
                {
                return defaultMainTitleFont;
                }
            set
                {
                if (null != value)
                    defaultMainTitleFont = value;
                }
            }

        public RTNumericPanelMeter NumericPanelMeter
            {
            get
                {
                return numericPanelMeter;
                }
            }
        public RTAlarmPanelMeter AlarmPanelMeter
            {
            get
                {
                return alarmPanelMeter;
                }
            }
        public RTStringPanelMeter UnitsPanelMeter
            {
            get
                {
                return unitsPanelMeter;
                }
            }
        public RTStringPanelMeter TagPanelMeter
            {
            get
                {
                return tagPanelMeter;
                }
            }
        /// <summary>
        /// Setting this after construction only stores the value. Use SetScale to change the
        /// coordinate bounds.
        /// </summary>
        public double MinIndicatorValue
            {
            get
                {
                return minIndicatorValue;
                }
            set
                {
                minIndicatorValue = value;
                }
            }
        public double MaxIndicatorValue
            {
            get
                {
                return maxIndicatorValue;
                }
            set
                {
                maxIndicatorValue = value;
                }
            }
        public bool FaceplateBackground
            {
            get
                {
                return faceplateBackground;
                }
            set
                {
                faceplateBackground = value;
                }
            }
        #endregion public Properties
        /// <summary>
        /// Returns the inverted (negative) color of the color that is passed in. 
        /// </summary>
        /// <param name="c">Color to be inverted.</param>
        public static Color InvertColor(Color c)
            {
            // Takes the bitwise complement of each color channel and keeps alpha unchanged. For
            // example, red 200 becomes 55, because ~200 is -201 and the byte cast keeps its low
            // eight bits.
            return CFSupportClasses.DefColor(c.A, (byte)~c.R, (byte)~c.G, (byte)~c.B);
            }

        /// <summary>
        /// Returns the value of the internal chart object type variable. * All chart objects in a given ChartView must have a unique object type so that they
        /// can be processed correctly by the ChartView.
        /// </summary>
        public int GetChartObjType()
            {
            // Returns the same field that the ChartObjType property reads and writes.
            return chartObjType;
            }
        /// <summary>
        /// Starts at 5460 and is set again to 5460 by InitDefaults during construction. Setting it
        /// afterwards is not overwritten by anything in this class.
        /// </summary>
        public int ChartObjType
            {
            get
                {
                return chartObjType;
                }
            set
                {
                chartObjType = value;
                }
            }

        private void InitializeComponent()
            {
            this.components = new System.ComponentModel.Container();
            }
        }
    }
