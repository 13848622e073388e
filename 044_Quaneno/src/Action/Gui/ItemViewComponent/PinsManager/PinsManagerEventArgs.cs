using System;

namespace Quaneno.Action.Gui.ItemViewComponent
{
    public class PinsManagerEventArgs : EventArgs
    {
        /// <summary>
        /// The pin selected now, or null when a click selected none.
        /// </summary>
        public PinItem SelectedItem { get; set; }
    }
}
