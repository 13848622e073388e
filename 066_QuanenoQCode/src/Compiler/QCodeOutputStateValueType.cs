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
        X,
        Z,
        FD_OUTPUT = FD,
        FDOUT = FD,
        H = HIGH,
        High = HIGH,
        L = LOW,
        Low = LOW,
        NO_MODIFY = NO_CHANGE,
        NOCHANGE = NO_CHANGE,
        NoChange = NO_CHANGE,
        OUTQIO = QIO,
        PIN_AIO = AIO,
        PIN_HIGH = HIGH,
        PIN_LOW = LOW,
        PIN_NOCHANGE = NO_CHANGE,
        PIN_VDX = VDX,
        Pulse = PULSE,
        Qio = QIO,
        QIO_OUTPUT = QIO,
        SET_AIO = AIO,
        SET_HIGH = HIGH,
        SET_LOW = LOW,
        SET_VDX = VDX,
        SETHIGH = HIGH,
        SETLOW = LOW,
        VDX_OUTPUT = VDX,
        Vio = VIO,
    }
}
