/*
 * Extension tests that classify NY6 pins. A single Pin is judged only by its Usage value. A pin
 * pair counts as a matrix pin when its second item is set, and its first item is compared with GND
 * or VDD.
 */
using System;

namespace Quaneno.QCode.Compiler.NY6.IOPinMappings
{
    internal static class PinUtil
    {
        public static bool IsDirectOutput(this Pin pin)
        {
            return pin.Usage == NY6SpecialUsage.DIRECT_OUTPUT;
        }

        public static bool IsMatrixInput(this Pin pin)
        {
            return pin.Usage == NY6SpecialUsage.MATRIX_INPUT;
        }

        public static bool IsMatrixOutput(this Pin pin)
        {
            return pin.Usage == NY6SpecialUsage.MATRIX_OUTPUT;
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
            // Only the first item is checked; the second may be anything, including null.
            return pin.Item1 == PinName.GND;
        }

        public static bool IsVddScanline(this Tuple<PinName, PinName> pin)
        {
            return pin.Item1 == PinName.VDD;
        }
    }
}
