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
        GPIO_PD_50K = 13,

        // Names the tools use: one that respells or restates a member above shares its value.
        ADCINOUT = 14,
        Bidirectional = 15,
        CLOCK = 16,
        CMP_SE = 17,
        CmosInput = INPUT,
        CmosInputOrI0z = 19,
        CmosOutput = 20,
        Comparator = 21,
        DIRECT_INPUT = 22,
        DIRECT_OUTPUT = 23,
        ExtOsc = EXT_OSC,
        FSTPWM = 24,
        GP = 25,
        GPIO = 26,
        GeneralInput = 27,
        Gpio = GPIO,
        GpioInitialIr = 28,
        GpioInputPin = 29,
        GpioIoPin = 30,
        GpioLevelPin = 31,
        GpioOscPin = 32,
        GpioResetPin = 33,
        HighDriver = 34,
        INPUT_HIZ = 35,
        IO = 36,
        IOLI = 37,
        IOpin = 38,
        IR = 39,
        IRTX = IR_TX,
        IR_Output = 40,
        IR_Transmit = 41,
        InOut = 42,
        InitialOutput = 43,
        Input = INPUT,
        InputOutput = 44,
        InputOutputTouch = 45,
        Inst = 46,
        InstClockOut = 47,
        Io = IO,
        IoPORT = 48,
        IoPullHigh = 49,
        Ir = IR,
        IrOut = 50,
        MCLR = 51,
        Modulation = IR_TX,
        NORMAL = 53,
        NOT_USED = 54,
        NmosOutput0or0z = 55,
        Normal = NORMAL,
        OO = 56,
        OSC1 = 57,
        OpenDrain = BIDIR,
        OutPut = OUTPUT,
        Output = OUTPUT,
        PMode = 59,
        PortIn = 60,
        PortInOut = 61,
        PushPull = OUTPUT,
        Pwm = PWM,
        RST = 63,
        Reset = RESET,
        ResetFlashON = 64,
        ResetPos = RESET,
        T2_T0_CKO = 66,
        TOUCH = 67,
        Touch = TOUCH
    }
}
