using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// 彩虹光譜類型
  /// </summary>
  public enum ColorMode
  {
    /// <summary>
    /// 不改變
    /// </summary>
    NoChange,
    /// <summary>
    /// 漸變
    /// </summary>
    GradualChange,
    /// <summary>
    /// 跑馬燈
    /// </summary>
    OnRoute
  }
}
