/*
 * Orientation of a custom list view: Horizontal at 0 and Vertical at 1.
 */
using System;

namespace Quaneno.Action.Gui.CustomListViewComponent
{
  public enum CustomListViewType
  {
    Horizontal,
    Vertical
  }
}
