using System;
using System.Drawing;
using com.ixnerel.chart2dnetcf;

namespace com.ixnerel.rtgraphnetcf
{
    /// <summary>
    /// The RTPIDControl class implements s ProportionalIntegralDerivitive control loop control algorithm for
    /// process control. The Proportional and Integral terms are combined for the calculation.
    /// There is clamping for both low and high control outputs and a rate limiter to limit the heating and cooling
    /// rates.
    /// </summary>
    public class RTPIDControl : ChartObj
    {
        internal double olderror;
        internal double newerror;
        /// <summary>
        /// Error history: e1 is the previous error, then e2 and e3 are older.
        /// </summary>
        internal double e1;
        internal double e2;
        internal double e3;
        internal double sumerror;
        /// <summary>
        /// Bias added to every positional output; velocity mode does not use it.
        /// </summary>
        internal double steadystate;
        internal double setpoint;
        internal double proportionalConstant = 1.0;
        /// <summary>
        /// Divided by in the gains and in the rate limit, so it must be nonzero.
        /// </summary>
        internal double samplePeriod = 1.0;
        internal double integralConstant;
        internal double derivativeConstant;
        internal double kp = 1.0;
        internal double ki;
        internal double kd;
        internal double highclamp = 1e+6;
        internal double lowclamp = -1e+6;
        internal double rateclamp = 1e+7;
        /// <summary>
        /// Weight kept on the previous filtered measurement: 0 means no filtering. Example: 0.25
        /// with new value 10 and previous 6 gives 0.75*10 + 0.25*6 = 9.
        /// </summary>
        internal double mvfilter;
        internal double lastmv;
        internal double lastpidvalue;
        internal int pidtype;

        /// <summary>
        /// Override ChartObject.Clone
        /// </summary>
        /// <returns></returns>
        public override Object Clone()
        {
            // Clone the elements of the chart axis
            RTPIDControl temp = new RTPIDControl();
            temp.Copy(this);
            return temp;
        }

        /// <summary>
        /// RTPIDControl required field checking.
        /// <param name="nerror">Input error code.</param>
        /// <returns>Return code: returncode==nerrorif nothingreturnscode!=nerrorif something is not defined.</returns>
        /// </summary>

        public override int ErrorCheck(int nerror)
        {
            return base.ErrorCheck(nerror);
        }

        private void InitDefaults()
        {
            ChartObjType = 5450;
        }

        /// <summary>
        /// Copy method for RTPIDControl.
        /// <param name="source">RTPIDControl Source object.</param>
        /// </summary>
        public void Copy(RTPIDControl source)
        {
            if (source != null)
            {
                olderror = source.olderror;
                newerror = source.newerror;
                e1 = source.e1;
                e2 = source.e2;
                e3 = source.e3;
                sumerror = source.sumerror;
                steadystate = source.steadystate;
                setpoint = source.setpoint;
                samplePeriod = source.samplePeriod;
                proportionalConstant = source.proportionalConstant;
                integralConstant = source.integralConstant;
                derivativeConstant = source.derivativeConstant;
                kp = source.kp;
                ki = source.ki;
                kd = source.kd;
                highclamp = source.highclamp;
                lowclamp = source.lowclamp;
                rateclamp = source.rateclamp;
                mvfilter = source.mvfilter;
                lastmv = source.lastmv;
                lastpidvalue = source.lastpidvalue;
                pidtype = source.pidtype;
            }
        }

        /// <summary>
        /// RTPIDControl constructor that creates a RTPIDControl clutch with default attributes.
        /// </summary>
        public RTPIDControl()
        {
            InitDefaults();
        }

        /// <summary>
        /// RTPIDControl constructor that creates a RTPIDControl clutch with a specified set point, steady state value, proportional constant,
        /// intersal constant, derivitive constant, low clamping value, high clamping value, rate clamping Value,
        /// sample time, and filter constants.
        /// </summary>
        public RTPIDControl(double setpnt, double steadstat, double prop, double integ, double deriv, double lowclmp, double highclmp, double rateclmp, double sampleper, double filterconst)
        {
            // Both parameter constructors select positional mode (pidtype 0).
            InitDefaults();
            SetPIDParameters(0, setpnt, steadstat, prop, integ, deriv, lowclmp, highclmp, rateclmp, sampleper, filterconst);
        }

