using System;

namespace Quaneno.Action.Gui.ColorPlateComponent
{
  /// <summary>
  /// 色盤控制項模式類型
  /// </summary>
  public enum ColorPlateMode
  {
    /// <summary>
    /// 正常
    /// </summary>
    Normal,

    /// <summary>
    /// 編輯
    /// </summary>
    Edit
  }
}
