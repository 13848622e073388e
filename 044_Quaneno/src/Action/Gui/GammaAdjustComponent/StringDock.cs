using System;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  /// <summary>
  /// 字串停靠類型
  /// </summary>
  public enum StringDock
  {
    /// <summary>
    /// 中
    /// </summary>
    Center,

    /// <summary>
    /// 左
    /// </summary>
    Left,

    /// <summary>
    /// 右
    /// </summary>
    Right,

    /// <summary>
    /// 上
    /// </summary>
    Top,

    /// <summary>
    /// 下
    /// </summary>
    Bottom
  }
}
