using System;
using System.Collections.Generic;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Encode.NY5
{
    /// <summary>
    /// Quantization tables of the NY5 ADPCM (V5X, PCT, AD5): the step tables of the differential
    /// and the non-differential mode, and the decision thresholds of the 4-bit and 5-bit coders
    /// in both modes. The table values are not part of this source, so every member reports that
    /// instead of returning numbers; the NY5 encoders and decoder stop there.
    /// </summary>
    internal static class Scale
    {
        private const string MissingTables = "The NY5 quantization tables are not part of this library.";

        /// <summary>
        /// Step tables of the differential mode, one row per scale.
        /// </summary>
        internal static int[,] DifferentialTable => throw new NotSupportedException(MissingTables);

        /// <summary>
        /// Step tables of the non-differential mode, one row per scale.
        /// </summary>
        internal static int[,] NonDifferentialTable => throw new NotSupportedException(MissingTables);

        /// <summary>
        /// Both step tables by mode, as V5X files store them.
        /// </summary>
        internal static Dictionary<ScaleType, int[,]> ScaleTable => throw new NotSupportedException(MissingTables);

        /// <summary>
        /// Decision thresholds of the 4-bit and 5-bit coders, differential (D) and not (ND).
        /// </summary>
        internal static double[,] ScalerD4 => throw new NotSupportedException(MissingTables);

        internal static double[,] ScalerD5 => throw new NotSupportedException(MissingTables);

        internal static double[,] ScalerND4 => throw new NotSupportedException(MissingTables);

        internal static double[,] ScalerND5 => throw new NotSupportedException(MissingTables);
    }
}
