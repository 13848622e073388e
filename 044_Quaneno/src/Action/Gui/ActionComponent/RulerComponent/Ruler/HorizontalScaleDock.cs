/*
 * Docking side of a horizontal scale: Down at 0 and Up at 1.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Ruler
{
  /// <summary>
  /// 水平刻度方向
  /// </summary>
  public enum HorizontalScaleDock
  {
    Down,
    Up
  }
}
