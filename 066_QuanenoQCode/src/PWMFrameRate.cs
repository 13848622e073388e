using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// Each member's value is its frequency in hertz, rounded for the kilohertz rates: 1.9kHz is
    /// 1900, 62.5kHz is 62500.
    /// </summary>
    internal enum PWMFrameRate
    {
        // ソフトウェア PWM

        /// <summary>61Hz (16.4ms 周期)</summary>
        [QcText("61hz")]
        SW_61HZ = 61,

        /// <summary>122Hz (8.2ms 周期)</summary>
        [QcText("122hz")]
        SW_122HZ = 122,

        /// <summary>244Hz (4.1ms 周期)</summary>
        [QcText("244hz")]
        SW_244HZ = 244,

        // ハードウェア PWM

        /// <summary>488Hz (2.05ms 周期)</summary>
        [QcText("488hz")]
        HW_488HZ = 488,

        /// <summary>1.9kHz (1ms 周期)</summary>
        [QcText("1.9khz")]
        HW_1_9KHZ = 1900,

        /// <summary>3.9kHz (512us 周期)</summary>
        [QcText("3.9khz")]
        HW_3_9KHZ = 3900,

        /// <summary>7.8kHz (256us 周期)</summary>
        [QcText("7.8khz")]
        HW_7_8KHZ = 7800,

        /// <summary>15.6kHz (128us 周期)</summary>
        [QcText("15.6khz")]
        HW_15_6KHZ = 15600,

        /// <summary>62.5kHz (32us 周期)</summary>
        [QcText("62.5khz")]
        HW_62_5KHZ = 62500,
        // Names the chip compilers (068-072) and the editor (076) use.
        [QcText("122hz")] C122HZ = SW_122HZ,
        [QcText("244hz")] C244HZ = SW_244HZ,
        [QcText("3.9khz")] C3900HZ = HW_3_9KHZ,
        [QcText("61hz")] C61HZ = SW_61HZ,
        [QcText("62.5khz")] C62500HZ = HW_62_5KHZ,
        [QcText("7.8khz")] C7800HZ = HW_7_8KHZ,
        [QcText("15.6khz")] Hz15600 = HW_15_6KHZ,
        [QcText("1.9khz")] Hz1900 = HW_1_9KHZ,
        [QcText("488hz")] Hz488 = HW_488HZ,
        [QcText("61hz")] Hz61 = SW_61HZ,
        [QcText("62.5khz")] Hz62500 = HW_62_5KHZ,
        [QcText("7.8khz")] Hz7800 = HW_7_8KHZ,
        [QcText("62.5khz")] ofFrame62500Hz = HW_62_5KHZ,
        [QcText("7.8khz")] ofFrame7800Hz = HW_7_8KHZ,
        [QcText("3.9khz")] RATE_3_90KHZ = HW_3_9KHZ,
        [QcText("62.5khz")] RATE_62_50KHZ = HW_62_5KHZ,
        [QcText("7.8khz")] RATE_7_80KHZ = HW_7_8KHZ,
    }
}
