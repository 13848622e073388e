using System.ComponentModel;

namespace Quaneno.Action
{
    /// <summary>
    /// Playback order; the Description attributes supply display text.
    /// </summary>
    public enum Sequence
    {
        [Description("Normal")]
        Normal,
        [Description("Reverse")]
        Reverse
    }
}
