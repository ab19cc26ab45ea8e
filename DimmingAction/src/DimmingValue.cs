using System;

namespace DimmingAction
{
    /// <summary>
    /// Dimming curves: a stored level turned into a light percentage and back.
    /// DALI arc levels run 1-254 (0 is off), DMX levels 0-255, and 0-10V store values are tenths
    /// of a percent (1-1000), taken from the DALI curves.
    /// </summary>
    public static class DimmingValue
    {
        private static double[] gammaCurve;     //DMX gamma 2.2, level 0-255

        /// <summary>
        /// Builds the gamma table on the first call; later calls keep it.
        /// </summary>
        public static void InitGammaCurve()
        {
            if (gammaCurve != null)
            {
                return;
            }
            gammaCurve = new double[256];
            for (int level = 0; level < gammaCurve.Length; level++)
            {
                gammaCurve[level] = Math.Pow(level / 255.0, 2.2) * 100;
            }
        }

        /// <summary>
        /// DALI logarithmic curve (IEC 62386): 0.1% at level 1 up to 100% at level 254.
        /// </summary>
        public static double GetDaliLogDimValue(int level)
        {
            return level == 0 ? 0 : Math.Pow(10, 3.0 * (level - 1) / 253 - 1);
        }

        /// <summary>
        /// DALI linear curve: level / 254 of full output.
        /// </summary>
        public static double GetDaliLinerDimValue(int level)
        {
            return level * 100.0 / 254;
        }

        /// <summary>
        /// The arc level 1-254 nearest the percentage on the logarithmic curve.
        /// </summary>
        public static int GetDaliLogIndexByPercent(double percent)
        {
            return GetNearestLevel(percent, 254, GetDaliLogDimValue);
        }

        /// <summary>
        /// The arc level 1-254 nearest the percentage on the linear curve.
        /// </summary>
        public static int GetDaliLinerIndexByPercent(double percent)
        {
            return GetNearestLevel(percent, 254, GetDaliLinerDimValue);
        }

        /// <summary>
        /// Needs InitGammaCurve first.
        /// </summary>
        public static double GetGammaDimValue(int level)
        {
            return gammaCurve[level];
        }

        /// <summary>
        /// DMX logarithmic curve: 0.1% at level 1 up to 100% at level 255, level 0 is off.
        /// </summary>
        public static double GetDmxLogDimValue(int level)
        {
            return level == 0 ? 0 : Math.Pow(10, 3.0 * (level - 1) / 254 - 1);
        }

        public static double GetDmxSquareDimValue(int level)
        {
            return Math.Pow(level / 255.0, 2) * 100;
        }

        public static double GetDmxLinerDimValue(int level)
        {
            return level * 100.0 / 255;
        }

        /// <summary>
        /// The DMX level 1-255 nearest the percentage; 0 is never returned, callers map 0% to 0 themselves.
        /// </summary>
        public static int GetGammaIndexByPercent(double percent)
        {
            return GetNearestLevel(percent, 255, GetGammaDimValue);
        }

        public static int GetDmxLogIndexByPercent(double percent)
        {
            return GetNearestLevel(percent, 255, GetDmxLogDimValue);
        }

        public static int GetDmxSquareIndexByPercent(double percent)
        {
            return GetNearestLevel(percent, 255, GetDmxSquareDimValue);
        }

        public static int GetDmxLinerIndexByPercent(double percent)
        {
            return GetNearestLevel(percent, 255, GetDmxLinerDimValue);
        }

        /// <summary>
        /// 0-10V store value (tenths of a percent) of the logarithmic level nearest the percentage.
        /// </summary>
        public static int GetStoreValuelLogCurveFromCurrnetPercent(double percent)
        {
            return (int)Math.Round(GetDaliLogDimValue(GetDaliLogIndexByPercent(percent)) * 10);
        }

        public static int GetStoreValuelLinCurveFromCurrnetPercent(double percent)
        {
            int index = 0;
            return GetStoreValuelLinCurveFromCurrnetPercent(percent, ref index);
        }

        /// <summary>
        /// 0-10V store value (tenths of a percent) of the linear level nearest the percentage;
        /// index gets that level (1-254).
        /// </summary>
        public static int GetStoreValuelLinCurveFromCurrnetPercent(double percent, ref int index)
        {
            index = GetDaliLinerIndexByPercent(percent);
            return (int)Math.Round(GetDaliLinerDimValue(index) * 10);
        }

        /// <summary>
        /// The level from 1 to last whose percentage lies nearest; on a tie the lower one.
        /// </summary>
        private static int GetNearestLevel(double percent, int last, Func<int, double> curve)
        {
            int nearest = 1;
            for (int level = 2; level <= last; level++)
            {
                if (Math.Abs(curve(level) - percent) < Math.Abs(curve(nearest) - percent))
                {
                    nearest = level;
                }
            }
            return nearest;
        }
    }
}
