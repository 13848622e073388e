/*
 * Phoneme envelope modes numbered 0 to 5, each carrying a Description attribute with its display
 * label.
 */
using System.ComponentModel;

namespace Quaneno.Audio.Idb2
{
    /// <summary>
    /// 音素包絡線モード
    /// </summary>
    internal enum EnvelopeMode : int
    {
        /// <summary>
        /// 音素の頭部のみ
        /// </summary>
        [Description("Head only")]
        HeadOnly = 0,

        [Description("AD+S+R")]
        ADSR = 1,

        [Description("AD+R")]
        ADR = 2,

        [Description("S+R")]
        SR = 3,

        /// <summary>
        /// TailShort is labelled "R only", while Tail, value 5, is a separate mode.
        /// </summary>
        [Description("R only")]
        TailShort = 4,

        /// <summary>
        /// R以降の全長伸ばす。
        /// </summary>
        [Description("Tail")]
        Tail = 5,
    }
}
