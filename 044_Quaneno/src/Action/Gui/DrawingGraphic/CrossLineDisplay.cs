/*
 * Bit values for which cross lines show; All sets both bits, giving 0x03.
 */
using System;

namespace Quaneno.Action.Gui.DrawingGraphic
{
  /// <summary>
  /// 單色光譜cross hair方向
  /// </summary>
  public enum CrossLineDisplay
  {
    None = 0x00, 
    Horizontal = 0x01,
    Vertical = 0x02,
    All = Horizontal | Vertical
  }
}
