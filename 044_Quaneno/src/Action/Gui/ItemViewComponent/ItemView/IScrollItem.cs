/*
 * Scroll item contract: padding plus a Paint method.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
  public interface IScrollItem
  {
    Padding Pads { get; set; }

    void Paint();
  }
}
