using Quaneno.QCode.Compiler.Util;

namespace Quaneno.QCode
{
    /// <summary>
    /// Values follow declaration order, not the frequency; 4kHz carries the script text "4khz".
    /// </summary>
    internal enum NY9TPWMFrameRate
    {
        /// <summary>
        /// PWM 波形の周期を 128Hz に設定します。
        /// </summary>
        [QcText("128hz")]
        FRAMERATE_128HZ,

        /// <summary>
        /// PWM 波形の周期を 4kHz に設定します。
        /// </summary>
        [QcText("4khz")]
        FRAMERATE_4000HZ,

        /// <summary>
        /// PWM 波形の周期を 66kHz に設定します。
        /// </summary>
        [QcText("66khz")]
        FRAMERATE_66KHZ,
        // Names the chip compilers (068-072) and the editor (076) use.
        AGAINST_CAMERA_FLICKER,
        AGAINST_LED_BLINKING,
    }
}
