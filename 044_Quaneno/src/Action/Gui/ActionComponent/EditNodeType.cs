using System;

namespace Quaneno.Action.Gui.ActionComponent
{
  /// <summary>
  /// 節點類型
  /// </summary>
  public enum EditNodeType
  { 
    /// <summary>
    /// Shape of the segment drawn from this node to the next one.
    /// </summary>
    Line,  // 線性
    Curve  // 加速度曲線
  }
}
