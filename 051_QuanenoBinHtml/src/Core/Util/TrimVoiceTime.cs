/*
 * Turns a duration into text, in seconds or milliseconds, with or without decimals.
 */
using System;

namespace Quaneno.Bin.Html.Core.Util
{
    class TrimVoiceTime
    {
        public static string CountSecond(double second, double rate, bool calculation, bool allowFloat)
        {
            double ms;
            // With calculation on, 800 at a rate of 16000 gives 0.05 × 1,000,000 = 50000; with
            // calculation off, the input is only multiplied by 1000.
            if (calculation)
            {
                ms = second / rate * 1000 * 1000;
            }
            else
            {
                ms = second * 1000;
            }
            // The value is rounded to three decimals before the range checks.
            ms = Math.Round(ms, 3);
            // At 1,000,000 and above the text is in seconds: 3,000,000 prints as "3.00s".
            if (ms >= 1e6)
            {
                ms = ms / 1e6;
                return string.Format("{0:0.00}s", ms);
            }
            if (ms >= 1000)
            {
                // For example, 50000 becomes 50, which prints as "50.00ms", or "50ms" when floats
                // are not allowed.
                ms = ms / 1000;
                if (allowFloat)
                {
                    return string.Format("{0:0.00}ms", ms);
                }
                else
                {
                    ms = Math.Floor(ms);
                    return string.Format("{0:0}ms", ms);
                }
            }
            else
            {
                // Below 1000 the value is still divided by 1000, so 500 prints as "0.50ms", or as
                // "0ms" when floats are not allowed.
                ms = ms / 1000;
                if (allowFloat)
                {
                    return string.Format("{0:0.00}ms", ms);
                }
                else
                {
                    ms = Math.Floor(ms);
                    return string.Format("{0:0}ms", ms);
                }
            }
        }

    }
}
