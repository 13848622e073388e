/*
 * Defines the NY9T special pin usages as fixed SpecialUsage instances, each carrying a display
 * text, and maps any SpecialUsage to a MicronPinType and to text through extension methods.
 * ToPinType tests the static members one by one with ==, and a usage matching none of them gives
 * NOT_USED.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY9T
{
    class NY9TSpecialUsage : SpecialUsage
    {
        /// <summary>
        /// The constructor is private, so the static fields below are the only instances.
        /// </summary>
        private NY9TSpecialUsage(string name) : base(name)
        {
            Text = name;
        }

        public string Text { get; private set; }

        public static readonly NY9TSpecialUsage TOUCH = new NY9TSpecialUsage("Touch");
        public static NY9TSpecialUsage DIRECT_INPUT = new NY9TSpecialUsage("Direct Input");
        public static NY9TSpecialUsage DIRECT_OUTPUT = new NY9TSpecialUsage("Direct Output");
        public static NY9TSpecialUsage PWM_OUTPUT = new NY9TSpecialUsage("PWM Output");
        public static NY9TSpecialUsage RESET = new NY9TSpecialUsage("Reset");
        public static NY9TSpecialUsage SC_PIN1 = new NY9TSpecialUsage("Serial Control Pin1");
        public static NY9TSpecialUsage SC_PIN2 = new NY9TSpecialUsage("Serial Control Pin2");
        public static NY9TSpecialUsage SC_PIN3 = new NY9TSpecialUsage("Serial Control Pin3");
        public static NY9TSpecialUsage SC_SPI_DATA = new NY9TSpecialUsage("Serial Control Data");
        public static NY9TSpecialUsage SC_SPI_CLOCK = new NY9TSpecialUsage("Serial Control Clock");
        /// <summary>
        /// SC_SPI_DATA, SC_NY3_DATA and SC_IR_DATA share the text Serial Control Data, so GetText
        /// returns the same string for all three.
        /// </summary>
        public static NY9TSpecialUsage SC_NY3_DATA = new NY9TSpecialUsage("Serial Control Data");
        public static NY9TSpecialUsage SC_NY3_RESET = new NY9TSpecialUsage("Serial Control Reset");
        public static NY9TSpecialUsage SC_IR_DATA = new NY9TSpecialUsage("Serial Control Data");
    }

    internal static class NY9TSpecialUsageUtil
    {
        /// <summary>
        /// Serial control pins 1 and 2 map to DIRECT_INPUT; pin 3 and the SPI, NY3 and IR lines map
        /// to DIRECT_OUTPUT, and RESET maps to MCLR.
        /// </summary>
        public static MicronPinType ToPinType(this SpecialUsage usage)
        {
            if (usage == NY9TSpecialUsage.TOUCH)
                return MicronPinType.TOUCH;
            if (usage == NY9TSpecialUsage.DIRECT_INPUT)
                return MicronPinType.DIRECT_INPUT;
            if (usage == NY9TSpecialUsage.DIRECT_OUTPUT)
                return MicronPinType.DIRECT_OUTPUT;
            if (usage == NY9TSpecialUsage.PWM_OUTPUT)
                return MicronPinType.PWM_OUTPUT;
            if (usage == NY9TSpecialUsage.RESET)
                return MicronPinType.MCLR;
            if (usage == NY9TSpecialUsage.SC_PIN1 || usage == NY9TSpecialUsage.SC_PIN2)
                return MicronPinType.DIRECT_INPUT;
            if (usage == NY9TSpecialUsage.SC_PIN3)
                return MicronPinType.DIRECT_OUTPUT;
            if (usage == NY9TSpecialUsage.SC_SPI_CLOCK
                || usage == NY9TSpecialUsage.SC_SPI_DATA
                || usage == NY9TSpecialUsage.SC_IR_DATA
                || usage == NY9TSpecialUsage.SC_NY3_DATA
                || usage == NY9TSpecialUsage.SC_NY3_RESET)
                return MicronPinType.DIRECT_OUTPUT;
            return MicronPinType.NOT_USED;
        }

        /// <summary>
        /// NY9T instances return their Text; any other SpecialUsage falls back to ToString, and a
        /// null usage fails the type test and then throws on that call.
        /// </summary>
        public static string GetText(this SpecialUsage usage)
        {
            if (usage is NY9TSpecialUsage)
                return ((NY9TSpecialUsage)usage).Text;
            return usage.ToString();
        }
    }
}
