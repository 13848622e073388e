/*
 * Finds the WPF row and cell containers of a DataGrid and the row index of a cell, working around
 * UI virtualization. GetCell by position calls GetRow, then searches the row for its
 * DataGridCellsPresenter through UiHelpers.GetVisualChild; when a container does not exist yet, it
 * forces layout or scrolls the grid and looks again. GetRowIndex climbs the visual tree through
 * GetDataGridFromChild and reads the cell's non-public RowDataItem by reflection to locate its
 * item in Items.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Reflection;

namespace Quaneno.QCode.Utils
{
  public static class DataGridHelp
  {
    public static DataGridCell GetCell(DataGridCellInfo dataGridCellInfo)
    {
      // An unset or invalid cell info yields null instead of throwing on a missing Column.
      if (!dataGridCellInfo.IsValid) { return null; }

      FrameworkElement cellContent = dataGridCellInfo.Column.GetCellContent(dataGridCellInfo.Item);
      // GetCellContent returns null when the row has no generated container, so virtualized rows
      // give null here.
      if (cellContent != null) { return (DataGridCell)cellContent.Parent; }
      else { return null; }
    }

    public static int GetRowIndex(DataGridCell dataGridCell)
    {
      // RowDataItem is non-public, so it is read by reflection; IndexOf returns -1 if that item is
      // not in Items.
      var info = dataGridCell.GetType().GetProperty("RowDataItem", BindingFlags.NonPublic | BindingFlags.Instance);
      DataGrid datagrid =  GetDataGridFromChild(dataGridCell);

      return datagrid.Items.IndexOf(info.GetValue(dataGridCell, null));
    }

    public static DataGrid GetDataGridFromChild(DependencyObject dataGridPart)
    {
      DependencyObject parent = VisualTreeHelper.GetParent(dataGridPart);
      // The recursion ends here and throws when no DataGrid ancestor is found.
      if(parent == null) { throw new NullReferenceException("Parent is null."); }

      if(parent is DataGrid) { return (DataGrid)parent; }
      else { return GetDataGridFromChild(parent); }
    }

    public static DataGridCell GetCell(int row, int column, DataGrid dataGrid)
    {
      DataGridRow rowContainer = GetRow(row, dataGrid);
      if (rowContainer == null) return null;

      // try to get the cell but it may possibly be virtualized
      DataGridCellsPresenter presenter = Utils.UiHelpers.GetVisualChild<DataGridCellsPresenter>(rowContainer);
      if (presenter == null)
      {
        // now try to bring into view and retreive the cell
        dataGrid.UpdateLayout();
        presenter = Utils.UiHelpers.GetVisualChild<DataGridCellsPresenter>(rowContainer);
      }

      if (presenter == null) return null;

      // Column virtualization can leave this container ungenerated, giving null.
      DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
      if (cell != null)
      {
        return cell;
      }

      // bring the column into view
      dataGrid.ScrollIntoView(rowContainer.Item, dataGrid.Columns[column]);
      // This can still be null if scrolling did not realize the column.
      cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
      return cell;

    }

    public static DataGridRow GetRow(int index, DataGrid dataGrid)
    {
      // Flushing layout first lets containers that are still pending be found.
      dataGrid.UpdateLayout();

      DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
      if (row != null) return row;

      // may be virutalized, bring into view and try again
      dataGrid.ScrollIntoView(dataGrid.Items[index]);
      row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
      return row;
    }
  }


}
