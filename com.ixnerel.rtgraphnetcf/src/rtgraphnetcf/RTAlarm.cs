using System;
using System.Drawing;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// The RTAlarm class creates an alarm clutch that checks for alarm conditions and display a visual indicator of alarm conditions in the plot. The RTAlarm class
    /// checks the current value associated with the alarm clutch and determines if the alarm conditions has been met. The alarm condition is determine by the value in the
    ///  alarm - it keeps track of the alarm state so has to be a part of the normal plot loop.
    /// </summary>
    public class RTAlarm : ChartObj
    {
        /// <summary>
        /// Only 1 (low: at or below the limit) and 2 (high: at or above the limit) raise an alarm
        /// in CheckAlarm; any other value always yields false.
        /// </summary>
        internal int alarmType;
        internal double alarmLimitValue;
        internal double alarmDeviationBaseValue;
        /// <summary>
        /// How far the value must move back past the limit before an active alarm clears; with 0 an
        /// alarm clears as soon as its entry condition fails.
        /// </summary>
        internal double hysteresisValue;
        internal bool alarmState;
        /// <summary>
        /// Holds the state from before the latest CheckAlarm, so callers can compare it with
        /// AlarmState to detect a change.
        /// </summary>
        internal bool prevAlarmState;
        internal bool alarmEnable = true;
        internal bool alarmDisplay = true;
        internal Color alarmSymbolColor = Color.Green;
        internal Color alarmTextColor = Color.Black;
        internal RTProcessVar processVar;
        internal string normalMessage = "";
        internal string alarmMessage = "";
        internal string ackAlarmMessage = "";

        /// <summary>
        /// Override ChartObject.Clone
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Clone the elements of the chart axis
            RTAlarm temp = new RTAlarm();
            temp.Copy(this);
            return temp;
        }


        /// <summary>
        /// RTAlarm required field checking.
        /// <param name="nerror">Input error code.</param>
        /// <returns>Return code: returncode==nerrorif nothingreturnscode!=nerrorif something is not defined.</returns>
        /// </summary>

        public override int ErrorCheck(int nerror)
        {
            // The missing-process-variable code 2000 is only set when no earlier error came in; an
            // incoming nonzero code passes to the base check unchanged.
            if (nerror == RTConstants.NOERROR)
            {
                if (this.processVar == null) nerror = 2000;
            }

            return base.ErrorCheck(nerror);
        }

        private void InitDefaults()
        {
            ChartObjType = 5015; 
        }

        /// <summary>
        /// Copy method for RTAlarm.
        /// <param name="source">RTAlarm Source object.</param>
        /// </summary>
        public void Copy(RTAlarm source)
        {
            if (source != null)
            {
                base.Copy(source);

                alarmType = source.alarmType;
                alarmLimitValue = source.alarmLimitValue;
                alarmDeviationBaseValue = source.alarmDeviationBaseValue;
                hysteresisValue = source.hysteresisValue;
                alarmState = source.alarmState;
                alarmEnable = source.alarmEnable;
                alarmDisplay = source.alarmDisplay;
                alarmSymbolColor = source.alarmSymbolColor;
                alarmTextColor = source.alarmTextColor;
                normalMessage = source.normalMessage;
                alarmMessage = source.alarmMessage;
                ackAlarmMessage = source.ackAlarmMessage;

                // A null source process variable leaves this alarm's own one in place rather than
                // clearing it.
                if (source.processVar != null) processVar = source.processVar;  
            }
        }

        /// <summary>
        /// RTAlarm constructor that creates a RTAlarm clutch object with default attribute settings.
        /// </summary>
        public RTAlarm()
        {
            InitDefaults();
        }

        /// <summary>
        /// RTAlarm constructor that creates a RTAlarm clutch object with a specified process variable and alarm type.
        /// <param name="processvar">Process Variable associated with alarm.</param>
        /// <param name="alarmtype">Alarm Type. @see RTAlarmTypes</param> 
        /// </summary>
        public RTAlarm(RTProcessVar processvar, int alarmtype)

        {
            InitDefaults();
            // No limit is given here, so alarmLimitValue stays 0 until set.
            processVar = processvar;
            alarmType = alarmtype;
        }

        /// <summary>
        /// RTAlarm constructor that creates a RTAlarm clutch object with a specified alarm type and alarm limit value.
        /// <param name="alarmtype">Alarm Type. @see RTAlarmTypes</param>
        /// <param name="alarmlimitvalue">Alarm Limit Value</param>
        /// </summary>
        public RTAlarm(int alarmtype, double alarmlimitvalue)
        {
            InitDefaults();
            // No process variable is set here, so GetAlarm() always returns false; only
            // GetAlarm(double) checks this alarm.
            alarmType = alarmtype;
            alarmLimitValue = alarmlimitvalue;
        }

        /// <summary>
        /// RTAlarm constructor that creates a RTAlarm clutch object with a specified process veriable, alarm type, and alarn limit value.
        /// <param name="processvar">Process Variable associated with alarm.</param>
        /// <param name="alarmtype">Alarm Type. @see RTAlarmTypes</param>
        /// <param name="alarmlimitvalue">Alarm Limit Value</param>
        /// </summary>
        public RTAlarm(RTProcessVar processvar, int alarmtype, double alarmlimitvalue)
        {
            InitDefaults();
            processVar = processvar;
            alarmType = alarmtype;
            alarmLimitValue = alarmlimitvalue;
        }

        /// <summary>
        /// RTAlarm constructor that creates a RTAlarm clutch object with a specified process veriable, alarm type, alarm limit value, normal message, and alarm message.
        /// <param name="processvar">Process Variable associated with alarm.</param>
        /// <param name="alarmtype">Alarm Type. @see RTAlarmTypes</param>
        /// <param name="alarmlimitvalue">Alarm Limit Value</param>
        /// <param name="normalmessage">Normal Message</param>
        /// <param name="alarmmessage">Alarm Message</param>
        /// </summary>
        public RTAlarm(RTProcessVar processvar, int alarmtype, double alarmlimitvalue, string normalmessage, string alarmmessage)

        {
            InitDefaults();
            processVar = processvar;
            alarmType = alarmtype;
            alarmLimitValue = alarmlimitvalue;
            normalMessage = normalmessage;
            alarmMessage = alarmmessage;
        }

        /// <summary>
        /// RTAlarm constructor that creates a RTAlarm clutch object with a specified process veriable, alarm type, alarm limit value, normal message, alarm message, and hystersis value.
        /// <param name="processvar">Process Variable associated with alarm.</param>
        /// <param name="alarmtype">Alarm Type. @see RTAlarmTypes</param>
        /// <param name="alarmlimitvalue">Alarm Limit Value</param>
        /// <param name="normalmessage">Normal Message</param>
        /// <param name="alarmmessage">Alarm Message</param>
        /// <param name="hysteresisvalue">Hysteresis Value</param>
        /// </summary>
        public RTAlarm(RTProcessVar processvar, int alarmtype, double alarmlimitvalue, string normalmessage, string alarmmessage, double hysteresisvalue)

        {
            InitDefaults();
            processVar = processvar;
            alarmType = alarmtype;
            alarmLimitValue = alarmlimitvalue;
            normalMessage = normalmessage;
            alarmMessage = alarmmessage;
            hysteresisValue = hysteresisvalue;
        }

        /// <summary>
        /// RTCheckAlarm checks for an alarm condition. The current value in the alarm structure is compared against the
        /// alarm condition specifed for that alarm.
        /// <param name="newvalue">New value</param>
        /// <returns>true/false: if an alarm condition has been met or not.</returns>
        /// </summary>
        public bool CheckAlarm(double newvalue)

        {
            // A bad value returns false without touching alarmState or prevAlarmState, so a
            // standing alarm stays active even though false is returned.
            bool falarm = false;


            // Check for a bad data value.
            if (ChartSupport.BGoodValue(newvalue) == false) return (falarm);

            // An unrecognized alarm type leaves falarm false, which clears any active state below.
            switch (alarmType)
            {                        // For all alarms check for condition exceeded criteria
                case 1:              // alarm when the value is at or below the limit
                    // Entering the alarm uses the limit itself; leaving it needs the value above
                    // limit + hysteresis. Example: limit 10, hysteresis 2 raises at 10 or below
                    // and holds until the value exceeds 12.
                    if (alarmState == false)
                    {
                        if (newvalue <= alarmLimitValue) falarm = true;
                        else falarm = false;
                    }
                    else
                    {
                        if (newvalue > (alarmLimitValue + hysteresisValue)) falarm = false;
                        else falarm = true;
                    }
                    break;

                case 2:              // alarm when the value is at or above the limit
                    // Mirror of the low case. Example: limit 90, hysteresis 5 raises at 90 or
                    // above and holds until the value drops below 85.
                    if (alarmState == false)
                    {
                        if (newvalue >= alarmLimitValue) falarm = true;
                        else falarm = false;
                    }
                    else
                    {
                        if (newvalue < (alarmLimitValue - hysteresisValue)) falarm = false;
                        else falarm = true;
                    }
                    break;
            }

            // The old state must be saved before alarmState is overwritten, or the transition
            // would be lost.
            prevAlarmState = alarmState;
            alarmState = falarm;

            return (falarm);
        }


        /// <summary>
        /// AlarmMessage field accessor
        /// </summary>
        public string AlarmMessage
        {
            get { return alarmMessage; }
            set { alarmMessage = value; }
        }

        /// <summary>
        /// NormalMessage field accessor
        /// </summary>
        public string NormalMessage
        {
            get { return normalMessage; }
            set { normalMessage = value; }
        }

        /// <summary>
        /// AckAlarmMessage field accessor
        /// </summary>
        public string AckAlarmMessage
        {
            get { return ackAlarmMessage; }
            set { ackAlarmMessage = value; }
        }

        /// <summary>
        /// RTGetAlarm gets the current alarm state value and checks for an alarm condition.
        /// </summary>
        /// <returns>true/false: if an alarm condition has been met or not.</returns>
        public bool GetAlarm()

        {
            bool alarm = false;

            // A disabled alarm, or one with no process variable, returns false without calling
            // CheckAlarm, so the stored states stay frozen.
            if(alarmEnable && this.processVar!=null)
            {
                alarm = CheckAlarm(processVar.CurrentValue);
            }
           
            return (alarm);
        }

        /// <summary>
        /// RTGetAlarm checks for the updated alarm condition using the gven value.
        /// <param name="newvalue">New value</param>
        /// <returns>true/false: if an alarm condition has been met or not.</returns>
        /// </summary>
        public bool GetAlarm(double newvalue)
        {
            bool alarm = false;

            // A disabled alarm returns false and leaves the stored states unchanged.
            if(alarmEnable == true)
            {
                alarm = CheckAlarm(newvalue);
            }

            return(alarm);
        }

        /// <summary>
        /// AlarmType field accessor
        /// </summary>
        public int AlarmType
        {
            get
            {
                return alarmType;
            }
            set
            {
                alarmType = value;
            }
        }

        /// <summary>
        /// AlarmLimitValue field accessor
        /// </summary>
        public double AlarmLimitValue
        {
            get
            {
                return alarmLimitValue;
            }
            set
            {
                alarmLimitValue = value;
            }
        }

        /// <summary>
        /// HysteresisValue field accessor
        /// </summary>
        public double HysteresisValue
        {
            get
            {
                return hysteresisValue;
            }
            set
            {
                hysteresisValue = value;
            }
        }

        /// <summary>
        /// AlarmSymbolColor field accessor
        /// </summary>
        public Color AlarmSymbolColor
        {
            get
            {
                return alarmSymbolColor;
            }
            set
            {
                alarmSymbolColor = value;
            }
        }


        /// <summary>
        /// ProcessVar field accessor
        /// </summary>
        public RTProcessVar ProcessVar
        {
            get
            {
                return processVar;
            }
            set
            {
                processVar = value;
            }
        }

        /// <summary>
        /// AlarmTextColor field accessor
        /// </summary>
        public Color AlarmTextColor
        {
            get
            {
                return alarmTextColor;
            }
            set
            {
                alarmTextColor = value;
            }
        }

        /// <summary>
        /// AlarmEnable field accessor
        /// </summary>
        public bool AlarmEnable
        {
            get
            {
                return alarmEnable;
            }
            set
            {
                alarmEnable = value;
            }
        }

        /// <summary>
        /// AlarmDisplay field accessor
        /// </summary>
        public bool AlarmDisplay
        {
            get
            {
                return alarmDisplay;
            }
            set
            {
                alarmDisplay = value;
            }
        }

        /// <summary>
        /// AlarmState field accessor
        /// </summary>
        public bool AlarmState
        {
            // Read-only: only CheckAlarm and Copy change it.
            get
            {
                return alarmState;
            }
        }

        /// <summary>
        /// PrevAlarmState field accessor
        /// </summary>
        public bool PrevAlarmState
        {
            get
            {
                return prevAlarmState;
            }
        }
    }
}
