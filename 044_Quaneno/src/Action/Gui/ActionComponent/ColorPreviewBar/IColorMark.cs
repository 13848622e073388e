/*
 * Contract for a color mark that paints itself on a supplied Graphics. It holds a kind, a string
 * ID, an offset, a color, selection and focus flags, a location and size, and a view mode. It can
 * also point to a next mark and test whether a point falls inside it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  public interface IColorMark
  {
    ColorMarkType Type { get; set; }
    String ID { get; set; }

    Double Offset{get;set;}

    Color Color { get; set; }

    Boolean IsSelected { get; set; }

    Boolean Focused { get; set; }

    Graphics Graphic { get; set; }

    PointF Location { get; set; }

    Single X { get; }

    Single Y { get; }

    SizeF Size { get; set; }

    Single Width { get; }

    Single Height { get; }

    ViewMode Mode  { get;set; } 
 
    IColorMark NextMark { get; set; }
    
    
    Boolean IsIncluded(PointF Point);

    void Paint();
  }
}
