/*
 * Cancels the current row edit whenever a mouse button is pressed on one of the grid's scroll
 * bars, so pending changes are discarded rather than carried along while the grid scrolls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Quaneno.SpiEncoder.Factory;

namespace Quaneno.SpiEncoder.Gui
{
    /// <summary>
    /// StepTableDataGrid.xaml の相互作用ロジック
    /// </summary>
    public partial class StepTableDataGrid
    {
        public StepTableDataGrid()
        {
            InitializeComponent();
            this.Loaded += (sender, args) =>
            {
                // Scroll bars are looked up in Loaded because they come from the control template,
                // whose visual children exist only after loading.
                foreach (var scrollBar in this.GetChildOfTypes<ScrollBar>())
                {
                    scrollBar.PreviewMouseDown += (o, eventArgs) =>
                    {
                        // The Column check skips the case where no current cell is set; CancelEdit
                        // with Row reverts the whole row's pending values, not only the cell.
                        if (CurrentCell.Column != null && GuiFactory.GetDataGridCell(CurrentCell) is { IsEditing : true })
                        {
                            CancelEdit(DataGridEditingUnit.Row);
                        }
                    };
                }
            };
        }

        /// <summary>
        /// DataGrid内のスクロール変更が起こったときに実行
        /// </summary>
        /// <param name="sender">送信オブジェクト</param>
        /// <param name="e">発火イベント</param>
        protected void DataGridScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }
    }
}
