using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// A single output channel on the timeline. Label holds the channel number as a string, and Name
  /// is a separate display name.
  /// </summary>
  public interface IChannel
  {
    /// <summary>
    /// 取的或設定通道編號
    /// </summary>
    String Label { get; set; }

    /// <summary>
    /// 取的或設定通道名稱
    /// </summary>
    String Name { get; set; }

    /// <summary>
    /// 取的或設定通道的致能
    /// </summary>
    Boolean Enable { get; set; }

    /// <summary>
    /// 取的或設定節點集合
    /// </summary>
    List<INode> Nodes { get; set; }

    /// <summary>
    /// 取的或設定標記集合
    /// </summary>
    List<IMark> Marks { get; set; }
  }
}
