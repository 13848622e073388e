using System;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// Action Mark
  /// </summary>
  public interface IMarker
  {
    /// <summary>
    /// 取的或設定標記的編號
    /// </summary>
    Int32 Number { get; set; }
  }
}
