/*
 * Holds the scale, zoom and drawing settings of a horizontal ruler as settable properties with
 * defaults. No member computes anything or checks a range, so whoever reads a value gets it
 * exactly as it was last set. Each instance builds its own brushes and pens.
 */
using System.Drawing;

namespace Quaneno.Action.Gui.RulerProperties
{
    /// <summary>
    /// Scale settings of the horizontal ruler: the value one scale step stands for, its length in
    /// pixels and the current zoom.
    /// </summary>
    public class HorizontalRulerProperties : IRulerProperties
    {
        public double StartValue { get; set; } = 0;

        public double ValuePerScale { get; set; } = 10;

        public double MaximunValue { get; set; } = 1000;

        /// <summary>
        /// With the defaults a scale step is 100 pixels long and stands for a value of 10, so one
        /// unit of value takes 10 pixels.
        /// </summary>
        public double PixelPerScale { get; set; } = 100;

        public double StartOffset { get; set; } = 3;

        public double EndOffset { get; set; } = 4;

        public double Pivot { get; set; } = 0;

        public bool AlignTimeBase { get; set; } = false;

        public double TimeBase { get; set; } = 7.8125;

        public ScaleDisplayVision ScaleDisplayType { get; set; } = ScaleDisplayVision.Fixed;

        public double ZoomRatio { get; set; } = 2;

        public double CurrentRatio { get; set; } = 1;

        public int ZoomInLevel { get; set; } = 0;

        public int ZoomOutLevel { get; set; } = 4;

        public Brush BackgroundColor { get; set; } = new SolidBrush(SystemColors.Control);

        public Brush CharacterColor { get; set; } = new SolidBrush(Color.Black);

        public Pen BorderColor { get; set; } = new Pen(SystemColors.ControlDark);

        public Pen ScaleColor { get; set; } = new Pen(Color.Black);
    }
}
