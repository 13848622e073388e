/*
 * Tracks whether a left-button press on a label has started a drag selection, so label MouseEnter
 * events get through only while the button is held. A global mouse hook is switched on in the
 * constructor and clears the flag on any mouse-up, even one outside the control. When the hosting
 * window closes, the hook is unsubscribed and switched off.
 */
using Quaneno.Gui.Wpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.NYAction.View.IxbeZo.Signal
{
    /// <summary>
    /// GridControl_Multi.xaml 的互動邏輯
    /// </summary>
    public partial class GridControl_Multi : UserControl
    {
        public GridControl_Multi()
        {
            InitializeComponent();

            MouseHook.Enabled = true;
            MouseHook.GlobalMouseUp += MouseHook_GlobalMouseUp;

            // The hosting window is known only once the control is loaded. If the control never
            // sits in a window, the hook stays enabled and subscribed.
            this.Loaded += (sender, e) =>
            {
                Window parentWindow = Window.GetWindow(this);

                if (parentWindow != null)
                {
                    parentWindow.Closed += (s, a) =>
                    {
                        MouseHook.GlobalMouseUp -= MouseHook_GlobalMouseUp;
                        MouseHook.Enabled = false;
                    };
                }
            };

        }
        private void MouseHook_GlobalMouseUp(object sender, Core.MouseHook.MouseEventArgs e)
        {
            this.SelectedStart = false;
        }
        private bool SelectedStart { get; set; }

        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Outside a drag the event is marked handled, so handlers that skip handled events
            // don't react to plain hovering.
            e.Handled = !SelectedStart;
        }
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.SelectedStart = true;
            }
        }
    }
}
