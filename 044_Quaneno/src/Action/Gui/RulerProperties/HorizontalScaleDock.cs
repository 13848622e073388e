/*
 * Docking side of a horizontal scale: Top at 0 and Bottom at 1.
 */
using System;

namespace Quaneno.Action.Gui.RulerProperties
{
  /// <summary>
  /// 水平刻度方向
  /// </summary>
  public enum HorizontalScaleDock
  {
    Top,
    Bottom
  }
}
