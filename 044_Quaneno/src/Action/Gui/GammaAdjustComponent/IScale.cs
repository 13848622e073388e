/*
 * Contract for a self-painting gamma-adjust scale. It holds a value range from Minimum to Maximum,
 * a start value, values per major and minor tick, pixels per major tick, a zoom ratio, and pixel
 * start and end offsets. It also sets the docking of the scale and its labels, the tick order, and
 * its bounds.
 */
using System;
using System.Drawing;

namespace Quaneno.Action.Gui.GammaAdjustComponent
{
  public interface IScale
  { 
    Double StartOffset {get;set;}

    Double EndOffset { get; set; }

    Double PixelPerMajorScale { get; set; }

    Double StartValue { get; set; }

    Double ValuePerMajorScale { get; set; }

    Double ValuePerMinorScale { get; set;}

    Double ZoomRatio { get; set; }

    Double Minimum { get;set;}

    Double Maximum { get;set;}

    ScaleDock ScaleDock { get; set; }

    StringDock StringDock { get; set; }

    ScaleOrder ScaleOrder { get; set; }

    PointF Location { get; set; }

    Single X { get; }

    Single Y { get; }

    SizeF Size { get; set; }

    Single Width { get; }

    Single Height { get; }

    Graphics Graphic { get; set; }

    void Paint();
  }
}
