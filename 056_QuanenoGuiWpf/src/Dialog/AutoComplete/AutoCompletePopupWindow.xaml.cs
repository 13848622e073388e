/*
 * Hosts the autocomplete popup window. A double-click anywhere in it is sent to its
 * AutoCompleteViewModel as a Return key press, so a double-click acts like pressing Enter.
 */
using System.Windows;
using System.Windows.Input;

namespace Quaneno.Gui.Wpf.Dialog.AutoComplete
{
    /// <summary>
    /// AutoCompletePopupWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class AutoCompletePopupWindow : Window
    {
        public AutoCompletePopupWindow()
        {
            InitializeComponent();
        }

        private void WindowMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var vm = DataContext as AutoCompleteViewModel;
            if (vm == null)
                return;

            vm.KeyHandler(Key.Return);
        }
    }
}
