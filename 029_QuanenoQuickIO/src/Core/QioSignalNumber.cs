using System.ComponentModel;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Number of IO signals a project holds; the value is the count.
    /// </summary>
    public enum QioSignalNumber
    {
        [Description("4")]
        Four = 4,
        [Description("8")]
        Eight = 8,
        [Description("16")]
        Sixteen = 16,
        [Description("24")]
        TwentyFour = 24,
        [Description("32")]
        ThirtyTwo = 32
    }
}
