using System;

namespace Quaneno.Audio.Encode.IxbeZo
{
    /// <summary>
    /// Quantization tables of the IxbeZo ADPCM (V5PX): the step table and the decision thresholds
    /// of the 4-bit and 5-bit coders. The table values are not part of this source, so every
    /// member reports that instead of returning numbers; the IxbeZo encoder and decoder stop
    /// there.
    /// </summary>
    internal static class Scale
    {
        private const string MissingTables = "The IxbeZo quantization tables are not part of this library.";

        /// <summary>
        /// Step table, one row per scale, as V5PX files store it.
        /// </summary>
        internal static ushort[,] ScaleTable => throw new NotSupportedException(MissingTables);

        internal static double[,] ScalerD4 => throw new NotSupportedException(MissingTables);

        internal static double[,] ScalerD5 => throw new NotSupportedException(MissingTables);
    }
}
