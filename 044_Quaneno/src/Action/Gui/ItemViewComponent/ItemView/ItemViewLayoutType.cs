using System;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
  /// <summary>
  /// 物件檢視佈局類型
  /// </summary>
  public enum ItemViewLayoutType
  {
    /// <summary>
    /// 水平
    /// </summary>
    Horizontial,

    /// <summary>
    /// 垂直
    /// </summary>
    Vertical,

    // The other names callers use for the two layouts.
    Horizontal = Horizontial,
    HorizontalLayout = Horizontial,
    HorzontalRectLayout = Horizontial,
    VerticalLayout = Vertical,
    VerticalRectLayout = Vertical
  }
}
