using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  /// <summary>
  /// 指示線吸附類型
  /// </summary>
  public enum SnapType
  {
    /// <summary>
    /// 不吸附
    /// </summary>
    None,

    /// <summary>
    /// 吸附到標記
    /// </summary>
    ToMarker,

    /// <summary>
    /// 吸附到刻度
    /// </summary>
    ToRulerScale,

    /// <summary>
    /// 吸附到轉折點
    /// </summary>
    ToTurningPoint
  }
}
