using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// A combo box whose closed list steps to the previous or next item under the mouse wheel.
    /// </summary>
    public class MouseWheelComboBox : ComboBox
    {
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Handled || IsDropDownOpen || !IsEnabled || Items.Count == 0)
                return;
            var index = SelectedIndex + (e.Delta > 0 ? -1 : 1);
            if (index >= 0 && index < Items.Count)
                SelectedIndex = index;
            e.Handled = true;
        }
    }
}
