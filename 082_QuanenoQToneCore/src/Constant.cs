/*
 * Fixed value sets for project settings. PlaySpeed and PlayTempo give numeric choices with text
 * labels, and SectionType names three kinds of section. StepOutputSignalType lists a step's output
 * signal kinds with short text tokens, and ValueChangedEventHandle<T> carries a value change.
 */
using System.ComponentModel;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Each value is set explicitly, and its label is that value in thousands rounded to one
    /// decimal: 10760 gives 10.8K and 6950 gives 7.0K. Members run from highest to lowest, and
    /// casting an unlisted integer yields a value with no name.
    /// </summary>
    public enum PlaySpeed
    {
        [Description("12.0K")]
        F12010 = 12010,
        [Description("10.8K")]
        F10760 = 10760,
        [Description("9.7K")]
        F9730 = 9730,
        [Description("8.9K")]
        F8900 = 8900,
        [Description("8.0K")]
        F8030 = 8030,
        [Description("7.5K")]
        F7460 = 7460,
        [Description("7.0K")]
        F6950 = 6950,
        [Description("6.5K")]
        F6520 = 6520,
        [Description("6.1K")]
        F6080 = 6080,
        [Description("5.8K")]
        F5750 = 5750,
        [Description("5.4K")]
        F5440 = 5440,
        [Description("5.2K")]
        F5180 = 5180,
        [Description("4.9K")]
        F4860 = 4860,
        [Description("4.7K")]
        F4650 = 4650,
        [Description("4.5K")]
        F4450 = 4450,
        [Description("4.3K")]
        F4270 = 4270,
    }
    /// <summary>
    /// Values equal their labels, running from 234 down to 59 with uneven gaps between neighbours.
    /// </summary>
    public enum PlayTempo
    {
        [Description("234")]
        F234 = 234,
        [Description("208")]
        F208 = 208,
        [Description("188")]
        F188 = 188,
        [Description("170")]
        F170 = 170,
        [Description("156")]
        F156 = 156,
        [Description("144")]
        F144 = 144,
        [Description("134")]
        F134 = 134,
        [Description("125")]
        F125 = 125,
        [Description("117")]
        F117 = 117,
        [Description("110")]
        F110 = 110,
        [Description("104")]
        F104 = 104,
        [Description("99")]
        F99 = 99,
        [Description("94")]
        F94 = 94,
        [Description("89")]
        F89 = 89,
        [Description("85")]
        F85 = 85,
        [Description("82")]
        F82 = 82,
        [Description("78")]
        F78 = 78,
        [Description("75")]
        F75 = 75,
        [Description("72")]
        F72 = 72,
        [Description("69")]
        F69 = 69,
        [Description("67")]
        F67 = 67,
        [Description("65")]
        F65 = 65,
        [Description("63")]
        F63 = 63,
        [Description("60")]
        F60 = 60,
        [Description("59")]
        F59 = 59,
    }
    /// <summary>
    /// Handlers receive the earlier value first and the replacing value second.
    /// </summary>
    public delegate void ValueChangedEventHandle<T>(T oldValue, T newValue);
    /// <summary>
    /// No explicit values are set, so Mute is 0, Voice 1 and Midi 2.
    /// </summary>
    public enum SectionType
    {
        Mute,
        Voice,
        Midi,
    }
    public  enum StepOutputSignalType
    {
        /// <summary>
        /// None holds 0, so a default-initialised field of this type reads as None, labelled "-".
        /// </summary>
        [ Description("-")]
        None=0,
        [ Description("busyhi")]
        Busy_HighActive=1,
        [ Description("busylo")]
        Busy_LowActive=2,
        [ Description("stophi")]
        Stop_HighPulse=3,
        [ Description("stoplo")]
        Stop_LowPulse=4,
        /// <summary>
        /// The name suffix is ten times the rate in the label: _20 is 2 Hz and _160 is 16 Hz. The
        /// dynamic pair instead uses the fraction's digits, _12 for 1/2 and _34 for 3/4.
        /// </summary>
        [ Description("2 Hz")]
        LED_SinkSignal_20=5,
        [ Description("4 Hz")]
        LED_SinkSignal_40=6,
        [ Description("8 Hz")]
        LED_SinkSignal_80=7,
        [ Description("16 Hz")]
        LED_SinkSignal_160=8,
        [ Description("1/2 dyn")]
        LED_DynamicSinkSignal_12=9,
        [ Description("3/4 dyn")]
        LED_DynamicSinkSignal_34=10,
        [ Description("QLED")]
        QLED=11,
        [ Description("QIO")]
        QIO=12,
        /// <summary>
        /// Counts the soundings of the step's section. No option list of the NY2 series offers
        /// it; the domain API turns it off on steps whose section it replaces.
        /// </summary>
        [ Description("count")]
        SectionSoundingCount=13,

    }
}
