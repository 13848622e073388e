/*
 * Minimal resample outcome holding only the flag and the new rate; the parameterless constructor
 * leaves them false and 0.
 */
namespace Quaneno.MIDIConverter.Core
{
    internal class ResampleResult : IResampleResult
    {
        public ResampleResult()
        {
        }

        public ResampleResult(bool isResample, double newSampleRate)
        {
            this.IsResample = isResample;
            this.NewSampleRate = newSampleRate;
        }
        public bool IsResample { get; }
        public double NewSampleRate { get; }
    }
}
