using System;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  /// <summary>
  /// 刻度類型
  /// </summary>
  public enum ScaleType
  {
    /// <summary>
    /// 水平
    /// </summary>
    Horizontal,

    /// <summary>
    /// 垂直
    /// </summary>
    Vertical
  }
}
