/*
 * Formats a duration as seconds or milliseconds. With calculation set, second is divided by rate
 * and treated as seconds; otherwise it is taken as milliseconds. Either way it is held in
 * microseconds before the unit is chosen.
 */
using System;

namespace Quaneno.Bin.Html.Util
{
    class TrimVoiceTime
    {
        public static string CountSecond(double second, double rate, bool calculation, bool allowFloat)
        {
            double us;
            if (calculation)
            {
                us = second / rate * 1000 * 1000;
            }
            else
            {
                us = second*1000;
            }

            // Example: with calculation, second 2 and rate 4 give 500000 us, shown as "500ms", or
            // "500.00ms" when allowFloat is set.
            us = Math.Round(us, 3, MidpointRounding.AwayFromZero);

            // From one million microseconds the text is in seconds with two decimals, whatever
            // allowFloat is.
            if (us >= 1000000)
            {
                us = us/1000000;
                return string.Format("{0:0.00}s", us);
            }
            else if (us >= 1000)
            {
                us = us/1000;
                if (allowFloat)
                {
                    return string.Format("{0:0.00}ms", us);
                }
                us = Math.Floor(us);
                return string.Format("{0:0}ms", us);
            }
            else
            {
                // Below 1000 us the value is under 1 ms, so without allowFloat it floors to "0ms".
                us = us / 1000;
                if (allowFloat)
                {
                    return string.Format("{0:0.00}ms", us);
                }
                us = Math.Floor(us);
                return string.Format("{0:0}ms", us);
            }
        }
    }
}
