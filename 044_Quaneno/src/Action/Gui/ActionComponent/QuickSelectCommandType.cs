using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  /// <summary>
  /// 縮放指令類型
  /// </summary>
  public enum QuickSelectCommandType
  {
    /// <summary>
    /// Commands that snap an edge of the selection to an interval boundary, either from inside or
    /// from outside the interval.
    /// </summary>
    AdjustSelectionInward, //放大選取區域至區間內

    AdjustSelectionOutward, //放大選取區域至區間外

    LeftSideToLeft, //左邊到左邊

    LeftSideToRight, //左邊到右邊

    RightSideToLeft, //右邊到左邊

    RightSideToRight, //右邊到右邊

    // The other names callers use for the same commands.
    SelectedRangeInward = AdjustSelectionInward,
    SelectedRangeOutward = AdjustSelectionOutward,
    SelectedRangeLeftSideToLeft = LeftSideToLeft,
    SelectedRangeLeftSideToRight = LeftSideToRight,
    SelectedRangeRightSideToLeft = RightSideToLeft,
    SelectedRangeRightSideToRight = RightSideToRight,
    QselInward = AdjustSelectionInward,
    QselOutward = AdjustSelectionOutward,
    QselLeft2Left = LeftSideToLeft,
    QselLeft2Right = LeftSideToRight,
    QselRight2Left = RightSideToLeft,
    QselRight2Right = RightSideToRight,
  }
}
