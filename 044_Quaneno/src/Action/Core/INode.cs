using System;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 節點特性定義
  /// </summary>
  public interface INode
  {
    /// <summary>
    /// 取的或設定時間
    /// </summary>
    Double Time { get; set; }

    /// <summary>
    /// 取的或設定準位
    /// </summary>
    Double Level { get; set; }

    /// <summary>
    /// 取的或設定節點類型
    /// </summary>
    NodeType Type { get; set; }
  }
}
