/*
 * An abstract DataGrid base that records the DataContext as a ViewModel and hands the same context
 * to every column on each change. It also gives subclasses helpers that return the row or cell
 * container at an index. When the container is not yet generated, the helpers scroll it into view
 * first. They return null instead of throwing. A change to RowCounter only forces a layout pass.
 */
namespace Quaneno.QTone.Gui
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Factory;

    public abstract class IDataGrid : DataGrid
    {	    
        /// <summary>
        /// Defaults to 2. Every change runs AnyChange, which calls UpdateLayout and does nothing
        /// else.
        /// </summary>
        public static DependencyProperty RowCounterProperty =
            DependencyProperty.Register("RowCounter", typeof (int), typeof (IDataGrid), new PropertyMetadata(2, AnyChange));

        /// <summary>
        /// Set only by DataContext_Changed, and null when the new DataContext is not a ViewModel,
        /// because of the as-cast.
        /// </summary>
        protected ViewModel ViewModel { get; private set; }     

        protected IDataGrid()
        {
            DataContextChanged += DataContext_Changed;
        }

        protected void DataGridScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Editing is cancelled only on downward scrolling (positive VerticalChange) while the
            // scrollable content is wider than 100.
            if (e.VerticalChange > 0 && e.ExtentWidth > 100)
            {
                CancelEdit();
            }
        }

        protected void DataContext_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            ViewModel = e.NewValue as ViewModel;
            // DataGrid columns are not in the visual tree, so they do not inherit DataContext and
            // are given it explicitly here.
            foreach (var column in Columns)
            {
                column.SetValue(DataContextProperty,e.NewValue);
            }
            UpdateLayout();
        }

        /// <summary>
        /// The property is registered on IDataGrid, so d is always a DataGrid and the cast holds.
        /// </summary>
        private static void AnyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGrid)d).UpdateLayout();
        }
        /// <summary>
        /// 除了header外行的计数器。
        /// </summary>
        public int RowCounter
        {
            get { return (int)GetValue(RowCounterProperty); }
            set { SetValue(RowCounterProperty, value); }
        }
        
        /// <summary>
        /// 通过指定的行和列获得对应的单元格。
        /// </summary>
        /// <param name="row">指定的行号，注意行号是从0开始的。</param>
        /// <param name="column">指定的列号，注意列号是从0开始的。</param>
        /// <returns>DataGridCell。</returns>
        protected DataGridCell GetCell(int row, int column)
        {
            try
            {
                //获得对应的行
                var r = GetRow(row);
                
                // GetRow yields null when no container could be generated, and there is then no
                // cell to look up.
                if (r == null) return null;

                var presenter = DependencyFactory.GetFirstChildOfTypes<DataGridCellsPresenter>(r);
                // Cells are virtualized per column as well, so a null container leads to scrolling
                // that column into view and asking again.
                DataGridCell c = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                if (c == null)
                {
                    ScrollIntoView(r, Columns[column]);
                    c = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
                }
                return c;
            }
            catch
            {
                // A missing presenter or an out-of-range column index throws, and the caller gets
                // null instead.
                return null;
            }

        }

        protected DataGridRow GetRow(int index)
        {
            DataGridRow r = null;
            try
            {
                r = ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                if (r == null)
                {
                    // A row that is virtualized away has no container, so layout is updated and
                    // the item scrolled into view to generate one before the retry.
                    UpdateLayout();
                    ScrollIntoView(Items[index]);
                    r = ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                }
                return r;
            }
            catch
            {
                // An index outside Items throws in Items[index], and the method then returns the
                // still-null r.
                return r;
            }
        }
    }
}
