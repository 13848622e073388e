using System;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  /// <summary>
  /// 刻度排列順序類型
  /// </summary>
  public enum ScaleOrder
  {
    /// <summary>
    /// 遞增
    /// </summary>
    Ascend,

    /// <summary>
    /// 遞減
    /// </summary>
    Descend
  }
}
