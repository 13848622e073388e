/*
 * Tracks whether a left-button press began on a label, so that later mouse-enter events over
 * labels pass through only during that press; the static MouseHook's GlobalMouseUp clears the
 * flag.
 */
using Quaneno.Gui.Wpf.Core;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.Signal
{
    /// <summary>
    /// Interaction logic for PWMSignalControl_Single.xaml
    /// </summary>
    partial class PWMSignalControl_Single : System.Windows.Controls.UserControl
    {
        public PWMSignalControl_Single()
        {
            this.InitializeComponent();

            MouseHook.GlobalMouseUp += MouseHook_GlobalMouseUp;
        }

        private void MouseHook_GlobalMouseUp(object sender, MouseHook.MouseEventArgs e)
        {
            this.SelectedStart = false;
        }

        private bool SelectedStart { get; set; }

        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // Handled is true whenever no press is in progress, so hovering alone is swallowed.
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
