using System;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  /// <summary>
  /// 稼動條件
  /// </summary>
  public enum OperatingCondition
  {
    /// <summary>
    /// Marks the node action the gamma control is currently carrying out.
    /// </summary>
    None, // 無
    SelectNode, // 選取節點
    AddNode, // 增加節點
    DeleteNode, // 刪除節點
    DragNode // 拖曳節點
  }
}
