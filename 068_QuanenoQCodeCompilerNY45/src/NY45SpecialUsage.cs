/*
 * Declares shared SpecialUsage instances, each built from a display label, for the NY45 compiler's
 * usages: direct and matrix input and output, reset, IR transmit and receive, oscillator and
 * serial receive lines.
 */
using Quaneno.QCode;

namespace Quaneno.QCode.Compiler.NY45
{
    static class NY45SpecialUsage
    {
        /// <summary>
        /// Each field is created once, when the class is first used, and the same instance is
        /// shared by all callers.
        /// </summary>
        public static SpecialUsage DIRECT_INPUT = new SpecialUsage("Direct Input");
        public static SpecialUsage DIRECT_OUTPUT = new SpecialUsage("Direct Output");
        public static SpecialUsage MATRIX_INPUT = new SpecialUsage("Matrix Input");
        public static SpecialUsage MATRIX_OUTPUT = new SpecialUsage("Matrix Output");
        public static SpecialUsage RESET = new SpecialUsage("Reset");
        public static SpecialUsage IR_TX = new SpecialUsage("IR TX");
        public static SpecialUsage IR_RX = new SpecialUsage("IR RX");
        public static SpecialUsage OSCILLATOR = new SpecialUsage("Oscillator");
        public static SpecialUsage SC_SPI_DATA = new SpecialUsage("Serial RX Data");
        public static SpecialUsage SC_SPI_CLOCK = new SpecialUsage("Serial RX Clock");
        public static SpecialUsage SC_IR_DATA = new SpecialUsage("Serial RX Data");
    }
}
