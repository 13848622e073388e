using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// In these names the trailing digits are ten times the Hz in the label, so LED_SinkSignal_15 is
/// 1.5 Hz and LED_Flash_160 is 16 Hz. LED_DynamicSinkSignal_12 and _34 instead stand for the
/// fractions 1/2 and 3/4.
/// </summary>
public enum PinOutputType
{
    /// <summary>
    /// Zero is Busy_HighActive, so an unset output type reads as that.
    /// </summary>
    [Description("Busy - High Active")]
    Busy_HighActive = 0,

    [Description("Busy - Low Active")]
    Busy_LowActive = 1,

    [Description("Stop - High Pulse")]
    Stop_HighPulse = 2,

    [Description("Stop - Low Pulse")]
    Stop_LowPulse = 3,

    [Description("LED: Dynamic sink signal")]
    LED_DynamicSinkSignal = 4,

    [Description("LED: 1/2 Dynamic sink signal")]
    LED_DynamicSinkSignal_12 = 5,

    [Description("LED: 3/4 Dynamic sink signal")]
    LED_DynamicSinkSignal_34 = 6,

    [Description("LED: 1.5 Hz sink signal")]
    LED_SinkSignal_15 = 7,

    [Description("LED: 3 Hz sink signal")]
    LED_SinkSignal_30 = 8,

    [Description("LED: 6 Hz sink signal")]
    LED_SinkSignal_60 = 9,

    [Description("LED: 12 Hz sink signal")]
    LED_SinkSignal_120 = 10,

    [Description("LED: 1/2 Dynamic")]
    LED_Dynamic_12 = 11,

    [Description("LED: 3/4 Dynamic")]
    LED_Dynamic_34 = 12,

    [Description("LED: 2 Hz Flash")]
    LED_Flash_20 = 13,

    [Description("LED: 4 Hz Flash")]
    LED_Flash_40 = 14,

    [Description("LED: 8 Hz Flash")]
    LED_Flash_80 = 15,

    [Description("LED: 16 Hz Flash")]
    LED_Flash_160 = 16,

    [Description("CMOS")]
    CMOS = 17,

    [Description("Open Drain")]
    OpenDrain = 18,

    [Description("Level / Hold")]
    Level_Hold = 19,

    [Description("On / Off")]
    On_Off = 20,

    /// <summary>
    /// Pulse_MS0_5 means 0.5 ms, with the underscore standing for the decimal point.
    /// </summary>
    [Description("0.5ms Pulse")]
    Pulse_MS0_5 = 21,

    [Description("32ms Pulse")]
    Pulse_MS32 = 22
}
