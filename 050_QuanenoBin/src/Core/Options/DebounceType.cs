using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    /// VeryShort is declared last, so its value is 2 even though it is the shortest choice.
    /// </summary>
    public enum DebounceType
    {
        [Description("Short")]
        Short,
        [Description("Long")]
        Long,
        [Description("Very Short")]
        VeryShort
    }
}
