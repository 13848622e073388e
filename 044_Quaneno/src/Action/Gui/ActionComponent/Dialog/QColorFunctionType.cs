/*
 * Four QColor function kinds, numbered 0 to 3 in declared order.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
  /// <summary>
  /// 新增自訂色彩功能系統用
  /// </summary>
  public enum QColorFunctionType
  {
    TakeTurn,
    OnRoute,
    PowerGauge,
    AtRandom
  }
}
