/*
 * Small numeric helpers for rounding down to powers of two, formatting times and converting
 * between amplitude ratios and decibels.
 */
using System;
using System.Globalization;

namespace Quaneno.QSound.Util
{
    class NYMath
    {
        /// <summary>
        /// The cast truncates toward zero, so 2.7 gives 2 and -2.7 gives -2.
        /// </summary>
        public static int Round(double value)
        {
            return (int) value;
        }

        /// <summary>
        /// Truncates log2 of the value and raises 2 to that power, rounding down to a power of two.
        /// For 1000, log2 is about 9.97, which truncates to 9 and gives 512.
        /// </summary>
        public static int Celling(double value)
        {
            int n = Round(Math.Log(value, 2));
            return (int)Math.Pow(2, n);
        }

        /// <summary>
        /// Clearing the lowest set bit leaves zero only for powers of two. The test is also true
        /// for 0.
        /// </summary>
        public static bool Check2(int num)
        {
            return ((num & (num - 1)) == 0);
        }

        /// <summary>
        /// Time 3725.5 with step 0.01 gives "01:02:05.50". The step's two decimals set the
        /// precision of the seconds.
        /// </summary>
        public static string ConvertTime(float time, float step_Horizontal)
        {
            var h = (int)(time/3600);
            var m = (int) ((time%3600) / 60);
            var s = time%3600%60;
            var length = GetPointCount(step_Horizontal);

            return h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("F" + length);
        }

        /// <summary>
        /// Counts the digits after the point in the invariant-culture text: 0.25 becomes "0.25",
        /// giving 2. A whole number has no point and gives 0.
        /// </summary>
        public static int GetPointCount(float value)
        {
            var values = value.ToString(CultureInfo.InvariantCulture);
            var index = values.IndexOf(".", StringComparison.Ordinal) + 1;

            if(index > 0)
            {
                return values.Length - index;
            }
            
            return 0;
        }

        /// <summary>
        /// Amplitude ratio to decibels: 0.5 gives about -6.02 and 1 gives 0. An input of zero gives
        /// negative infinity.
        /// </summary>
        public static float ConvertDB(double value)
        {
            return (float)(20 * Math.Log10(value));
        }

        /// <summary>
        /// Inverse of ConvertDB: -6 dB gives about 0.501.
        /// </summary>
        public static double DBConvertToValue(double dB)
        {
            return Math.Pow(10, dB/20);
        }
    }
}
