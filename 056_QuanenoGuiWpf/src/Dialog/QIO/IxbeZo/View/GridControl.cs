/*
 * Tracks whether a mouse-drag selection over the grid's labels is in progress, using a global
 * mouse hook so that releasing the button anywhere ends it. The hook is enabled and subscribed on
 * construction, then unsubscribed and disabled when the hosting window closes.
 */
using Quaneno.Gui.Wpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.QIO.IxbeZo.View
{
    public partial class GridControl : UserControl
    {
        public GridControl()
        {
            InitializeComponent();

            MouseHook.Enabled = true;
            MouseHook.GlobalMouseUp += MouseHook_GlobalMouseUp;
            // The window is only known once the control is loaded, so the cleanup is attached
            // here.
            Loaded += (sender, e) =>
            {
                Window window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (s, e2) =>
                    {
                        MouseHook.GlobalMouseUp -= MouseHook_GlobalMouseUp;
                        MouseHook.Enabled = false;
                    };
                }
            };
        }

        private void MouseHook_GlobalMouseUp(object sender, Gui.Wpf.Core.MouseHook.MouseEventArgs e)
        {
            SelectedStart = false;
        }

        private bool SelectedStart { get; set; } = false;
        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering a label while no drag is active marks the event handled, so handlers that
            // skip handled events do not react to plain hovering.
            e.Handled = !SelectedStart;
        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                SelectedStart = true;
            }
        }
    }
}
