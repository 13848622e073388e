using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// 色彩輪色點狀態
  /// </summary>
  [Flags]
  public enum QColorWheelControlColorPointStates
  {
    /// <summary>
    /// 無
    /// </summary>
    None = 0,

    /// <summary>
    /// 已選取
    /// </summary>
    Selected = 1,

    /// <summary>
    /// 可見
    /// </summary>
    Visible = 2
  }
}
