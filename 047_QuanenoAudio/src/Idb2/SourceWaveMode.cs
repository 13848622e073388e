using System.ComponentModel;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// Explicit values 0 to 2; the label text can differ from the member name in case.
    /// </summary>
    public enum SourceWaveMode : int
    {
        [Description("Head Only")]
        HeadOnly = 0,

        [Description("Head+Tail")]
        HeadTail = 1,

        [Description("Tail Only")]
        TailOnly = 2,
    }
}
