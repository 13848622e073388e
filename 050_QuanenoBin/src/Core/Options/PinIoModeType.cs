/*
 * Lists the modes a pin can be set to: 0 to 21 carry Description texts, 22 to 70 are bare values,
 * and the rest are aliases that share a number with an earlier member and carry no Description.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PinIoModeType
{
    /// <summary>
    /// Input is 0, so an unset mode and the aliases In, IN, INPUT, InPut and _0 all read as Input.
    /// </summary>
    [Description("Input")]
    Input = 0,

    [Description("Output")]
    Output = 1,

    [Description("I/O")]
    InOut = 2,

    [Description("IR TX")]
    IrTx = 3,

    [Description("Reset")]
    Reset = 4,

    [Description("OSC")]
    Osc = 5,

    [Description("Inst Clock Output")]
    InstructionClock = 6,

    [Description("Buzzer")]
    Buzzer = 7,

    [Description("PWM")]
    Pwm = 8,

    [Description("Touch")]
    Touch = 9,

    [Description("RFC")]
    Rfc = 10,

    [Description("EL")]
    EL = 11,

    [Description("SPI")]
    Spi = 12,

    [Description("Key Strobe")]
    KeyStrobe = 13,

    [Description("Segment")]
    Segment = 14,

    [Description("INT")]
    Interrupt = 15,

    [Description("Comparator")]
    Comparator = 16,

    [Description("ADC")]
    Adc = 17,

    [Description("NFC")]
    Nfc = 18,

    [Description("NFC Monitor")]
    NfcMonitor = 19,

    [Description("Slow")]
    Slow = 20,

    [Description("Speaker")]
    Speaker = 21,

    // Another name that a reader uses.
    In = Input,
    // Further values that the tools use.
    ADNOMAL = 22,
    /// <summary>
    /// The bare values run one after another up to 70; I, O and OUT are values of their own, not
    /// aliases of Input or Output.
    /// </summary>
    AutoRepeat = 23,
    Both = 24,
    BuzzerMode = 25,
    CMOS_Output = 26,
    Disabled = 27,
    Flex10 = 28,
    Flex4_T = 29,
    Flex5 = 30,
    GPIO = 31,
    I = 32,
    IN_PULLUP = 33,
    IO_SIGNAL_OUTPUT = 34,
    IR_DriveOutput = 35,
    InputConstant = 36,
    InputMode = 37,
    InputNoWakeup = 38,
    InputOutput = 39,
    Input_IRC = 40,
    Input_Normal = 41,
    Ipt = 42,
    Level = 43,
    Mouth = 44,
    None = 45,
    NormalInput = 46,
    O = 47,
    OUT = 48,
    Opt = 49,
    OtherIO = 50,
    OutputMode = 51,
    OutputOrInputHigh = 52,
    OutputOrSwitchInput = 53,
    Output_CMOS = 54,
    PIN_INPUT = 55,
    PIN_MODE_0 = 56,
    PIN_MODE_1 = 57,
    PIN_OUTPUT = 58,
    PIN_TRIGGER = 59,
    PullResister = 60,
    PwmIo = 61,
    QSpeech = 62,
    Sense = 63,
    SwCtrOutput = 64,
    Switch = 65,
    TOUCHKEY = 66,
    TP = 67,
    TPS = 68,
    TkIo = 69,
    Trigger = 70,
    // Other names of the values above.
    IN = Input,
    INPUT = Input,
    IO = InOut,
    InPut = Input,
    Io = InOut,
    OUTPUT = Output,
    Out = OUT,
    /// <summary>
    /// Out aliases OUT (48), while OutPut and OUTPUT alias Output (1), so names that differ only in
    /// case can stand for different values.
    /// </summary>
    OutPut = Output,
    PWM = Pwm,
    _0 = Input,
    _1 = Output,
}
