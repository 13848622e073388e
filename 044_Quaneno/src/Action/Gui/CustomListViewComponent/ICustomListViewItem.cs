/*
 * Contract for a list view item that paints itself on a supplied Graphics and tests whether a
 * point falls inside it through Contains. It carries a name and text, a font and padding, focus
 * and selection flags, a position and size, and a free Tag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.Action.Gui.CustomListViewComponent
{
  public interface ICustomListViewItem
  {
    Font Font { get; set; }

    String Name { get; set; }

    String Text { get; set; }

    PointF Location { get; set; }

    Single X { get; }

    Single Y { get; }

    SizeF Size { get; set; }

    Single Width { get; }

    Single Height { get; }

    Padding Padding { get; set; }

    Boolean Focused { get; set; }

    Boolean Selected { get; set; }

    Graphics Graphic { get; set; }

    Object Tag { get; set; }

    void Paint();

    Boolean Contains(PointF Position);
  }
}
