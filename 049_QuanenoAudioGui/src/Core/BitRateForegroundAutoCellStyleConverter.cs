/*
 * Reuses the bandwidth cell-style converter but supplies a bit-rate variant of the
 * algorithm-to-foreground converter, built from the same foreground and disabled brushes.
 */
namespace Quaneno.Audio.Gui.Core
{
    internal class BitRateForegroundAutoCellStyleConverter : BandwidthForegroundAutoCellStyleConverter
    {
        protected override IValueConverters GenerateAlgorithmToForegroundConverter(System.Windows.Media.Brush foregroundBrush, System.Windows.Media.Brush disableBrush)
        {
            return new AlgorithmToBitRateForegroundConverter(foregroundBrush, disableBrush);
        }
    }
}
