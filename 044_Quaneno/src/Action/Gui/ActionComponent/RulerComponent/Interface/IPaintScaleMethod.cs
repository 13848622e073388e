/*
 * Internal ruler contracts. IPaintScaleMethod converts pixel offsets to scale values and back, and
 * paints the scale. IScale holds the start value, step and maximum, and IZoomRatio holds the zoom
 * pivot, ratios and zoom in and out levels. IPaintScaleProperty combines both and adds pixel
 * spacing and start and end offsets.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Interface
{
  interface IPaintScaleMethod
  {
    Double PixelToScaleValue(Double Offset);

    Double ScaleValueToPixel(Double Offset);

    void PaintScale();
  }

  interface IScale
  {
    Double StartValue { get; set; }

    Double ValuePerScale { get; set; }

    Double MaximunValue { get; set; }

    Double TimeBase { get; set; }
  }

  interface IZoomRatio
  {
    Double Pivot { get; set; }

    Double ZoomRatio { get; set; }

    Double CurrentRatio { get; set; }

    int ZoomInLevel { get;set;}

    int ZoomOutLevel { get; set; }
  }

  interface IPaintScaleProperty:IScale,IZoomRatio
  {
    Double PixelPerScale { get; set; }

    Double StartOffset { get; set; }

    Double EndOffset { get; set; }
  }
}
