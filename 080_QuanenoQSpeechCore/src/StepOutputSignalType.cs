/*
 * Lists the output signal kinds a step can drive: none, busy and stop levels, LED flash and sink
 * patterns, and twenty QIO lines. Each member's Description holds its short display text. Members
 * take implicit values from 0 in declaration order, so any stored or transmitted number depends on
 * this order.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum StepOutputSignalType
    {
        [Description("-")]
        None,
        [Description("busyhi")]
        Busy_HighActive,
        [Description("busylo")]
        Busy_LowActive,
        [Description("stophi")]
        Stop_HighPulse,
        [Description("stoplo")]
        Stop_LowPulse,
        [Description("FD")]
        LED_FlashDynamic_Signal,
        [Description("dyn")]
        LED_DynamicSinkSignal,
        [Description("1/2 dyn")]
        LED_DynamicSinkSignal_12,
        [Description("3/4 dyn")]
        LED_DynamicSinkSignal_34,
        [Description("1.5 Hz")]
        LED_SinkSignal_15,
        [Description("3 Hz")]
        LED_SinkSignal_30,
        [Description("6 Hz")]
        LED_SinkSignal_60,
        [Description("12 Hz")]
        LED_SinkSignal_120,
        /// <summary>
        /// QIO1 through QIO20 take values 13 to 32, so QIOn equals 12 + n; for example, QIO5 is 17.
        /// </summary>
        [Description("Q1")]
        QIO1,
        [Description("Q2")]
        QIO2,
        [Description("Q3")]
        QIO3,
        [Description("Q4")]
        QIO4,
        [Description("Q5")]
        QIO5,
        [Description("Q6")]
        QIO6,
        [Description("Q7")]
        QIO7,
        [Description("Q8")]
        QIO8,
        [Description("Q9")]
        QIO9,
        [Description("Q10")]
        QIO10,
        [Description("Q11")]
        QIO11,
        [Description("Q12")]
        QIO12,
        [Description("Q13")]
        QIO13,
        [Description("Q14")]
        QIO14,
        [Description("Q15")]
        QIO15,
        [Description("Q16")]
        QIO16,
        [Description("Q17")]
        QIO17,
        [Description("Q18")]
        QIO18,
        [Description("Q19")]
        QIO19,
        [Description("Q20")]
        QIO20,
        /// <summary>
        /// The fractional FD variants follow the QIO block rather than LED_FlashDynamic_Signal,
        /// which gives them values 33 to 35; inserting members earlier would renumber them.
        /// </summary>
        [Description("1/4 FD")]
        LED_FlashDynamic_Signal_14,
        [Description("1/2 FD")]
        LED_FlashDynamic_Signal_12,
        [Description("3/4 FD")]
        LED_FlashDynamic_Signal_34,
        /// <summary>
        /// The six slow-flash members, values 36 to 41, carry no Description attribute, so a
        /// Description lookup finds none for them; each base pattern is followed by its Reverse
        /// form.
        /// </summary>
        LED_SlowFlash_Signal,
        LED_SlowFlash_Signal_Reverse,
        LED_SlowFlash_10_Signal,
        LED_SlowFlash_10_Signal_Reverse,
        LED_SlowFlash_15_Signal,
        LED_SlowFlash_15_Signal_Reverse,
    }
}