        /// <summary>
        /// RTPIDControl constructor that creates a RTPIDControl clutch with a specified set point, steady state value, proportional constant,
        /// intersal constant, derivitive constant, sample time, and filter constant.
        /// </summary>
        public RTPIDControl(double setpnt, double steadstat, double prop, double integ, double deriv, double sampleper, double filterconst)
        {
            // The current default clamp fields are passed back in, so the clamps keep their wide
            // defaults.
            InitDefaults();
            SetPIDParameters(0, setpnt, steadstat, prop, integ, deriv, lowclamp, highclamp, rateclamp, sampleper, filterconst); 
        }

        /// <summary>
        /// RTResetErrorTerms resets the error terms used in the PID control loop calculation.
        /// </summary>
        public void RTResetErrorTerms()
        {
            e1 = 0.0;
            e2 = 0.0;
            e3 = 0.0;
            olderror = 0.0;
            newerror = 0.0;
            sumerror = 0.0;
        }

        /// <summary>
        /// Solves the positional formula for sumerror so that the current error reproduces
        /// lastpidvalue, which avoids an output jump when gains change. Example: last 50, steady
        /// 40, kp 2, error 1, kd 0, ki 0.5 gives sumerror (50-2-40)/0.5 = 16. With ki 0, sumerror
        /// is left unchanged.
        /// </summary>
        private void RTAdjustForBumplessError()
        {
            double temp = 0;

            if(kd !=0)
            {
                temp = (newerror + 3.0 * (e1 - e2) - e3) / 6.0;
            }
            else
            {
                temp = 0;
            }

            if (ki != 0)
            {
                sumerror = (lastpidvalue - kp * newerror - kd * temp - steadystate) / ki; 
            } 

        }

        private void SetPIDParameters(int ptype, double setpnt, double steadstat, double prop, double integ, double deriv, double lowclmp, double highclmp, double rateclmp, double sampleper, double filterconst)
        {
            pidtype = ptype;
            setpoint = setpnt;
            steadystate = steadstat;
            highclamp = highclmp;
            lowclamp = lowclmp;
            rateclamp = rateclmp;
            samplePeriod = sampleper;
            // The output starts at the steady state, so the first rate limit is measured from it.
            lastpidvalue = steadstat;
            lastmv = 0.0;
            mvfilter = filterconst;
            proportionalConstant = prop;
            integralConstant = integ;
            derivativeConstant = deriv;

            if (pidtype == 0)
            {
                kp = proportionalConstant;
                // Positional gains. Example: Kp 2, Ki 0.1, Kd 0.5, T 0.5 give kp 2, ki 0.1, kd 2.
                ki = proportionalConstant * samplePeriod * integralConstant;
                kd = proportionalConstant * derivativeConstant / samplePeriod;
            }
            else
            {
                // Velocity gains apply to e, e1 and e2 in turn. The same example gives kp
                // 2(1+0.05+1) = 4.1, ki -6, kd 2.
                kp = proportionalConstant * (1.0 + samplePeriod * integralConstant + derivativeConstant / samplePeriod);
                ki = -proportionalConstant * (1.0 + 2.0 * (derivativeConstant / samplePeriod));
                kd = proportionalConstant * derivativeConstant / samplePeriod;
            }

            RTAdjustForBumplessError();

        }

        /// <summary>
        /// Gains follow the pidtype at the time of this call; the PIDType setter calls this again.
        /// </summary>
        public void UpdatePIDIntermediateParameters(double prop, double integ, double deriv, double sampleper)
        {
            proportionalConstant = prop;
            integralConstant = integ;
            derivativeConstant = deriv;
            samplePeriod = sampleper;

            if (pidtype == 0)
            {
                kp = proportionalConstant;
                ki = proportionalConstant * samplePeriod * integralConstant;
                kd = proportionalConstant * derivativeConstant / samplePeriod;
            }
            else
            {
                kp = proportionalConstant * (1.0 + samplePeriod * integralConstant + derivativeConstant / samplePeriod);
                ki = -proportionalConstant * (1.0 + 2.0 * (derivativeConstant / samplePeriod));
                kd = proportionalConstant * derivativeConstant / samplePeriod;
            }

            RTAdjustForBumplessError();

        }

