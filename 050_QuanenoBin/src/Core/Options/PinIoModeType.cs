using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The numbers run 0 to 20 with no gaps. Zero is Input, so an unset mode reads as Input.
/// </summary>
public enum PinIoModeType
{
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

    /// <summary>
    /// Interrupt shows as "INT", the same text as OscillatorType.INT. Any lookup by label alone
    /// cannot tell them apart.
    /// </summary>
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
    In = Input
}
