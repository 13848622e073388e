/*
 * Abstract DataGrid base that caches its DataContext as a ViewModel, copies that context onto
 * every column and forces a layout pass when it or RowCounter changes. GetRow and GetCell look up
 * row and cell containers by index. When a lookup gives null they scroll the target into view and
 * try again, and they turn any exception into a null or partial result.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Quaneno.QSpeech.Factory;
using System.Windows.Threading;

namespace Quaneno.QSpeech.Gui {
    public abstract class IDataGrid : DataGrid {
        protected ViewModel ViewModel { get; private set; }

        protected IDataGrid() {
            DataContextChanged += new DependencyPropertyChangedEventHandler(DataContext_Changed);
        }

        /// <summary>
        /// Ends an open edit only on a downward scroll (VerticalChange above zero) while the
        /// content extent is wider than 100.
        /// </summary>
        protected void DataGridScrollChanged(object sender, ScrollChangedEventArgs e) {
            if (e.VerticalChange > 0 && e.ExtentWidth > 100)
                CancelEdit();
        }

        /// <summary>
        /// view model changed.
        /// </summary>
        protected void DataContext_Changed(object sender, DependencyPropertyChangedEventArgs e) {
            // The as-cast leaves ViewModel null for any other context type, so derived code checks
            // it before use.
            ViewModel = e.NewValue as ViewModel;
            // Columns do not inherit DataContext from the grid, so setting it on each one lets
            // column bindings reach the same view model.
            foreach (var column in Columns)
                column.SetValue(DataContextProperty, e.NewValue);
            UpdateLayout();
        }

        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as DataGrid).UpdateLayout();
        }

        /// <summary>
        /// Defaults to 2, and every change forces a layout pass through AnyChange.
        /// </summary>
        public static DependencyProperty RowCounterProperty = DependencyProperty.Register("RowCounter", typeof(int), typeof(IDataGrid), new PropertyMetadata(2, AnyChange));
        public int RowCounter {
            get { return (int)GetValue(RowCounterProperty); }
            set { SetValue(RowCounterProperty, value); }
        }

        /// <summary>
        /// Gets cell by column and row index.
        /// </summary>
        protected DataGridCell GetCell(int row, int column) {
            try {
                var rowContainer = GetRow(row);
                if (rowContainer != null) {
                    var presenter = rowContainer.GetFirstChildOfTypes<DataGridCellsPresenter>();
                    var cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    // A cell that has not been generated yet comes back null, so the column is
                    // scrolled into view and looked up again. An out-of-range column skips the
                    // scroll and stays null.
                    if (cell == null) {
                        if (Columns.Count > column)
                            ScrollIntoView(rowContainer.Item, Columns[column]);
                        cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                    }
                    return cell;
                }
                return null;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// Gets a row by index.
        /// </summary>
        protected DataGridRow GetRow(int index) {
            DataGridRow dataGridRow = null;
            try {
                dataGridRow = ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                // Virtualized rows have no container until realized, so the grid updates layout,
                // scrolls an in-range item into view and asks again.
                if (dataGridRow == null) {
                    UpdateLayout();
                    if (Items.Count > index)
                        ScrollIntoView(Items[index]);
                    dataGridRow = ItemContainerGenerator?.ContainerFromIndex(index) as DataGridRow;
                }
                return dataGridRow;
            } catch {
                return dataGridRow;
            }
        }
    }
}
