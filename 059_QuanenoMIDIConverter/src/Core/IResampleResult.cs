/*
 * Reports whether resampling applies and, when it does, the new sample rate.
 */
namespace Quaneno.MIDIConverter.Core
{
    public interface IResampleResult
    {
        bool IsResample { get; }

        double NewSampleRate { get; }
    }
}
