/*
 * Hotkey state: none, or the left or right arrow held down.
 */
using System;

namespace Quaneno.Action.Gui.QColor
{
  /// <summary>
  /// 熱鍵狀態類型
  /// </summary>
  public enum HotkeyStatus
  {
    None,

    ArrowLeftDown,

    ArrowRightDown
  }
}
