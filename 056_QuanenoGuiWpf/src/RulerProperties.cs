using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Gui.Wpf
{
    /// <summary>
    /// Scale of one ruler of the envelope editor: the values that get a scale mark, the space kept
    /// free at both ends (in pixels) and the length of a mark. The range runs from the smallest
    /// to the largest scale value.
    /// </summary>
    internal class RulerProperties
    {
        public double StartOffset { get; set; }

        public double EndOffset { get; set; }

        public double TotalOffset => StartOffset + EndOffset;

        public double ScaleLength { get; set; } = 6;

        public List<int> ValueScales { get; } = new List<int>();

        public double Maximum => ValueScales.Count == 0 ? 0 : ValueScales.Max();

        public double Minimum => ValueScales.Count == 0 ? 0 : ValueScales.Min();
    }
}
