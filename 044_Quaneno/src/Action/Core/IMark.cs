using System;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 標記特性定義
  /// </summary>
  public interface IMark
  {
    /// <summary>
    /// 取的或設定標記的編號系統用
    /// </summary>
    Int32 ID { get; set; }

    /// <summary>
    /// 取的或設定註標的編號，但不一定與 ID 相同
    /// </summary>
    Int32 Number { get; set; }

    /// <summary>
    /// 取的註標顯示字串，為數字長度不為3位結果應補零
    /// </summary>
    String Text { get; }

    /// <summary>
    /// 取的或設定時間偏差值
    /// </summary>
    Double Offset { get; set; }
  }
}
