using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// Each value is the beat count in its label.
    /// </summary>
    public enum EnvelopeLengthType
    {
        [Description("1 beat")]
        Beat1 = 1,
        [Description("2 beat")]
        Beat2 = 2,
        [Description("4 beat")]
        Beat4 = 4,
        [Description("8 beat")]
        Beat8 = 8,
    }
}
