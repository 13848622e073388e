/*
 * Holds shared conversion limits and timing constants; TickRate alone is a mutable static rather
 * than a constant.
 */
using Quaneno.Md2FileConverter.Core;

namespace Quaneno.Md2FileConverter
{
    internal class ConversionSettings
    {
        public const int MaxTickPerNote = 255;
        public const int TicksPerQuaterNote = 24;
        public const int MaxTrackCount = 4;
        public const double TimeBase = 64.0 / 31.25;
        public static double TickRate = 1.0;
    }
}
