using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// 補間処理のモード列挙型です。
    /// </summary>
    public enum NonLinearType
    {
        /// <summary>
        /// 線形補間であることを表します。
        /// </summary>
        [Description("Linear")]
        Linear = 0,
        /// <summary>
        /// スプライン法であることを表します。
        /// </summary>
        [Description("Splines")]
        Splines = 1,
        /// <summary>
        /// 三次関数であることを表します。
        /// </summary>
        [Description("Cubic")]
        Cubic = 2
    }
}
