/*
 * Gives a DateTime that advances with the Windows performance counter. The static constructor
 * records the wall-clock time and a counter reading once, and Now adds the counter time elapsed
 * since then.
 */
using System;
using System.Runtime.InteropServices;

namespace Debugger.Util
{
    public static class HighPrecisionTimer
    {

        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern int QueryPerformanceFrequency(out long frequency);

        [DllImport("kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern int QueryPerformanceCounter(out long count);


        private static DateTime startTime;
        private static long startTicks;

        static HighPrecisionTimer()
        {
            startTime = DateTime.Now;
            startTicks = Ticks;
        }

        private static long Ticks
        {
            get
            {
                long frequency;
                QueryPerformanceFrequency(out frequency);

                long count = 0;
                QueryPerformanceCounter(out count);

                // Converts counts to 100-nanosecond ticks by handling whole seconds and the
                // remainder separately, which keeps count * 10^7 from overflowing a long. With
                // frequency 3,000,000 and count 7,500,000, 2 * 10^7 plus 1,500,000 * 10^7 /
                // 3,000,000 gives 25,000,000 ticks, which is 2.5 s.
                return count / frequency * 10000000L
                     + count % frequency * 10000000L / frequency;
            }
        }

        public static DateTime Now
        {
            get
            {
                return startTime.AddTicks(Ticks - startTicks);
            }
        }
    }
}
