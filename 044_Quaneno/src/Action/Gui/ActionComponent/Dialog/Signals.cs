/*
 * Nine signal kinds, from LevelHigh at 0 to Other at 8.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
  public enum Signals
  {
    LevelHigh,
    LevelLow,
    LevelControl,
    Ascend,
    Descend,
    Flashing,
    Shift,
    Offset,
    Other
  }
}
