/*
 * Contract for a gamma-adjust node drawn on a supplied Graphics. It holds selection and focus
 * flags, a visibility mode, a position and size, and a free Tag, and it supports painting and
 * point hit testing.
 */
using System;
using System.Drawing;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  public interface IDrawNode
  {
    Boolean IsSelected { get; set; }
    
    Boolean Focused { get; set; }

    NodeMode Mode { get; set; }

    PointF Location { get; set; }

    Single X { get; }

    Single Y { get; }

    SizeF Size { get; set; }

    Single Width { get; }

    Single Height { get; }

    Object Tag { get; set; }

    Graphics Graphic { get; set; }

    void Paint();

    Boolean Contains(PointF Position);
  }
}
