/*
 * Converts clock-speed and time-base enum values to plain integers and back, and joins two
 * source-text locations into one span. Each enum pair is a pair of mirrored switch tables, so a
 * value added to one method needs a matching case in its partner for round trips to hold. Merge
 * wraps the two locations it is given: start and file come from the first, end from the second.
 * The classes share no state.
 */
using Quaneno.Core;
using System;

namespace Quaneno.QCode.Compiler
{
    internal static class SystemClockUtil
    {
        #region Methods

        /// <summary>
        /// Convert clock value to number.
        /// </summary>
        public static int ConvertToMhzInt(this SystemClock clock)
        {
            // Each listed clock maps to its megahertz count, e.g. SystemClock._12mhz gives 12; any
            // other enum value falls to the default and gives 0.
            switch (clock)
            {
                case SystemClock._1mhz: return 1;
                case SystemClock._2mhz: return 2;
                case SystemClock._4mhz: return 4;
                case SystemClock._6mhz: return 6;
                case SystemClock._8mhz: return 8;
                case SystemClock._12mhz: return 12;
                case SystemClock._16mhz: return 16;
                case SystemClock._24mhz: return 24;
                case SystemClock._32mhz: return 32;
                case SystemClock._40mhz: return 40;
                case SystemClock._48mhz: return 48;
                default: return 0;
            }
        }

        /// <summary>
        /// Convert the given int to a clock value.
        /// </summary>
        public static SystemClock FromInt(int value)
        {
            // This is the inverse of ConvertToMhzInt for the eleven listed speeds, so
            // FromInt(c.ConvertToMhzInt()) returns c for each of them.
            switch (value)
            {
                case 1: return SystemClock._1mhz;
                case 2: return SystemClock._2mhz;
                case 4: return SystemClock._4mhz;
                case 6: return SystemClock._6mhz;
                case 8: return SystemClock._8mhz;
                case 12: return SystemClock._12mhz;
                case 16: return SystemClock._16mhz;
                case 24: return SystemClock._24mhz;
                case 32: return SystemClock._32mhz;
                case 40: return SystemClock._40mhz;
                case 48: return SystemClock._48mhz;
            }
            // Unlisted numbers such as 3 or 0 do not throw; they give -1 cast to SystemClock,
            // which callers must check for themselves.
            return (SystemClock)(-1);
        }
        #endregion
    }

    internal static class ClockTimeBaseUtil
    {
        #region Methods

        /// <summary>
        /// Convert enum to number.
        /// </summary>
        public static int ConvertToInt(this ClockTimeBase me)
        {
            // Each number is the time base times 1000, e.g. TIMEBASE_0_125 gives 125 and
            // TIMEBASE_4_096 gives 4096; NOT_SET and any other value give 0.
            switch (me)
            {
                // The 0.0625 base is truncated to 62, which FromInt maps back to TIMEBASE_0_0625.
                case ClockTimeBase.TIMEBASE_0_0625: return 62;
                case ClockTimeBase.TIMEBASE_0_064: return 64;
                case ClockTimeBase.TIMEBASE_0_125: return 125;
                case ClockTimeBase.TIMEBASE_0_128: return 128;
                case ClockTimeBase.TIMEBASE_0_250: return 250;
                case ClockTimeBase.TIMEBASE_0_256: return 256;
                case ClockTimeBase.TIMEBASE_0_512: return 512;
                case ClockTimeBase.TIMEBASE_1_000: return 1000;
                case ClockTimeBase.TIMEBASE_1_024: return 1024;
                case ClockTimeBase.TIMEBASE_2_048: return 2048;
                case ClockTimeBase.TIMEBASE_4_096: return 4096;
                default: return 0;
            }
        }

        /// <summary>
        /// Convert int to time base value.
        /// </summary>
        public static ClockTimeBase FromInt(int value)
        {
            // These cases mirror ConvertToInt one for one, so each listed time base survives a
            // round trip through both methods.
            switch (value)
            {
                case 62: return ClockTimeBase.TIMEBASE_0_0625;
                case 64: return ClockTimeBase.TIMEBASE_0_064;
                case 125: return ClockTimeBase.TIMEBASE_0_125;
                case 128: return ClockTimeBase.TIMEBASE_0_128;
                case 250: return ClockTimeBase.TIMEBASE_0_250;
                case 256: return ClockTimeBase.TIMEBASE_0_256;
                case 512: return ClockTimeBase.TIMEBASE_0_512;
                case 1000: return ClockTimeBase.TIMEBASE_1_000;
                case 1024: return ClockTimeBase.TIMEBASE_1_024;
                case 2048: return ClockTimeBase.TIMEBASE_2_048;
                case 4096: return ClockTimeBase.TIMEBASE_4_096;
            }
            // Unmatched numbers, including 0, map to NOT_SET.
            return ClockTimeBase.NOT_SET;
        }
        #endregion
    }
    /// <summary>
    /// Text location utility.
    /// </summary>
    public static class TextLocationUtil
    {
        /// <summary>
        /// Merge the two given text locations.
        /// </summary>
        public static ITextLocation Merge(this ITextLocation first, ITextLocation last)
        {
            // Neither location is copied or checked; the wrapper reads through to them on every
            // property access, so a null argument only fails when a property is read.
            return new MergeLocation(first, last);
        }


        /// <summary>
        /// Two text locations merged together.
        /// </summary>
        private class MergeLocation : ITextLocation
        {
            /// <summary>
            /// Only EndLine and EndCol come from end; File, StartLine and StartCol come from start,
            /// so the second location's file is ignored.
            /// </summary>
            private readonly ITextLocation end;
            private readonly ITextLocation start;

            /// <summary>
            /// Default ctor
            /// </summary>
            public MergeLocation(ITextLocation start, ITextLocation end)
            {
                this.end = end;
                this.start = start;
            }

            /// <summary>
            /// End column
            /// </summary>
            public int EndCol
            {
                get { return end.EndCol; }
            }

            /// <summary>
            /// End line
            /// </summary>
            public int EndLine
            {
                get { return end.EndLine; }
            }

            /// <summary>
            /// Source file
            /// </summary>
            public string File
            {
                get { return start.File; }
            }

            /// <summary>
            /// Start column
            /// </summary>
            public int StartCol
            {
                get { return start.StartCol; }
            }

            /// <summary>
            /// Start line
            /// </summary>
            public int StartLine
            {
                get { return start.StartLine; }
            }

            /// <summary>
            /// Human readable form of the location.
            /// </summary>
            public override string ToString()
            {
                // A -1 in any coordinate is treated as an unknown position, and the whole span
                // prints as empty brackets.
                if (StartLine == -1 || StartCol == -1 || EndLine == -1 || EndCol == -1)
                {
                    return "[]";
                }
                return string.Format("[{0},{1}-{2},{3}]", StartLine, StartCol, EndLine, EndCol);
            }
        }
    }
}
