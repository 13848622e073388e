/*
 * Names the two voice output kinds, PWM as 0 and DAC as 1, each with display text.
 */
namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum VoiceOutputType
    {
        [Description("PWM")]
        Pwm = 0,
        [Description("DAC")]
        Dac = 1
    }
}
