/*
 * Carries the affected node and its list index, which stays -1 unless set.
 */
namespace Quaneno.Action.Gui.GammaAdjustComponent
{
    using System;

    public class DrawingCurveEventArgs : EventArgs
    {
        public int Index { get; set; } = -1;

        public IDrawNode DrawNode { get; set; }

        public DrawingCurveEventArgs() : base() { }
    }
}
