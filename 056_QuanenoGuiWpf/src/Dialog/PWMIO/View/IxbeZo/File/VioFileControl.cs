/*
 * Hosts a data grid whose DataContext is expected to be a VioFileViewModel; once such a model is
 * attached, its ScrollToView event makes the grid scroll to the currently selected row, and cell
 * editing is allowed only in one column.
 */
using Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.File;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.View.IxbeZo.File
{
    /// <summary>
    /// VioFileControl.xaml 的互動邏輯
    /// </summary>
    internal partial class VioFileControl : UserControl
    {
        public VioFileControl()
        {
            InitializeComponent();
            // The handler is hooked in the constructor so that a DataContext assigned later, by
            // XAML or by a parent, still reaches the view model.
            this.DataContextChanged += VioFileControl_DataContextChanged;
        }

        /// <summary>
        /// Subscribes only when the DataContext is a VioFileViewModel. Each change to one adds
        /// another subscription.
        /// </summary>
        void VioFileControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = this.DataContext as VioFileViewModel;
            if (viewModel != null)
                viewModel.ScrollToView += LabeledFileWindow_ScrollToView;
        }

        void LabeledFileWindow_ScrollToView()
        {
            this.dataGrid.ScrollIntoView(this.dataGrid.SelectedItem);
        }

        private void dataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // DisplayIndex is the column's current on-screen position, so if the user reorders
            // columns, whichever column sits leftmost becomes the editable one.
            e.Cancel = e.Column.DisplayIndex != 0;
        }
    }
}
