using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// ノイズフィルタの等化器最適設定列挙型です。
    /// </summary>
    public enum NoiseFilterEqOptimizerType
    {
        /// <summary>
        /// 不明な設定であることを表します。
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// +3（シャープ）であることを表します。
        /// </summary>
        [Description("+3 Sharp")]
        Positive3 = 0,
        /// <summary>
        /// +2であることを表します。
        /// </summary>
        [Description("+2")]
        Positive2 = 1,
        /// <summary>
        /// +1であることを表します。
        /// </summary>
        [Description("+1")]
        Positive1 = 2,
        /// <summary>
        /// +0であることを表します。
        /// </summary>
        [Description("+0")]
        Positive0 = 3,
        /// <summary>
        /// -1であることを表します。
        /// </summary>
        [Description("-1")]
        Negative1 = 4,
        /// <summary>
        /// -2であることを表します。
        /// </summary>
        [Description("-2")]
        Negative2 = 5,
        /// <summary>
        /// -3（オリジナル）であることを表します。
        /// </summary>
        [Description("-3 Original")]
        Negative3 = 6
    }
}
