/*
 * Seven mouse conditions: None, plus down, drag and up for each of the left and right buttons.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  public enum MouseCondition
  {
    None,
    LeftKeyDown,
    LeftKeyDrag,
    LeftKeyUp,
    RightKeyDown,
    RightKeyDrag,
    RightKeyUp
  }
}
