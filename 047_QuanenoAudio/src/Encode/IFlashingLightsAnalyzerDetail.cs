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
    }
}
