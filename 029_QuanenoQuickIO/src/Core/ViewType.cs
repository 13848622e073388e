using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Unit in which positions and lengths are shown and entered: milliseconds, samples, or the
    /// frequency view of the spectrum.
    /// </summary>
    public enum ViewType
    {
        [Description("Time")]
        Time,
        [Description("Sample")]
        Sample,
        [Description("Frequency Analysis")]
        FrequencyAnalysis
    }
}
