/*
 * Shows a caller-supplied option control in this window, passes its view model and config to the
 * base Initialize, and can disable cancelling.
 */
using System.Windows;
using System.Windows.Controls;
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    public partial class HwOptionDefaultWindow : HwOptionWindow
    {
        public HwOptionDefaultWindow(UserControl hwOptionUserControl, string projectName, string bodyRename,
            bool forceOk)
        {
            InitializeComponent();
            HwOptionContentControl.Content = hwOptionUserControl;

            // DataContext must be an AbstractHwOptionViewModel; otherwise the cast yields null and
            // reading Config below throws.
            var hwOptionViewModel  = hwOptionUserControl.DataContext as AbstractHwOptionViewModel;

            Initialize(hwOptionViewModel, hwOptionViewModel.Config, projectName, bodyRename);

            if (forceOk)
            {
                CancelBtn.IsEnabled = false;
            }
        }
    }
}
