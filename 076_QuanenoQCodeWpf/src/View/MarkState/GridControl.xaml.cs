/*
 * Tracks whether a left-button press that began on one of the control's borders is still held, so
 * that mouse-enter events are let through only during such a drag. A global mouse hook, enabled in
 * the constructor, clears the flag on any mouse-up, even outside the control. When the hosting
 * window closes, the handler is detached and the hook disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.QCode.Wpf.View.MarkState
{
    /// <summary>
    /// GridControl.xaml 的互動邏輯
    /// </summary>
    public partial class GridControl : UserControl
    {
        public GridControl()
        {
            this.InitializeComponent();
            Gui.Wpf.Core.MouseHook.Enabled = true;
            Gui.Wpf.Core.MouseHook.GlobalMouseUp += this.MouseHook_GlobalMouseUp;
            // The host window can only be found once the control is loaded; each Loaded event adds
            // another Closed handler.
            this.Loaded += (sender, e) =>
              {
                  var window = Window.GetWindow(this);
                  if (window != null)
                      window.Closed += (_, _) =>
                      {
                          // Teardown failures are swallowed so they cannot interrupt closing the
                          // window.
                          try
                          {
                              Gui.Wpf.Core.MouseHook.GlobalMouseUp -= this.MouseHook_GlobalMouseUp;
                              Gui.Wpf.Core.MouseHook.Enabled = false;
                          }
                          catch
                          {
                          }
                      };
              };
        }

        private void MouseHook_GlobalMouseUp(object sender, Gui.Wpf.Core.MouseHook.MouseEventArgs e)
        {
            // Ends the drag state even if the button is released outside this control.
            this.SelectedStart = false;
        }

        private bool SelectedStart
        {
            get;
            set;
        }

        private void Border_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.SelectedStart = true;
            }
        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            // Outside a drag, the enter event is marked handled so later handlers ignore it;
            // during a drag, it passes on.
            e.Handled = this.SelectedStart ? false : true;
        }
    }
}
