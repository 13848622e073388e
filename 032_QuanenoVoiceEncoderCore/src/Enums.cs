/*
 * Defines the value sets used for sections, export, status and chip output settings, and each
 * member carries its display label in a Description attribute. In several enums the underlying
 * integer is chosen to hold a number, such as a clock rate, percentage or resistance, so casting
 * to int can give a value that differs from the label. The other enums are numbered implicitly
 * from zero.
 */
using System.ComponentModel;
using System.Resources;

namespace Quaneno.VoiceEncoder.Core
{
    public enum SectionType
    {
        [Description("Voice")]
        Voice,
        [Description("Mute")]
        Mute,
        [Description("MixCtrl")]
        MixCtrl
    }
    public enum ExportTypes
    {
        [Description("with bin file")]
        WithBinFile,
        [Description("without bin file")]
        WithoutBinFile
    }
    public enum StatusType
    {
        /// <summary>
        /// Unknown is the zero value, so an unassigned StatusType reads as Unknown and shows an
        /// empty label.
        /// </summary>
        [Description("")]
        Unknown,
        [Description("OK")]
        OK,
        [Description("Fail")]
        Fail,
        [Description("Ramp Up/Down Table OK")]
        RampUpDown,
        [Description("Session Cancelled")]
        Cancel
    }

    public enum PWMTypes
    {
        [Description("Normal")]
        Normal,
        [Description("Large")]
        Large,
        [Description("Ultra")]
        Ultra,
    }

    /// <summary>
    /// The integer is the percentage, while most labels from Percentage40 on show a step number
    /// instead; for example, Percentage45 casts to 45 but displays "2". Declaration order is not
    /// numeric order, and Enum.GetValues returns the members sorted by value, so 40 comes between
    /// 25 and 50.
    /// </summary>
    public enum PercentageTypes
    {
        [Description("25%")]
        Percentage25 = 25,
        [Description("50%")]
        Percentage50 = 50,
        [Description("66%")]
        Percentage66 = 66,
        [Description("83%")]
        Percentage83 = 83,
        [Description("100%")]
        Percentage100 = 100,
        [Description("1 (40%)")]
        Percentage40 = 40,
        [Description("2")]
        Percentage45 = 45,
        [Description("4")]
        Percentage55 = 55,
        [Description("5")]
        Percentage60 = 60,
        [Description("7")]
        Percentage71 = 71,
        [Description("8")]
        Percentage77 = 77,
        [Description("10")]
        Percentage88 = 88,
        [Description("11")]
        Percentage94 = 94,
        [Description("13")]
        Percentage107 = 107,
        [Description("14")]
        Percentage114 = 114,
        [Description("15")]
        Percentage122 = 122,
        [Description("16 (130%)")]
        Percentage130 = 130
    }

    /// <summary>
    /// Values are in kHz: M12 is 12000, so dividing by 1000 gives the MHz shown in the label.
    /// </summary>
    public enum OscillatorClockType
    {
        [Description("12 MHz")]
        M12 = 12000,
        [Description("16 MHz")]
        M16 = 16000,
        [Description("24 MHz")]
        M24 = 24000,
        [Description("32 MHz")]
        M32 = 32000,
        [Description("40 MHz")]
        M40 = 40000,
        [Description("48 MHz")]
        M48 = 48000,
    }

    /// <summary>
    /// Each value equals the interpolation factor it names; for example, Eight casts to 8.
    /// </summary>
    public enum InterpolationType
    {
        [Description("4")]
        Four = 4,
        [Description("8")]
        Eight = 8,
        [Description("16")]
        Sixteen = 16,
        [Description("32")]
        ThirtyTwo = 32,
    }

    /// <summary>
    /// Members are numbered from zero, so the stored value is one less than the label: Volume01 is
    /// 0 and Volume15 is 14.
    /// </summary>
    public enum VolumeTypes
    {
        [Description("1")]
        Volume01,
        [Description("2")]
        Volume02,
        [Description("3")]
        Volume03,
        [Description("4")]
        Volume04,
        [Description("5")]
        Volume05,
        [Description("6")]
        Volume06,
        [Description("7")]
        Volume07,
        [Description("8")]
        Volume08,
        [Description("9")]
        Volume09,
        [Description("10")]
        Volume10,
        [Description("11")]
        Volume11,
        [Description("12")]
        Volume12,
        [Description("13")]
        Volume13,
        [Description("14")]
        Volume14,
        [Description("15")]
        Volume15
    }
    /// <summary>
    /// Values equal the resistance in ohms shown in the label.
    /// </summary>
    public enum SpeakerType
    {
        [Description("4Ω")]
        Ohm4 = 4,
        [Description("8Ω")]
        Ohm8 = 8,
        [Description("16Ω")]
        Ohm16 = 16
    }

    /// <summary>
    /// The underlying integers are not the voltages in the labels (V30 is 48), so show the
    /// Description rather than the number.
    /// </summary>
    public enum VoltageType
    {
        [Description("3.0V")]
        V30 = 48,
        [Description("3.3V")]
        V33 = 51,
        [Description("4.5V")]
        V45 = 69,
        [Description("5.0V")]
        V50 = 80,
    }
    public enum VoiceOutputTypes
    {
        [Description("PWM+DAC")]
        PWM_DAC,
        [Description("Push-Pull")]
        Push_Pull,
        [Description("DAC")]
        DAC,
        [Description("PWM")]
        PWM
    }

    /// <summary>
    /// Members are numbered from zero: x1Time is 0, so the repeat count is the value plus one.
    /// </summary>
    public enum TimeTypes
    {
        [Description("x 1 Time")]
        x1Time,
        [Description("x 2 Times")]
        x2Times,
        [Description("x 3 Times")]
        x3Times,
        [Description("x 4 Times")]
        x4Times,
        [Description("x 5 Times")]
        x5Times,
        [Description("x 6 Times")]
        x6Times,
        [Description("x 7 Times")]
        x7Times,
        [Description("x 8 Times")]
        x8Times,
        [Description("x 9 Times")]
        x9Times,
        [Description("x 10 Times")]
        x10Times,
        [Description("x 11 Times")]
        x11Times,
        [Description("x 12 Times")]
        x12Times,
        [Description("x 13 Times")]
        x13Times,
        [Description("x 14 Times")]
        x14Times,
        [Description("x 15 Times")]
        x15Times,
    }
}
