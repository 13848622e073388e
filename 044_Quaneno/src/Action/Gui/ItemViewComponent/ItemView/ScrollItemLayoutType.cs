/*
 * Two scroll item placements: Previous at 0 and Next at 1.
 */
using System;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
  /// <summary>
  /// 捲動物件分佈類型
  /// </summary>
  public enum ScrollItemLayoutType
  {
    Previous,

    Next
  }
}
