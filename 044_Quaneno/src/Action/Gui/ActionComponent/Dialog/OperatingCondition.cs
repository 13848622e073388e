/*
 * Node editing states for dialogs: none, select, add, delete and drag.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
  public enum OperatingCondition
  {
    None,
    SelectNode,
    AddNode,
    DeleteNode,
    DragNode
  }
}
