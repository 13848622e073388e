/*
 * Names six context menu kinds, numbered from zero in declared order.
 */
using System;

namespace Quaneno.Action.Commands.ContextMenu
{
  public enum ContextMenuTypes
  {
    ActionMarkList,
    ActionMarksRegion,
    CustomColorPlate,
    GammaAdjust,
    PinsManager,
    QColorContextMenu,
  }
}
