using System;
using System.Windows.Forms;
using Quaneno.Action.Gui.ItemViewComponent.ItemView;

namespace Quaneno.Action.Gui.ItemViewComponent
{
    /// <summary>
    /// The list of pins beside the gamma curve; a click selects a pin and reports it.
    /// </summary>
    public class PinsManager : ItemViewControl
    {
        public event EventHandler<PinsManagerEventArgs> SelectedItemChanged;

        public PinsManager()
        {
            LayoutStyle = ItemViewLayoutType.Vertical;
            ItemSize = new System.Drawing.SizeF(100, 60);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var before = SelectedItem;
            base.OnMouseDown(e);
            if (!ReferenceEquals(before, SelectedItem))
            {
                SelectedItemChanged?.Invoke(this, new PinsManagerEventArgs { SelectedItem = SelectedItem as PinItem });
            }
        }
    }
}
