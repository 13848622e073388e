using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// NY4の音声フレームサイズを表す列挙型です。
    /// </summary>
    public enum NY4VoiceFrameSize
    {
        /// <summary>
        /// 不明なフレームサイズであることを表します。
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// 長いフレームサイズであることを表します。
        /// </summary>
        [Description("Long")]
        LONG = 64,
        /// <summary>
        /// 短いフレームサイズであることを表します。
        /// </summary>
        [Description("Short")]
        SHORT = 32
    }
}
