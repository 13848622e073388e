using System.Drawing;

namespace Quaneno.Audio.Encode
{
    /// <summary>
    /// Holds one span from StartAddress to EndAddress together with the indexes of its signals.
    /// </summary>
    public interface IFlashingLightsAnalyzerDetail
    {
        Icon Icon { get; }
        int StartAddress { get; }
        int EndAddress { get; }
        int[] SignalIndexs { get; }
        /// <summary>
        /// The span as a pair, as the tools read it: Item1 is StartAddress, Item2 EndAddress.
        /// </summary>
        int Item1 { get; }
        int Item2 { get; }
    }
}
