/*
 * Carries the horizontal ruler's scale, zoom and offset numbers as a plain settings object, which
 * HorizontalRulerControl.LoadProperties copies into the control. Several defaults differ from
 * RulerControl's, such as 100 pixels per tick, offsets of 3 and 4, and a TimeBase of 7.8125.
 */
namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Scale
{
    /// <summary>
    /// 代表HorizontalRuler上的刻度屬性
    /// </summary>
    public class HorizontalScale : Interface.IPaintScaleProperty, Interface.IScale, Interface.IZoomRatio
    {
        public event HorizontalScaleStartValueChangedEventHandler StartValueChanged;

        private double startValue;

        public double StartValue
        {
            get { return startValue; }
            // Raises StartValueChanged with the new value on every assignment, even when it equals
            // the old one.
            set
            {
                startValue = value;
                StartValueChanged?.Invoke(startValue);
            }
        }

        public double ValuePerScale { get; set; } = 10;

        public double MaximunValue { get; set; } = 1000;

        public double PixelPerScale { get; set; } = 100;

        public double StartOffset { get; set; } = 3;

        public double EndOffset { get; set; } = 4;

        public double Pivot { get; set; } = 0;

        public double ZoomRatio { get; set; } = 2;

        public double CurrentRatio { get; set; } = 1;

        public int ZoomInLevel { get; set; } = 0;

        public int ZoomOutLevel { get; set; } = 4;

        public double TimeBase { get; set; } = 7.8125;
    }
}
