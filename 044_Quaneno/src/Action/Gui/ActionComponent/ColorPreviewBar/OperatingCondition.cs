/*
 * Internal mark editing states: none, select, cancel selection, add, delete and move.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  internal enum OperatingCondition
  {
    None,
    SelectMark,
    CancelSelectedMark,
    AddMark,
    DeleteMark,
    MoveMark
  }
}
