using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// How the length of a beeline made from a cue is given: as a duty cycle of the cue span, in
    /// milliseconds or in samples.
    /// </summary>
    public enum BeelineOptionType
    {
        [Description("Duty Cycle")]
        DutyCycle,
        [Description("Time")]
        Time,
        [Description("Sample")]
        Sample
    }
}
