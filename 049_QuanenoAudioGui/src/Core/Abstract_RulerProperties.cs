/*
 * Holds the ruler layout shared by both ruler kinds: start and end offsets, summed by TotalOffset
 * (4 + 3 = 7 by default), and major and minor scale lengths.
 */
namespace Quaneno.Audio.Gui.Core
{
    internal abstract class Abstract_RulerProperties : NotifyData
    {
        public double TotalOffset
        {
            get { return StartOffset + EndOffset; }
        }

        public double StartOffset { get; set; } = 4;

        public double EndOffset { get; set; } = 3;

        public double MajorScaleLength { get; set; } = 6;

        public double MinorScaleLength { get; set; } = 3;
    }
}
