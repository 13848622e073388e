/*
 * Four scrollable kinds, Invisible, Visible, Horizontal and Vertical, numbered 0 to 3.
 */
using System;

namespace Quaneno.Action.Gui.CustomListViewComponent
{
  public enum ScrollableType
  { 
    Invisible,
    Visible,
    Horizontal,
    Vertical
  }
}
