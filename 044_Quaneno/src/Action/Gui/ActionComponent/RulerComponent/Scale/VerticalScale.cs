/*
 * Holds the vertical ruler's scale and zoom numbers as plain auto-properties, with no change
 * events. By default StartValue equals MaximunValue at 100, the pivot sits at 50, and each tick
 * spans 10 pixels and 10 units.
 */
namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Scale
{
    /// <summary>
    /// 代表VerticalRuler的刻度屬性。
    /// </summary>
    public class VerticalScale : Interface.IPaintScaleProperty, Interface.IScale, Interface.IZoomRatio
    {
        public double StartValue { get; set; } = 100;

        public double ValuePerScale { get; set; } = 10;

        public double MaximunValue { get; set; } = 100;

        public double PixelPerScale { get; set; } = 10;

        public double StartOffset { get; set; } = 10;

        public double EndOffset { get; set; } = 10;

        public double Pivot { get; set; } = 50;

        public double ZoomRatio { get; set; } = 2;

        public double CurrentRatio { get; set; } = 1;

        public int ZoomInLevel { get; set; } = 0;

        public int ZoomOutLevel { get; set; } = 4;

        public double TimeBase { get; set; } = 7.8125;
    }
}
