// Example of the real-time indicators of com.ixnerel.rtgraphnetcf.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.ixnerel.chart2dnetcf;
using com.ixnerel.rtgraphnetcf;

namespace RTGraphExample
{
    /// <summary>
    /// A heater warms a tank towards a setpoint that steps every 5 seconds, and an RTPIDControl
    /// sets the heater from the tank temperature. A meter, bars, an annunciator and a table show
    /// the values, in alarm colours past the limits; the button stops and starts the feed.
    /// </summary>
    public class ExampleForm : Form
    {
        static readonly double[] setpoints = { 50, 85, 40, 10 };
        readonly RTPIDControl pid = new RTPIDControl(50, 0, 3.0, 1.0, 0.0, 0, 100, 1000, 0.1, 0);
        readonly RTProcessVar temperature = new RTProcessVar("TEMP", null) { UnitsString = "Deg. C" };
        readonly RTProcessVar heater = new RTProcessVar("HEAT", null) { UnitsString = "%" };
        readonly RTProcessVar setpoint = new RTProcessVar("SETP", null) { UnitsString = "Deg. C" };
        readonly RTAutoMeterIndicator meter = new RTAutoMeterIndicator { Bounds = new Rectangle(10, 10, 300, 300) };
        readonly ChartView barView = new ChartView { Bounds = new Rectangle(320, 10, 300, 300), BackColor = Color.White };
        readonly ChartView annunciatorView = new ChartView { Bounds = new Rectangle(630, 10, 300, 120) };
        readonly ChartView tableView = new ChartView { Bounds = new Rectangle(10, 320, 920, 140) };
        readonly RTControlButton feedButton = new RTControlButton(0) { Bounds = new Rectangle(630, 140, 120, 40) };
        readonly Timer timer = new Timer { Interval = 100 };
        double tankTemperature = 20;
        int tick;

        public ExampleForm()
        {
            Text = "RTGraph example";
            ClientSize = new Size(940, 470);
            temperature.AddAlarm(new RTAlarm(temperature, 1, 20, "", "Low", 2) { AlarmSymbolColor = Color.Blue });
            temperature.AddAlarm(new RTAlarm(temperature, 2, 70, "", "High", 2) { AlarmSymbolColor = Color.Red });
            heater.AddAlarm(new RTAlarm(heater, 2, 90, "", "High", 5) { AlarmSymbolColor = Color.Red });
            RTProcessVar[] pvs = { temperature, heater, setpoint };
            meter.InitStrings("TEMP", "Deg. C");

            CartesianCoordinates barScale = new CartesianCoordinates(0, 0, 3, 100);
            RTMultiBarIndicator bars = new RTMultiBarIndicator(barScale, pvs, 0.6, 1.0, 0.0,
                new[] { new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.SeaGreen) }, 1, 1);
            AddLabels(bars, barScale);
            barView.AddChartObject(bars);

            CartesianCoordinates cellScale = new CartesianCoordinates(0, 0, 1, 1) { GraphBorderFrame = new Rectangle2D(0, 0, 1, 1) };
            RTMultiValueAnnunciator annunciator = new RTMultiValueAnnunciator(cellScale, pvs,
                new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.SeaGreen));
            AddLabels(annunciator, cellScale);
            annunciatorView.AddChartObject(annunciator);

            RTProcessVarViewer table = new RTProcessVarViewer(tableView, new Rectangle2D(0, 0, 1, 1), temperature, 4, 8, 0);
            table.AddProcessVar(heater);
            table.AddProcessVar(setpoint);

            feedButton.ButtonUncheckedText = "Start";
            feedButton.ButtonCheckedText = "Stop";
            feedButton.ButtonCheckedColor = Color.LightGreen;
            feedButton.Click += (s, e) => timer.Enabled = feedButton.ButtonChecked;
            feedButton.ButtonChecked = true;
            Controls.AddRange(new Control[] { meter, barView, annunciatorView, tableView, feedButton });
            timer.Tick += (s, e) => Step();
            timer.Start();
        }

        /// <summary>
        /// Tag above value, white, at the centre of each bar or cell.
        /// </summary>
        static void AddLabels(RTMultiValueIndicator indicator, PhysicalCoordinates scale)
        {
            RTStringPanelMeter tag = new RTStringPanelMeter(scale, null, new ChartAttribute(), 2) { Frame3DEnable = false };
            RTNumericPanelMeter value = new RTNumericPanelMeter(scale, null, new ChartAttribute()) { Frame3DEnable = false };
            tag.StringTemplate.XJust = value.NumericTemplate.XJust = ChartText.CENTER;
            tag.StringTemplate.YJust = ChartText.BOTTOM;
            value.NumericTemplate.YJust = ChartText.TOP;
            tag.StringTemplate.LineColor = value.NumericTemplate.LineColor = Color.White;
            indicator.AddPanelMeter(tag);
            indicator.AddPanelMeter(value);
        }

        void Step()
        {
            double sp = setpoints[tick++ / 50 % setpoints.Length];
            double output = pid.RTCalcPID(tankTemperature, sp);
            tankTemperature += (0.9 * output - (tankTemperature - 15)) * 0.1 / 1.5;
            meter.UpdateMeter(tankTemperature, true);
            temperature.SetCurrentValue(tankTemperature);
            heater.SetCurrentValue(output);
            setpoint.SetCurrentValue(sp);
            barView.UpdateDraw();
            annunciatorView.UpdateDraw();
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new ExampleForm());
        }
    }
}
