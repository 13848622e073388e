using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Ohm4 is 0, Ohm8 1 and Ohm16 2. The Unknown label is not in English.
    /// </summary>
    public enum SpeakerImpedance
    {
        [Description("4 Ohm")]
        Ohm4,
        [Description("8 Ohm")]
        Ohm8,
        [Description("16 Ohm")]
        Ohm16,
        [Description("不明")]
        Unknown = -1
    }
}
