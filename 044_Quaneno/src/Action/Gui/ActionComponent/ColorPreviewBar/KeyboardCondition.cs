/*
 * Two keyboard conditions: None, or CtrlPressed for a held Ctrl key.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  public enum KeyboardCondition
  {
    None,
    CtrlPressed
  }
}
