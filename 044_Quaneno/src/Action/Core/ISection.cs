using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 段落特性定義
  /// </summary>
  public interface ISection
  {
    /// <summary>
    /// 取的或設定段落名稱
    /// </summary>
    String Name { get; set; }

    /// <summary>
    /// 取的或設定此段落的長度
    /// </summary>
    Double Length { get; set; }

    /// <summary>
    /// 取的或設定靜音
    /// </summary>
    Boolean IsMute { get; set; }

    /// <summary>
    /// 取的或設定通道集合
    /// </summary>
    List<IChannel> Channels { get; set; }
  }
}
