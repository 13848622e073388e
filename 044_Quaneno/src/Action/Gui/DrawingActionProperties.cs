/*
 * Holds the drawing size, margin, vertical limit and the horizontal and vertical scale states for
 * an action view. The constructor sets the horizontal scale to span 0 to 1000 and the vertical
 * scale to span 0 to 100, each starting at 0.
 */
using Quaneno.Action.Gui.ActionComponent;
using System.Diagnostics;
using System.Drawing;

namespace Quaneno.Action.Gui
{
    public class DrawingActionProperties
    {
        /// <summary>
        /// Property initializers run before this body, so both scale objects exist when their
        /// bounds are set.
        /// </summary>
        public DrawingActionProperties()
        {
            HScaleStatus.Min = 0.0;
            HScaleStatus.Max = 1000.0;
            HScaleStatus.CurrentValue = 0.0;

            VScaleStatus.Min = 0.0;
            VScaleStatus.Max = 100.0;
            VScaleStatus.CurrentValue = 0.0;

        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Size drawingSize = new();

        public Size DrawingSize { get => drawingSize; set => drawingSize = value; }

        public ScaleStatus HScaleStatus { get; set; } = new ScaleStatus();
        public ScaleStatus VScaleStatus { get; set; } = new ScaleStatus();
        public MarginOffset Margin { get; set; } = new MarginOffset();
        public Limit VerticalLimit { get; set; } = new Limit();
    }
}
