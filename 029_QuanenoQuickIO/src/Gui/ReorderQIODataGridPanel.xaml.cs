/*
 * Data-grid panel that, on each selection change, copies its SelectedItems into the reorder view
 * model when the DataContext is a ViewModel, and otherwise does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    public partial class ReorderQIODataGridPanel : AbstractDataGrid
    {
        public ReorderQIODataGridPanel() : base()
        {
            InitializeComponent();

            SelectionChanged += (sender, e) =>
            { 
                if (DataContext is ViewModel viewModel)
                {
                    viewModel.ReorderQioViewModel.SelectedItems = SelectedItems;
                }
            };
        }
    }
}
