using System;

namespace Quaneno.Audio.Encode.VALRATRA
{
    /// <summary>
    /// Quantization table of the VALRATRA 6-bit coder (V7X), one row of steps per scale. The
    /// table values are not part of this source, so the member reports that instead of returning
    /// numbers; the VALRATRA encoder stops there.
    /// </summary>
    internal static class Scale
    {
        internal static int[,] Scalar_Table_6Bit => throw new NotSupportedException("The VALRATRA quantization table is not part of this library.");
    }
}
