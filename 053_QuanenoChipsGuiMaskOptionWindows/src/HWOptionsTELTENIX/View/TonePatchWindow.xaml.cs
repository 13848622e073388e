/*
 * Dialog for a TonePatchViewModel that the view model closes through callbacks. OK closes the
 * dialog as accepted, and Cancel just closes it.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.ViewModel;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsTELTENIX.View
{
    /// <summary>
    /// Interaction logic for TonePatchWindow.xaml
    /// </summary>
    public partial class TonePatchWindow : Window
    {
        public TonePatchWindow(TonePatchViewModel vm)
        {
            // The callbacks are assigned before binding, so commands can close the window as soon
            // as they run.
            vm.OkAction = this.Ok;
            vm.CancelAction = this.Cancel;
            this.DataContext = vm;
            this.InitializeComponent();
        }

        private void Ok()
        {
            // Setting this to true makes ShowDialog return true.
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel()
        {
            // DialogResult stays unset, so ShowDialog returns false.
            this.Close();
        }
    }
}
