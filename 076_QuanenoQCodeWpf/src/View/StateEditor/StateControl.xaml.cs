/*
 * Code-behind for a state-editor grid that keeps its highlighting in step with the selection. Once
 * the control loads, it gives the view model the grid's live SelectedCells collection and listens
 * for the view model's current-cell changes, which replace the selection with one cell and scroll
 * to it. Each selection change resets deselected cells and their row's first-column cell to
 * default brushes. It then highlights the selected cells, marks their rows in column 0 and swaps
 * column header styles. The header style captured when the grid loads is the one restored on
 * headers that are no longer selected.
 */
using Quaneno.QCode.Wpf.ViewModel.StateEditor;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Quaneno.QCode.Wpf.View.StateEditor
{
	/// <summary>
	/// Interaction logic for StateControl.xaml
	/// </summary>
	public partial class StateControl : UserControl
	{
		public StateControl()
		{
			InitializeComponent();
			// Subscribing waits for Loaded so that DataContext is in place, and the code relies on
			// it being an IStateEditor by then.
			Loaded += (sender, e) =>
			{
				(DataContext as IStateEditor).CurrentCellChanged += Vm_CurrentCellChanged;
				// Delete State and Clear State work on the cells selected in the grid.
				(DataContext as IStateEditor).SelectionCells = Grid.SelectedCells;
			};
		}

		/// <summary>
		/// Row and Col index straight into Items and Columns, so out-of-range values throw.
		/// Clearing first leaves exactly one selected cell, which in turn raises
		/// SelectedCellsChanged and repaints.
		/// </summary>
		private void Vm_CurrentCellChanged(CellInfo obj)
		{
			Grid.SelectedCells.Clear();
			var cellInfo = new DataGridCellInfo(this.Grid.Items[obj.Row], this.Grid.Columns[obj.Col]);
			Grid.SelectedCells.Add(cellInfo);

			Grid.ScrollIntoView(this.Grid.Items[obj.Row], this.Grid.Columns[obj.Col]);
		}

		private Style _styleSelected;

		/// <summary>
		/// Built on first use and then shared by every highlighted column header.
		/// </summary>
		private Style StyleSelected
		{
			get
			{
				if (_styleSelected == null)
				{
					_styleSelected = new Style();
					_styleSelected.Setters.Add(new Setter(Border.BackgroundProperty, this.ActoveHeadBackground));
					_styleSelected.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
				}

				return _styleSelected;
			}
		}

		Style HeaderStyle { get; set; }
		Style CellStyle { get; set; }

		private Brush _cellBackground;
		/// <summary>
		/// Each default brush is read from the system colors on first access and cached after that.
		/// </summary>
		private Brush CellBackground => _cellBackground ?? (_cellBackground = SystemColors.WindowBrush);

		private Brush _cellBorderBrush;
		private Brush CellBorderBrush => _cellBorderBrush ?? (_cellBorderBrush = SystemColors.WindowBrush);

		private Brush _cellForeground;
		private Brush CellForeground => _cellForeground ?? (_cellForeground = SystemColors.ControlTextBrush);


		private Brush _actoveHeadBackground;
		private Brush ActoveHeadBackground => _actoveHeadBackground ?? (_actoveHeadBackground = SystemColors.ActiveBorderBrush);

		private void SetSelectedCellPorperty(DataGridCell cell)
		{
			if (cell != null)
			{
				cell.Background = SystemColors.HighlightBrush;
				cell.BorderBrush = SystemColors.DesktopBrush;
				cell.Foreground = SystemColors.HighlightTextBrush;
			}
		}

		/// <summary>
		/// Restores the default brushes; a null cell, meaning no generated cell was found, is
		/// skipped.
		/// </summary>
		private void CencelCellPorperty(DataGridCell cell)
		{
			if (cell != null)
			{
				cell.Background = CellBackground;
				cell.BorderBrush = CellBorderBrush;
				cell.Foreground = CellForeground;
			}
		}

		/// <summary>
		/// Finds the visual cell by asking the column for the item's content element and taking its
		/// Parent. Returns null when the column isn't a DataGridColumn or no content element exists
		/// for the item.
		/// </summary>
		public static DataGridCell GetDataGridCell(DataGridCellInfo cellInfo)
		{
			var column = cellInfo.Column as DataGridColumn;
			if (column != null)
			{
				FrameworkElement element = column.GetCellContent(cellInfo.Item);
				if (element != null)
					return (DataGridCell)element.Parent;
			}
			return null;
		}


		private void dataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			DataGrid senderGrid = sender as DataGrid;


			var columns = new System.Collections.Generic.List<DataGridColumn>();

			// Pending edits are committed before any restyling.
			senderGrid.CommitEdit();

			// Each deselected cell gets its column's original header back, and both it and its
			// row's first-column cell are reset.
			foreach (DataGridCellInfo info in e.RemovedCells)
			{
				if (info.Column != null)
				{
					info.Column.HeaderStyle = this.HeaderStyle;
				}
				var cell = GetDataGridCell(info);
				CencelCellPorperty(cell);
				var row = senderGrid.Items.IndexOf(info.Item);
				if (row > -1)
				{
					cell = GetDataGridCell(new DataGridCellInfo(senderGrid.Items[row], senderGrid.Columns[0]));
					CencelCellPorperty(cell);
				}
			}

			// For example, selecting two cells in columns 2 and 3 of one row highlights both, sets
			// both headers to the selected style and tints that row's column-0 cell. A column-0
			// cell is highlighted only when it is the sole selection.
			foreach (DataGridCellInfo info in senderGrid.SelectedCells)
			{
				if (info.Column.DisplayIndex > 0)
				{
					info.Column.HeaderStyle = this.StyleSelected;
					columns.Add(info.Column);
				}

				if (senderGrid.SelectedCells.Count == 1 || info.Column.DisplayIndex > 0)
				{
					var cell = GetDataGridCell(info);
					SetSelectedCellPorperty(cell);
				}

				if (info.Column.DisplayIndex > 0)
				{
					var row = senderGrid.Items.IndexOf(info.Item);
					var cell = GetDataGridCell(new DataGridCellInfo(senderGrid.Items[row], senderGrid.Columns[0]));
					if (cell != null)
					{
						cell.Background = this.ActoveHeadBackground;
						cell.BorderBrush = this.ActoveHeadBackground;
						cell.Foreground = CellForeground;
					}
				}
			}

			// Any column without a selected cell gets the original header style back.
			foreach (var item in senderGrid.Columns)
			{
				if (!columns.Contains(item) && item.HeaderStyle != this.HeaderStyle)
				{
					item.HeaderStyle = this.HeaderStyle;
				}
			}
		}

		private void dataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			DataGrid senderGrid = sender as DataGrid;
			// This stored style is what headers revert to once they are deselected.
			this.HeaderStyle = senderGrid.ColumnHeaderStyle;
		}

		private void dataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Moving focus to something other than a TextBox or cell, such as a button, cancels
			// the edit. A null NewFocus keeps it.
			if (e.NewFocus != null && !(e.NewFocus is TextBox) && !(e.NewFocus is DataGridCell))
			{
				(sender as DataGrid).CancelEdit();
			}
		}
	}
}
