using System;
using System.Collections;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// Handler called by RTProcessVar after each new value.
    /// </summary>
    public delegate void RTProcessVarUpdateDelegate(object sender, RTProcessVarUpdateArgs e);

    /// <summary>
    /// A process variable: its current value, limits, tag and units, alarms and a history of
    /// time-stamped values.
    /// </summary>
    public class RTProcessVar : ChartObj
    {
        /// <summary>
        /// With AutoTruncateDataset set, the history keeps at most this many values.
        /// </summary>
        internal int maxDatasetSize = 1000;
        internal string tagName;
        internal string unitsString = "";
        internal ChartAttribute defaultAttribute;
        internal double currentValue;
        internal double minimumValue;
        internal double maximumValue = 100;
        internal double defaultMinimumDisplayValue;
        internal double defaultMaximumDisplayValue = 100;
        internal bool datasetEnableUpdate;
        internal bool autoTruncateDataset;
        internal TimeSimpleDataset processVarDataset = new TimeSimpleDataset();
        internal ArrayList alarmList = new ArrayList();

        public event RTProcessVarUpdateDelegate RTProcessVarUpdateEventHandler;

        public RTProcessVar(string tagname, ChartAttribute attrib)
        {
            tagName = tagname;
            defaultAttribute = attrib;
        }

        /// <summary>
        /// Adds an alarm checked on every new value; null is ignored.
        /// </summary>
        public void AddAlarm(RTAlarm alarm)
        {
            if (alarm != null)
                alarmList.Add(alarm);
        }

        /// <summary>
        /// Stores the value with a time stamp, appends it to the history while DatasetEnableUpdate
        /// is set, checks each alarm against it and then raises RTProcessVarUpdateEventHandler.
        /// </summary>
        public void SetCurrentValue(double value)
        {
            double timestamp = DateTime.Now.Ticks;
            currentValue = value;
            if (datasetEnableUpdate)
            {
                processVarDataset.Add(timestamp, value);
                if (autoTruncateDataset && processVarDataset.Count > maxDatasetSize)
                    processVarDataset.RemoveFirst();
            }
            // The alarms may have no process variable of their own, so each is handed the value.
            foreach (RTAlarm alarm in alarmList)
                alarm.GetAlarm(value);
            if (RTProcessVarUpdateEventHandler != null)
                RTProcessVarUpdateEventHandler(this, new RTProcessVarUpdateArgs(this, processVarDataset, timestamp, value));
        }

        /// <summary>
        /// The first enabled, displayed alarm that is active, or null.
        /// </summary>
        internal RTAlarm GetActiveAlarm()
        {
            foreach (RTAlarm alarm in alarmList)
                if (alarm.AlarmEnable && alarm.AlarmDisplay && alarm.AlarmState)
                    return alarm;
            return null;
        }

        public double CurrentValue
        {
            get { return currentValue; }
        }

        public string TagName
        {
            get { return tagName; }
            set { tagName = value; }
        }

        public string UnitsString
        {
            get { return unitsString; }
            set { unitsString = value; }
        }

        public double MinimumValue
        {
            get { return minimumValue; }
            set { minimumValue = value; }
        }

        public double MaximumValue
        {
            get { return maximumValue; }
            set { maximumValue = value; }
        }

        public double DefaultMinimumDisplayValue
        {
            get { return defaultMinimumDisplayValue; }
            set { defaultMinimumDisplayValue = value; }
        }

        public double DefaultMaximumDisplayValue
        {
            get { return defaultMaximumDisplayValue; }
            set { defaultMaximumDisplayValue = value; }
        }

        public bool DatasetEnableUpdate
        {
            get { return datasetEnableUpdate; }
            set { datasetEnableUpdate = value; }
        }

        public bool AutoTruncateDataset
        {
            get { return autoTruncateDataset; }
            set { autoTruncateDataset = value; }
        }

        public TimeSimpleDataset ProcessVarDataset
        {
            get { return processVarDataset; }
        }
    }

    /// <summary>
    /// A group of process variables handed to a multi-value indicator as one source.
    /// </summary>
    public class RTMultiProcessVar
    {
        internal RTProcessVar[] processVarArray;

        public RTMultiProcessVar(RTProcessVar[] processvars)
        {
            processVarArray = processvars;
        }

        public RTProcessVar[] GetProcessVarArray()
        {
            return processVarArray;
        }
    }
}
