/*
 * Attached properties let a DataGrid's columns and selected cells be driven from bound
 * collections. Assigning a column collection copies its items into DataGrid.Columns and then
 * mirrors later add, remove, move and reset notifications from that collection. Assigning a point
 * list selects the listed cells, then subscribes to SelectedCellsChanged so that the user's
 * selection is written back into the bound list as (row index, column display index) points. Both
 * callbacks do nothing when the target is not a DataGrid.
 */
using Quaneno.QCode.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.QCode.Wpf.View.Table
{
	internal class DynamicDataGrid
	{
		//Dynamic column
		//Add columns to dataGrid
		public static ObservableCollection<DataGridColumn> GetDataGridColumns(DependencyObject obj)
		{
			return (ObservableCollection<DataGridColumn>)obj.GetValue(DataGridColumnsProperty);
		}

		public static void SetDataGridColumns(DependencyObject obj, ObservableCollection<DataGridColumn> value)
		{
			obj.SetValue(DataGridColumnsProperty, value);
		}
		/// <summary>
		/// The change callback runs only when a different collection instance is assigned; later
		/// edits to that same instance reach the grid only through the CollectionChanged handler
		/// wired inside the callback.
		/// </summary>
		public static readonly DependencyProperty DataGridColumnsProperty = DependencyProperty.RegisterAttached("DataGridColumns", typeof(ObservableCollection<DataGridColumn>), typeof(DynamicDataGrid), new PropertyMetadata(new ObservableCollection<DataGridColumn>(), DataGridColumnsChange));

		private static void DataGridColumnsChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Column syncing is skipped in the designer.
			if (DesignerProperties.GetIsInDesignMode(d)) return;

			DataGrid dataGrid = d as DataGrid;
			if (dataGrid == null) return;
			ObservableCollection<DataGridColumn> columns = e.NewValue as ObservableCollection<DataGridColumn>;
			if (columns == null) return;
			// The grid's existing columns are dropped first, so the grid ends up holding exactly
			// the new collection's items, in the same order.
			dataGrid.Columns.Clear();
			if (columns.Count > 0)
			{
				foreach (DataGridColumn item in columns)
				{
					dataGrid.Columns.Add(item);
				}
			}
			// The handler captures this grid, so edits to the collection keep reaching the grid
			// that received it.
			columns.CollectionChanged += (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args) =>
			{
				switch (args.Action)
				{
					case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
						if (args.NewItems == null) break;
						foreach (DataGridColumn item in args.NewItems)
						{
							dataGrid.Columns.Add(item);
						}
						break;
					case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
						if (args.OldItems == null) break;
						foreach (DataGridColumn item in args.OldItems)
						{
							dataGrid.Columns.Remove(item);
						}
						break;
					case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
						break;
					case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
						// Passing the collection's indexes straight to the grid assumes both lists
						// hold the same columns in the same positions, which holds while the
						// grid's columns come only from this collection.
						dataGrid.Columns.Move(args.OldStartingIndex, args.NewStartingIndex);
						break;
					case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
						// After a reset the grid is emptied, and columns are added back only when
						// the event supplies NewItems.
						dataGrid.Columns.Clear();
						if (args.NewItems == null) break;
						foreach (DataGridColumn item in args.NewItems)
						{
							dataGrid.Columns.Add(item);
						}
						break;
					default:

						break;
				}
			};
		}
		//Dynamic SelectedCell
		//Add SelectedCell to dataGrid
		public static IList<System.Drawing.Point> GetDataGridSelectedCells(DependencyObject obj)
		{
			return (IList<System.Drawing.Point>)obj.GetValue(DataGridSelectedCellsProperty);
		}

		public static void SetDataGridSelectedCells(DependencyObject obj, IList<System.Drawing.Point> value)
		{
			obj.SetValue(DataGridSelectedCellsProperty, value);
		}
		/// <summary>
		/// The default is null, and the metadata does not bind two-way, so the bound list is
		/// updated in place rather than replaced.
		/// </summary>
		public static readonly DependencyProperty DataGridSelectedCellsProperty = DependencyProperty.RegisterAttached("DataGridSelectedCells", typeof(IList<System.Drawing.Point>), typeof(DynamicDataGrid), new FrameworkPropertyMetadata(null, DataGridSelectedCellChange));

		private static void DataGridSelectedCellChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DataGrid dataGrid = d as DataGrid;
			if (dataGrid == null) return;
			dataGrid.SelectedCells.Clear();
			IList<System.Drawing.Point> values = (e.NewValue as IList<System.Drawing.Point>);
			// A copy is iterated because adding cells can raise SelectedCellsChanged, and a
			// handler attached by an earlier assignment rewrites the bound list.
			List<System.Drawing.Point> selectedCells = values?.ToList();
			if (selectedCells == null) return;
			foreach (System.Drawing.Point item in selectedCells)
			{
				// Points for which GetCell returns null are skipped.
				var cell = Quaneno.QCode.Utils.DataGridHelp.GetCell(item.X, item.Y, dataGrid);
				if (cell != null)
					dataGrid.SelectedCells.Add(new DataGridCellInfo(cell));
			}
			//更新VM
			dataGrid.SelectedCellsChanged += (sender, ex) =>
			{
				// The list is read when the event fires, so the handler writes into whatever list
				// is bound at that moment. For example, selecting the cell in the third item and
				// the second displayed column adds Point(2, 1).
				var fileCommands = GetDataGridSelectedCells(d);
				if (fileCommands == null) return;
				fileCommands.Clear();
				foreach (DataGridCellInfo item in dataGrid.SelectedCells)
				{
					System.Drawing.Point point = new System.Drawing.Point(dataGrid.Items.IndexOf(item.Item), item.Column.DisplayIndex);
					fileCommands.Add(point);
				}
			};
		}
	}
}
