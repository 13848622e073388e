/*
 * When a data grid's current cell changes, this command puts that cell into edit mode and opens
 * its combo box drop-down. It also sets view-model flags that tell whether the cell holds a combo
 * box or a text box. Execute relies on the grid and cell that CanExecute stores, and any exception
 * in either method is swallowed.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// 当前列发生更改发送驱动指令，虚拟类
    /// </summary>
    internal abstract class AbstractDataGrid_CurrentCellChangedCommand : Abstract_Window_MenuItemCommand
    {
        protected DataGrid DataGrid { get; private set; }
        protected DataGridCell DataGridCell { get; private set; }

        protected List<ComboBox> ComboBoxs { get; private set; }

        /// <summary>
        /// Subclasses supply the grid here; CanExecute reads it once and caches it in DataGrid.
        /// </summary>
        protected abstract DataGrid GetDataGrid { get; }

        protected AbstractDataGrid_CurrentCellChangedCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType, false)
        {
        }

        protected override void Execute()
        {
            try
            {
                // Editing starts first so the cell shows its editing elements before they are
                // searched.
                DataGrid.BeginEdit(new RoutedEventArgs(System.Windows.Controls.Primitives.Selector.SelectedEvent, DataGridCell));
                ComboBoxs = DependencyFactory.GetChildOfTypes<ComboBox>(DataGridCell);
                if (ComboBoxs != null)
                {
                    if (ComboBoxs.Count > 0)
                    {
                        // Only the first combo box found is used, and only when it is closed and
                        // visible; the flag is set only then.
                        if (!ComboBoxs[0].IsDropDownOpen)
                        {
                            if (ComboBoxs[0].Visibility == Visibility.Visible)
                            {
                                ComboBoxs[0].IsDropDownOpen = true;
                                ViewModel.ConfirmDataGridCell = true;
                            }
                        }
                    }
                }

                List<TextBox> textBoxes = DependencyFactory.GetChildOfTypes<TextBox>(DataGridCell);
                if (textBoxes != null)
                {
                    if (textBoxes.Count > 0)
                    {
                        // This flag is set whenever any text box is found, whatever the combo box
                        // branch did.
                        ViewModel.ConfirmDataGridTextBoxCell = true;
                    }
                }
            }
            catch
            {
                return;
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null) return false;
                // The grid is fetched only while unset, so later checks reuse it.
                if (DataGrid == null) DataGrid = this.GetDataGrid;
                if (DataGrid == null) return false;

                // The cell is looked up on every check, so it follows the grid's latest current
                // cell.
                DataGridCell = DataGrid == null ? null : GuiFactory.GetDataGridCell(DataGrid.CurrentCell);

                return DataGridCell != null;

            }
            catch
            {
                return false;
            }
        }
    }
}
