/*
 * Shows a MessageViewModel in a dialog: the constructor wires the view model's OkAction and
 * CancelAction to close the window with DialogResult true or false, sets it as DataContext, then
 * builds the XAML content.
 */
using Quaneno.Chips.Gui.MaskOptionWindows.Common.ViewModel;
using System.Windows;

namespace Quaneno.Chips.Gui.MaskOptionWindows.Common.View
{
    /// <summary>
    /// MessageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageWindow : Window
    {
        public MessageWindow(MessageViewModel vm)
        {
            vm.OkAction = this.Ok;
            vm.CancelAction = this.Cancel;
            this.DataContext = vm;
            this.InitializeComponent();
        }

        private void Ok()
        {
            this.DialogResult = true;
            this.Close();
        }

        private void Cancel()
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
