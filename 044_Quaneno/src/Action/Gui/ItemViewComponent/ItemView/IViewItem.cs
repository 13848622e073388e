/*
 * Contract for a view item with padding, a position, a name, a size and a selection flag. It also
 * holds a Font property named StringFormat, a Graphics to paint on, and point hit testing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.ItemViewComponent.ItemView
{
  public interface IViewItem
  {
    Padding Pads { get; set; }

    PointF Location { get; set; }

    String Name { get; set; }

    SizeF Size { get; set; }

    Boolean IsSelected { get; set; }

    Font StringFormat { get; set; }

    Graphics Graphic { get; set; }

    Boolean Contains(PointF Location);

    void Paint();
  }
}
