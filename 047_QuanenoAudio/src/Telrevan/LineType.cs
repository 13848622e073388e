using System.ComponentModel;

namespace Quaneno.Audio.Telrevan
{
    /// <summary>
    /// ラインタイプ
    /// </summary>
    public enum LineType : int
    {
        /// <summary>
        /// ビーライン
        /// </summary>
        [Description("Beeline")]
        Beeline = 0,

        /// <summary>
        /// ラインランプ
        /// </summary>
        [Description("Ramp line")]
        Rampline = 1,
    }
}
