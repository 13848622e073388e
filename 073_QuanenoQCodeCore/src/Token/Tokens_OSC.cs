/*
 * Clock and oscillator strings. Source returns "Oscillator", not its name.
 */
using System;

namespace Quaneno.QCode.Core.Token
{
    public class Tokens_OSC
    {
		/// <summary>
		/// A public static field, not a getter: any code can assign it, and later readers see the
		/// new value.
		/// </summary>
		public static string LVR_When_Halt = "LVR_When_Halt";

        public static String High_Clock_Frequency { get { return "High_Clock_Frequency"; } }
        public static String High_Clock_Source { get { return "High_Clock_Source"; } }
        public static String Low_Clock_Source { get { return "Low_Clock_Source"; } }
        public static String Source { get { return "Oscillator"; } }
        public static String Clock { get { return "Clock"; } }
        /// <summary>
        /// Same "TimeBase" literal as Tokens_Action.TimeBase.
        /// </summary>
        public static String TimeBase { get { return "TimeBase"; } }
        public static String LVR { get { return "LVR"; } }
        public static String Sleep { get { return "Sleep"; } }
    }
}
