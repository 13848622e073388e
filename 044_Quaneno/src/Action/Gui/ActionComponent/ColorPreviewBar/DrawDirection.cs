using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  /// <summary>
  /// 繪圖方向類型
  /// </summary>
  public enum DrawDirection
  {
    /// <summary>
    /// 由上而下
    /// </summary>
    TopToBottom,

    /// <summary>
    /// 由左往右
    /// </summary>
    LeftToRight,

    /// <summary>
    /// 由下而上
    /// </summary>
    BottomToTop,

    /// <summary>
    /// 由右到左
    /// </summary>
    RightToLeft
  }
}
