using System;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 點(座標)特性定義
  /// </summary>
  public interface IDot
  {
    /// <summary>
    /// 取的或設定X座標
    /// </summary>
    Double Abscissa { get; set; }

    /// <summary>
    /// 取的或設定Y座標
    /// </summary>
    Double Ordinate { get; set; }
  }
}
