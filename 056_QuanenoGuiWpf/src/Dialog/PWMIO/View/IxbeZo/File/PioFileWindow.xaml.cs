using System.Windows;
using System.Windows.Controls;
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.File
{
    /// <summary>
    /// PioFileWindow.xaml 的互動邏輯
    /// </summary>
    public partial class PioFileWindow : Window
    {
        public PioFileWindow()
        {
            InitializeComponent();
            this.DataContextChanged += VioFileControl_DataContextChanged;
        }

        /// <summary>
        /// Subscribes only when the DataContext is a VioFileViewModel. A new one subscribes again
        /// without unsubscribing from the old one.
        /// </summary>
        void VioFileControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = this.DataContext as VioFileViewModel;
            if (viewModel != null)
                viewModel.ScrollToView += LabeledFileWindow_ScrollToView;
        }

        void LabeledFileWindow_ScrollToView()
        {
            // Scrolls to whatever is selected when the view model asks.
            this.dataGrid.ScrollIntoView(this.dataGrid.SelectedItem);
        }

        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only the column currently displayed first can be edited. Reordering columns moves
            // that rule to the new first column.
            e.Cancel = e.Column.DisplayIndex != 0;
        }
    }
}
