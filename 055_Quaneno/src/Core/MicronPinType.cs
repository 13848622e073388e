using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Defines the MicronPinType type.
    /// </summary>
    public enum MicronPinType
    {
        /// <summary>
        /// The input
        /// </summary>
        [Description("Input")]
        INPUT,
        /// <summary>
        /// The output
        /// </summary>
        [Description("Output")]
        OUTPUT,
        /// <summary>
        /// The normal i o
        /// </summary>
        [Description("Normal I/O")]
        BIDIR,
        /// <summary>
        /// The i r TX
        /// </summary>
        [Description("IR Tx")]
        IR_TX,
        /// <summary>
        /// The reset
        /// </summary>
        [Description("Reset")]
        RESET,
        /// <summary>
        /// The e xt osc
        /// </summary>
        [Description("OSC")]
        EXT_OSC,
        /// <summary>
        /// The inst clock
        /// </summary>
        [Description("Inst Clock")]
        INST_CLOCK,
        /// <summary>
        /// The pwm output
        /// </summary>
        [Description("PWM Output")]
        PWM_OUTPUT,
        /// <summary>
        /// The touc h_ input
        /// </summary>
        [Description("Touch Input")]
        TOUCH_INPUT,
        /// <summary>
        /// The comp
        /// </summary>
        [Description("COMP")]
        COMP,
        /// <summary>
        /// The unknown
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,
        Undefined = UNKNOWN,
        [Description("OUT")]
        OUT = 10,
        [Description("PWM")]
        PWM = 11,
        [Description("MULTIPLE_OUTPUT")]
        MULTIPLE_OUTPUT = 12,
        [Description("GPIO_PD_50K")]
        GPIO_PD_50K = 13
    }
}
