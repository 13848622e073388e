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
        Cubic = 2,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Balanced</summary>
        [Description("Balanced")]
        Balanced = 3,
        /// <summary>Bezier</summary>
        [Description("Bezier")]
        Bezier = 4,
        /// <summary>BezierCurve</summary>
        [Description("BezierCurve")]
        BezierCurve = 5,
        /// <summary>Continuous</summary>
        [Description("Continuous")]
        Continuous = 6,
        /// <summary>CubicBezier</summary>
        [Description("CubicBezier")]
        CubicBezier = 7,
        /// <summary>CubicSpline</summary>
        [Description("CubicSpline")]
        CubicSpline = 8,
        /// <summary>Curve</summary>
        [Description("Curve")]
        Curve = 9,
        /// <summary>Cut</summary>
        [Description("Cut")]
        Cut = 10,
        /// <summary>Discontinuous</summary>
        [Description("Discontinuous")]
        Discontinuous = 11,
        /// <summary>NoneLinear</summary>
        [Description("NoneLinear")]
        NoneLinear = 12,
        /// <summary>Sin</summary>
        [Description("Sin")]
        Sin = 13
    }
}
