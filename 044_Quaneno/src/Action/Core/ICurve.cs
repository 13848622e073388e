using System;
using System.Collections.Generic;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// 曲線特性定義
  /// </summary>
  public interface ICurve
  {

    /// <summary>
    /// 取的或設定曲線路徑的點
    /// </summary>
    List<IDot> PathDots { get; set; }

    /// <summary>
    /// 取的或設定X座標所對應的Y座標
    /// </summary>
    /// <param name="Abscissa"></param>
    /// <returns></returns>
    Double GetOrdinate(Double Abscissa);
  }

}
