/*
 * Thirteen QColor control states: None, then mark events such as select, add, remove, drag, color
 * or offset change, plus color point added.
 */
using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// Q彩控制項狀態類型
  /// </summary>
  public enum Status
  {
    None,
    MarkSelected,
    MarkAdded,
    MarkRemoved,
    MarkPropertiesChanged,
    MarkDraged,
    MarkReversed,
    MarkColorChanged,
    MarkTypeChanged,
    MarkOffsetChanged,
    MarkLocationChanged,
    ColorPointAdded,
    CurrentColorMarkChanged
  }
}
