/*
 * A TrackBar where each wheel notch moves exactly one step, and a click on a vertical bar jumps
 * the thumb to the clicked position.
 */
using System;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component
{
    class Component_TrackBar : TrackBar
    {
        private bool wheel;
        private const int increase = 1;
        private int value;
        public Component_TrackBar()
        {

        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            wheel = true;
            // The target is stored before base handling, then applied in OnValueChanged once the
            // base wheel step has changed Value.
            value = e.Delta > 0 ? this.Value + increase : this.Value - increase;
            base.OnMouseWheel(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Orientation == Orientation.Vertical)
            {
                LargeChange = 0;
                var ma = Maximum - Minimum + 1;
                // The top of the bar is Maximum. With Minimum 0, Maximum 10 and height 110, a
                // click at y = 55 gives 5.5, so Value becomes 10 - 5 = 5.
                var value = e.Y * ((float)ma / (float)ClientSize.Height);
                Value = Maximum - (int)value;
            }
            base.OnMouseDown(e);
        }
       
        protected override void OnValueChanged(EventArgs e)
        {
            if (wheel)
            {
                wheel = false;
                // The target applies only strictly inside the bounds, so a step onto Minimum or
                // Maximum keeps the base result.
                if (value < Maximum && value > Minimum)
                    this.Value = value;
            }
            base.OnValueChanged(e);
        }
    }
}
