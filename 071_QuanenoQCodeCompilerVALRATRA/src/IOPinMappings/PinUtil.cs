using System;

namespace Quaneno.QCode.Compiler.VALRATRA.IOPinMappings
{
    internal static class PinUtil
    {
        /// <summary>
        /// True only for a pin whose usage is DIRECT_OUTPUT.
        /// </summary>
        public static bool IsDirectOutput(this Pin pin)
        {
            return pin.Usage == NY7SpecialUsage.DIRECT_OUTPUT;
        }

        public static bool IsMatrixInput(this Pin pin)
        {
            return pin.InputMode == PinInputMode.Matrix;
        }

        public static bool IsMatrixOutput(this Pin pin)
        {
            return pin.OutputMode == PinOutputMode.MatrixScan;
        }

        /// <summary>
        /// A null second item marks a direct input, as produced by InputPins.
        /// </summary>
        public static bool IsMatrixPin(this Tuple<PinName, PinName> pin)
        {
            return pin.Item2 != null;
        }

        public static bool IsGndScanline(this Tuple<PinName, PinName> pin)
        {
            return pin.Item1 == PinName.GND;
        }
    }
}