        private double RTCalcPosPID(double currentval, double setpnt)

        {
            double newsumerror;
            double derivatorterm;
            double newpidvalue = 0;

            // The history shifts before the new error is computed, so e1 holds the previous error
            // and e3 the oldest.
            olderror = newerror;
            e3 = e2;
            e2 = e1;
            e1 = olderror;
            // The integral sums errors up to the previous sample only; it is kept as tentative
            // until the clamp check.
            newsumerror = sumerror + olderror;
            setpoint = setpnt;
            currentval = (1.0 - mvfilter) * currentval + mvfilter * lastmv; // low pass filter
            newerror = setpnt - currentval; // new error term
            // Smoothed derivative over four samples. Example: errors 4, 3, 2, 1 give (4 + 3*1 -
            // 1)/6 = 1, the per-sample slope.
            derivatorterm = (newerror + 3.0 * (e1 - e2) - e3) / 6.0;

            newpidvalue = kp * newerror + ki * newsumerror + kd * derivatorterm + steadystate;

            // Rate of change of the output per unit time. Example: last 10, new 30, T 0.5 give 40;
            // with rateclamp 20 the output becomes 10 + 20*0.5 = 20.
            double temp = (newpidvalue - lastpidvalue) / samplePeriod;

            double sign;
            if (temp >= 0.0) sign = 1.0;
            else sign = -1.0;

            if (Math.Abs(temp) > rateclamp)
            {
                newpidvalue = lastpidvalue + sign * rateclamp*samplePeriod;
            }

            // The clamp runs after the rate limit, so the clamp wins. The integral is only
            // committed when the output is not clamped, which stops windup at the limits.
            if (newpidvalue > highclamp)
            {
                newpidvalue = highclamp;
            }
            else if (newpidvalue < lowclamp)
            {
                newpidvalue = lowclamp;
            }
            else sumerror = newsumerror; // no clamping so accumulate integral term

            lastmv = currentval;
            lastpidvalue = newpidvalue;

            return (newpidvalue);

        }

        private double RTCalcVelPID(double currentval, double setpnt)

        {
            double newpidvalue = 0;

            e2 = e1;
            e1 = newerror;
            currentval = (1.0 - mvfilter) * currentval + mvfilter * lastmv; // low pass filter
            setpoint = setpnt;
            newerror = setpnt - currentval; // new error term

            // The output here is an increment, not an absolute value; no steady-state bias is
            // added.
            newpidvalue = kp * newerror + ki * e1 + kd * e2;
            double temp = newpidvalue / samplePeriod;

            double sign;
            if (temp >= 0.0) sign = 1.0;
            else sign = -1.0;

            if (Math.Abs(temp) > rateclamp)
            {
                // The increment itself is limited to rateclamp * samplePeriod in magnitude.
                newpidvalue = sign * rateclamp * samplePeriod;
            }

            // The clamps here bound the increment, not an accumulated output.
            if (newpidvalue > highclamp)
            {
                newpidvalue = highclamp;
            }
            else if (newpidvalue < lowclamp)
            {
                newpidvalue = lowclamp;
            }

            lastmv = currentval;
            // In velocity mode this stores the last increment.
            lastpidvalue = newpidvalue;

            return (newpidvalue);
        }

        /// <summary>
        /// RTCalcPID calculated the value of the PID control loop.
        /// <param name="currentval">Current value.</param>
        /// <param name="setpnt">Set Point.</param>
        /// </summary>
        public double RTCalcPID(double currentval, double setpnt)
        {
            double newpidvalue = 0;

            // 0 selects positional; any other value selects velocity.
            if (pidtype == 0)
            {
                newpidvalue = RTCalcPosPID(currentval, setpnt);
            }
            else
            {
                newpidvalue = RTCalcVelPID(currentval, setpnt);
            }

            return newpidvalue;
        }

