using System;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  /// <summary>
  /// 刻度停靠類型
  /// </summary>
  public enum ScaleDock
  {
    /// <summary>
    /// 上停靠
    /// </summary>
    Top,

    /// <summary>
    /// 下停靠
    /// </summary>
    Bottom,

    /// <summary>
    /// 左停靠
    /// </summary>
    Left,

    /// <summary>
    /// 右停靠
    /// </summary>
    Right
  }
}
