/*
 * Scale settings that add pixels per scale and start and end offsets to IScale and IZoomRatio.
 */
namespace Quaneno.NorriTec.Gui.ActionWindow
{
    internal interface IPaintScaleProperty : IScale, IZoomRatio
    {
        double PixelPerScale { get; set; }
        double StartOffset { get; set; }
        double EndOffset { get; set; }
    }
}
