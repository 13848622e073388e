/*
 * Tracks whether a left-button selection has begun on a label: a press sets a flag, hovering other
 * labels goes through only while it is set, and a global mouse-up anywhere clears it.
 */
using Quaneno.Gui.Wpf.Core;
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.NYAction.View.IxbeZo.Signal
{
    /// <summary>
    /// GridControl_Single.xaml 的互動邏輯
    /// </summary>
    public partial class GridControl_Single
    {
        public GridControl_Single()
        {
            InitializeComponent();
            MouseHook.GlobalMouseUp += MouseHook_GlobalMouseUp;
        }
        private void MouseHook_GlobalMouseUp(object sender, Core.MouseHook.MouseEventArgs e)
        {
            // The global hook catches a release even outside these labels, so the flag cannot stay
            // set after the button is let go.
            SelectedStart = false;
        }

        private bool SelectedStart { get; set; }
        private void Label_MouseEnter(object sender, MouseEventArgs e)
        {
            // With no press in progress the enter event is marked handled, so hover handlers that
            // skip handled events do nothing.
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
