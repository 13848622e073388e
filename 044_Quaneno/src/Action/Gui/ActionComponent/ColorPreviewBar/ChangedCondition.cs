/*
 * Lists three change conditions: node, mark type and mark color.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  public enum ChangedCondition
  {
    Node,
    MarkType,
    MarkColor
  }
}
