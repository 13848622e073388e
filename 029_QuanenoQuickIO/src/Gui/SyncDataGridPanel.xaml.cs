/*
 * Code-behind for a data grid panel built on AbstractDataGrid. When a validating text box loses
 * focus while its validation reports an error, the pending cell edit is cancelled.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Gui
{
    /// <summary>
    /// SyncDataGridPanel.xaml 的交互逻辑
    /// </summary>
    public partial class SyncDataGridPanel : AbstractDataGrid
    {
        public SyncDataGridPanel()
        {
            InitializeComponent();
        }

        private void ValidationTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(sender as DependencyObject))
                CancelEdit(DataGridEditingUnit.Cell);
        }
    }
}
