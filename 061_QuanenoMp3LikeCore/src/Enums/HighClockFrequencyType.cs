using System.ComponentModel;

namespace Quaneno.Mp3Like.Core.Enums
{
    /// <summary>
    /// Clock choices whose numeric value equals the frequency in MHz, so MHz24 is 24. No member is
    /// zero, so default(HighClockFrequencyType) matches no member.
    /// </summary>
    public enum HighClockFrequencyType
    {
        [Description("12MHz")]
        MHz12 = 12,
        [Description("16MHz")]
        MHz16 = 16,
        [Description("24MHz")]
        MHz24 = 24,
        [Description("32MHz")]
        MHz32 = 32,
        [Description("40MHz")]
        MHz40 = 40,
        [Description("48MHz")]
        MHz48 = 48,
    }
}
