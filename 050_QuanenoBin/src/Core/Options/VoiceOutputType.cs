using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    ///     聲音輸出類型
    /// </summary>
    public enum VoiceOutputType
    {
        /// <summary>
        /// Values run 0 to 3 in order; the Description text is what a list shows, not the name.
        /// </summary>
        [Description("PWM")]
        Pwm = 0x0,

        [Description("DAC")]
        Dac = 0x1,

        [Description("PWM+DAC")]
        Pwm_Dac = 0x2,

        [Description("PWM+PP")]
        Pwm_Pp = 0x3,
        // Further values that the tools use.
        Cvsd = 4,
        DacAndPwm = 5,
        FixClock62500Hz = 6,
        // Other names of the values above.
        DAC = Dac,
    }
}
