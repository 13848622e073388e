/*
 * Small extension helpers. They classify a Pin by its special usage and classify a pair of pin
 * names as a matrix entry or a ground or supply scan line.
 */
using System;

namespace Quaneno.QCode.Compiler.IxbeZo.IOPinMappings
{
    internal static class PinUtil
    {
        static public bool IsDirectOutput(this Pin pin)
        {
            return pin.Usage == IxbeZoSpecialUsage.DIRECT_OUTPUT;
        }

        static public bool IsMatrixInput(this Pin pin)
        {
            return pin.Usage == IxbeZoSpecialUsage.MATRIX_INPUT;
        }

        static public bool IsMatrixOutput(this Pin pin)
        {
            return pin.Usage == IxbeZoSpecialUsage.MATRIX_OUTPUT;
        }

        /// <summary>
        /// A pair counts as a matrix pin when its second name is present; a null second name means
        /// a single-pin entry.
        /// </summary>
        static public bool IsMatrixPin(this Tuple<PinName, PinName> pin)
        {
            return pin.Item2 != null;
        }

        /// <summary>
        /// Identifies the scan line from the first name of the pair only.
        /// </summary>
        static public bool IsGndScanline(this Tuple<PinName, PinName> pin)
        {
            return pin.Item1 == PinName.GND;
        }

        static public bool IsVddScanline(this Tuple<PinName, PinName> pin)
        {
            return pin.Item1 == PinName.VDD;
        }
    }
}
