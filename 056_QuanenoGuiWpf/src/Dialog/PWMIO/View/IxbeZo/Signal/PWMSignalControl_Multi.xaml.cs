/*
 * Lets a left-button press on a label start a selection that mouse-enter events over other labels
 * may then follow, and ends it on any mouse-up reported by the static MouseHook. The constructor
 * turns the hook on and subscribes. Once the control is loaded, its hosting window's Closed event
 * unsubscribes and turns the hook off again.
 */
using Quaneno.Gui.Wpf.Core;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.Signal
{
    /// <summary>
    /// Interaction logic for PWMSignalControl_Multi.xaml
    /// </summary>
    partial class PWMSignalControl_Multi : System.Windows.Controls.UserControl
    {
        public PWMSignalControl_Multi()
        {
            this.InitializeComponent();

            MouseHook.Enabled = true;
            MouseHook.GlobalMouseUp += MouseHook_GlobalMouseUp;
            // The window is looked up on Loaded because Window.GetWindow finds no window before
            // the control is placed in a window's tree.
            this.Loaded += (sender, e) =>
            {
                var window = Window.GetWindow(this);
                if (window != null)
                {
                    window.Closed += (s, ea) =>
                    {
                        try
                        {
                            MouseHook.GlobalMouseUp -= MouseHook_GlobalMouseUp;
                            MouseHook.Enabled = false;
                        }
                        catch { }
                    };
                }
            };
        }

        private void MouseHook_GlobalMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            this.SelectedStart = false;
        }

        private bool SelectedStart { get; set; }

        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // While no press is in progress, the event is marked handled, so handlers that skip
            // handled events do not react to plain hovering.
            e.Handled = !this.SelectedStart;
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
