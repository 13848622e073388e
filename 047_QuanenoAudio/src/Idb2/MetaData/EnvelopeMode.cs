#region

using System.ComponentModel;

#endregion

namespace Quaneno.Audio.Idb2.MetaData
{
    /// <summary>
    /// The numeric values are probably stored, so keep them fixed. The Description text is what is
    /// shown for each mode.
    /// </summary>
    public enum EnvelopeMode
    {
        /// <summary>
        ///   Voice just plays that many milliseconds passes before the 'note off' signal was sent, then stops playing.
        /// </summary>
        [Description("Head only")]
        HeadOnly = 0,

        /// <summary>
        ///   A-D-S-R mode
        /// </summary>
        [Description("AD+S+R")]
        ADSR = 1,

        /// <summary>
        ///   A-D-R mode
        /// </summary>
        [Description("AD+R")]
        ADR = 2,

        /// <summary>
        ///   S-R mode
        /// </summary>
        [Description("S+R")]
        SR = 3,

        /// <summary>
        ///   Release portion only.
        /// </summary>
        [Description("R only")]
        TailShort = 4,

        /// <summary>
        ///   The sound will keep playing until the envelope shape finished.
        /// </summary>
        [Description("Tail")]
        Tail = 5
    }
}