        /// <summary>
        /// OldError field accessor
        /// </summary>
        public double OldError
        {
            get
            {
                return olderror;
            }
            set
            {
                olderror = value;
            }
        }

        /// <summary>
        /// NewError field accessor
        /// </summary>
        public double NewError
        {
            get
            {
                return newerror;
            }
            set
            {
                newerror = value;
            }
        }

        /// <summary>
        ///  E1 field accessor
        /// </summary>
        public double E1
        {
            get
            {
                return e1;
            }
            set
            {
                e1 = value;
            }
        }

        /// <summary>
        /// E2 field accessor
        /// </summary>
        public double E2
        {
            get
            {
                return e2;
            }
            set
            {
                e2 = value;
            }
        }

        /// <summary>
        /// E3 field accessor
        /// </summary>
        public double E3
        {
            get
            {
                return e3;
            }
            set
            {
                e3 = value;
            }
        }

        /// <summary>
        /// SumError field accessor
        /// </summary>
        public double SumError
        {
            get
            {
                return sumerror;
            }
            set
            {
                sumerror = value;
            }
        }

        /// <summary>
        /// SteadyState field accessor
        /// </summary>
        public double SteadyState
        {
            get
            {
                return steadystate;
            }
            set
            {
                steadystate = value;
            }
        }

        /// <summary>
        /// SetPoint field accessor
        /// </summary>
        public double SetPoint
        {
            get
            {
                return setpoint;
            }
            set
            {
                setpoint = value;
            }
        }

        /// <summary>
        /// SamplePeriod field accessor
        /// </summary>
        public double SamplePeriod
        {
            get
            {
                return samplePeriod;
            }
            set
            {
                samplePeriod = value;
                // Each constant setter recomputes the gains and re-runs the bumpless adjustment of
                // sumerror.
                UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod);
            }
        }

        /// <summary>
        /// ProportionalConstant field accessor
        /// </summary>
        public double ProportionalConstant
        {
            get
            {
                return proportionalConstant;
            }
            set
            {
                proportionalConstant = value;
                UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod);
            }
        }

        /// <summary>
        /// IntegralConstant field accessor
        /// </summary>
        public double IntegralConstant
        {
            get
            {
                return integralConstant;
            }
            set
            {
                integralConstant = value;
                UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod);
            }
        }

        /// <summary>
        /// DerivativeConstant field accessor
        /// </summary>
        public double DerivativeConstant
        {
            get
            {
                return derivativeConstant;
            }
            set
            {
                derivativeConstant = value;
                UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod);
            }
        }

        /// <summary>
        /// HighClamp field accesor.
        /// </summary>
        public double HighClamp
        {
            get
            {
                return highclamp;
            }
            set
            {
                highclamp = value;
            }
        }

        /// <summary>
        /// LowClamp field accessor
        /// </summary>
        public double LowClamp
        {
            get
            {
                return lowclamp;
            }
            set
            {
                lowclamp = value;
            }
        }

        /// <summary>
        /// RateClamp field accessor
        /// </summary>
        public double RateClamp
        {
            get
            {
                return rateclamp;
            }
            set
            {
                rateclamp = value;
            }
        }

        /// <summary>
        /// MvFilter field accessor
        /// </summary>
        public double MvFilter
        {
            get
            {
                return mvfilter;
            }
            set
            {
                mvfilter = value;
            }
        }

        /// <summary>
        /// LastMv field accessor
        /// </summary>
        public double LastMv
        {
            get
            {
                return lastmv;
            }
            set
            {
                lastmv = value;
            }
        }

        /// <summary>
        /// LastPIDValue field accessor
        /// </summary>
        public double LastPIDValue
        {
            get
            {
                return lastpidvalue;
            }
            set
            {
                lastpidvalue = value;
            }
        }

        /// <summary>
        /// PIDType field accessor.
        /// </summary>
        public int PIDType
        {
            get
            {
                return pidtype;
            }
            set
            {
                pidtype = value;
                UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod);
            }
        }
    }
}
