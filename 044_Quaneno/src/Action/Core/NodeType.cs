using System;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 聲波圖上的節點類型，決定此節點與下一個節點的形式
  /// </summary>
  public enum NodeType
  {
    /// <summary>
    /// 一般轉換
    /// </summary>
    General,

    /// <summary>
    /// 立方曲線
    /// </summary>
    CubicSpline      
  }
}
