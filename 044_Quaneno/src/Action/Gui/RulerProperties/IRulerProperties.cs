/*
 * Contract for ruler settings: the scale start, step, maximum and pixels per step, and the pixel
 * start and end offsets. It also holds a zoom pivot, ratios and zoom in and out levels, time base
 * alignment, and fixed or variable tick display. Brushes and pens cover the background, text,
 * border and ticks.
 */
using System;
using System.Drawing;
using Quaneno.Action.Gui.RulerProperties;

namespace Quaneno.Action.Gui.RulerProperties
{
  public interface IRulerProperties
  {
    Double StartValue { get; set; }

    Double ValuePerScale { get; set; }

    Double MaximunValue { get; set; }

    Double PixelPerScale { get; set; }

    Double StartOffset { get; set; }

    Double EndOffset { get; set; }

    Double Pivot { get;set;}

    Boolean AlignTimeBase { get; set; }

    Double TimeBase { get; set; }

    ScaleDisplayVision ScaleDisplayType { get; set; }

    Double ZoomRatio { get;set;}

    Double CurrentRatio { get; set; }

    int ZoomInLevel { get; set; }

    int ZoomOutLevel { get; set; }

    Brush BackgroundColor { get; set; }

    Brush CharacterColor { get; set; }

    Pen BorderColor { get; set; }

    Pen ScaleColor { get; set; }
  }
}
