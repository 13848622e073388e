/*
 * Output state values for a pin. The first eight members are each tied by QcText to a short code
 * such as "X", "0" or "1". The members after AIO have no text and number on from 8, and the names
 * at the end are aliases that repeat their target's text and share its number.
 */
namespace Quaneno.QCode.Compiler
{
    using Quaneno.QCode.Compiler.Util;

    /// <summary>
    /// Output control value enumeration
    /// </summary>
    internal enum QCodeOutputStateValueType
    {
        /// <summary>
        /// Unchanged
        /// </summary>
        [QcText("X")] NO_CHANGE,
        /// <summary>
        /// Output 0
        /// </summary>
        [QcText("0")] LOW,
        /// <summary>
        /// Output 1
        /// </summary>
        [QcText("1")] HIGH,
        /// <summary>
        /// FD output
        /// </summary>
        [QcText("FD")] FD,
        /// <summary>
        /// QIO signal output
        /// </summary>
        [QcText("Q")] QIO,
        /// <summary>
        /// DAC signal output
        /// </summary>
        [QcText("An")] VDX,
        /// <summary>
        /// PIO signal output
        /// </summary>
        [QcText("P")] PIO,
        /// <summary>
        /// PCM output
        /// </summary>
        [QcText("A")] AIO,
        // Names the chip compilers (068-072) and the editor (076) use.
        AIO_DC_OUTPUT,
        /// <summary>
        /// ANALOG_OUTPUT is 9, following AIO_DC_OUTPUT at 8. No member from here to Z carries a
        /// QcText, so a text lookup finds nothing for them.
        /// </summary>
        ANALOG_OUTPUT,
        AnalogPWMOrPFM,
        BLINK,
        Delay,
        DigitalPWMOrPFM,
        DutyCycle,
        F,
        FAST_DUTY,
        field_drive_pwm,
        FrequencyModulation,
        General,
        Ground,
        HighLow,
        HighZ,
        HOLD,
        I,
        Io,
        LoadInt32,
        LowHighZ,
        MelodyMark,
        N,
        OpenDrain,
        Path,
        PLAY,
        PLUS,
        PULSE,
        PULSE_OUTPUT,
        QCodeDefault,
        Qi,
        QOn,
        SET,
        ShortChange,
        ShortRandom,
        StayCurrent,
        Variable,
        VdxLabel,
        VIO,
        VIRTUALIN,
        VOID,
        /// <summary>
        /// X (48) is a member of its own, not NO_CHANGE (0), even though NO_CHANGE's text is "X". A
        /// lookup by text and a lookup by name can therefore reach different values.
        /// </summary>
        X,
        Z,
        /// <summary>
        /// Each alias repeats the QcText of its target, so H and HIGH both give "1" whichever name
        /// a text lookup starts from.
        /// </summary>
        [QcText("FD")] FD_OUTPUT = FD,
        [QcText("FD")] FDOUT = FD,
        [QcText("1")] H = HIGH,
        [QcText("1")] High = HIGH,
        [QcText("0")] L = LOW,
        [QcText("0")] Low = LOW,
        [QcText("X")] NO_MODIFY = NO_CHANGE,
        [QcText("X")] NOCHANGE = NO_CHANGE,
        [QcText("X")] NoChange = NO_CHANGE,
        [QcText("Q")] OUTQIO = QIO,
        [QcText("A")] PIN_AIO = AIO,
        [QcText("1")] PIN_HIGH = HIGH,
        [QcText("0")] PIN_LOW = LOW,
        [QcText("X")] PIN_NOCHANGE = NO_CHANGE,
        [QcText("An")] PIN_VDX = VDX,
        /// <summary>
        /// Pulse and Vio carry no text, matching their targets PULSE (34) and VIO (45), which have
        /// none either.
        /// </summary>
        Pulse = PULSE,
        [QcText("Q")] Qio = QIO,
        [QcText("Q")] QIO_OUTPUT = QIO,
        [QcText("A")] SET_AIO = AIO,
        [QcText("1")] SET_HIGH = HIGH,
        [QcText("0")] SET_LOW = LOW,
        [QcText("An")] SET_VDX = VDX,
        [QcText("1")] SETHIGH = HIGH,
        [QcText("0")] SETLOW = LOW,
        [QcText("An")] VDX_OUTPUT = VDX,
        Vio = VIO,
    }
}
