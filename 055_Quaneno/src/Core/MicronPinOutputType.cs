using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// MicronPinオブジェクトの出力タイプを表す列挙型です。
    /// </summary>
    public enum MicronPinOutputType
    {
        /// <summary>
        /// ノーマル出力を表します。
        /// </summary>
        [Description("normal")]
        NORMAL = 0,
        /// <summary>
        /// ラージシンク出力を表します。
        /// </summary>
        [Description("large sink")]
        LARGE_SINK = 1,
        /// <summary>
        /// ラージシンク 33% 出力を表します。
        /// </summary>
        [Description("large sink 33%")]
        LARGE_SINK_33 = 2,
        /// <summary>
        /// ラージシンク 50% 出力を表します。
        /// </summary>
        [Description("large sink 50%")]
        LARGE_SINK_50 = 3,
        /// <summary>
        /// ラージシンク 83% 出力を表します。
        /// </summary>
        [Description("large sink 83%")]
        LARGE_SINK_83 = 4,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink")]
        CONST_SINK = 5,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 33%")]
        CONST_SINK_33 = 6,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 50%")]
        CONST_SINK_50 = 7,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 66%")]
        CONST_SINK_66 = 8,
        /// <summary>
        /// 定電流口で駆動する
        /// </summary>
        [Description("const sink 83%")]
        CONST_SINK_83 = 9,
        /// <summary>
        /// ウルトラ
        /// </summary>
        [Description("ultra")]
        ULTRA = 10,
        /// <summary>
        /// 不明な出力モードです
        /// </summary>
        [Description("not set")]
        UNKNOWN = 11,
        Undefined = UNKNOWN
    }
}
