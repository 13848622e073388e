/*
 * Lets the user edit IoDirectViewModel rows in a DataGrid with the mouse. A left-button press on a
 * cell advances that column's setting to its next value and remembers the cell. If a different
 * cell in the same column is selected afterwards, the remembered cell's Current value is copied
 * into it, so one press followed by extending the selection spreads a value down a column. Edits
 * at display index 2 also call SetIOCount on the window's view model, which is read from
 * DataContext after the first render, and OK ends the dialog with a true result.
 */
namespace Quaneno.QCode.Wpf.View.IO.DirectKey
{
    using System.Windows;
    using System.Windows.Controls;

    using Quaneno.QCode.Wpf.ViewModel.DirectKey.NX1;

    /// <summary>
    /// DirectWindow_NX1EF.xaml の相互作用ロジック
    /// </summary>
    public partial class DirectWindow_NX1EF : Window
    {
        public DirectWindow_NX1EF()
        {
            this.InitializeComponent();
            // The view model is captured on ContentRendered rather than right after
            // InitializeComponent, so every handler that calls VM.SetIOCount depends on this event
            // having fired first; the count is also computed once here for the initial rows.
            this.ContentRendered += (object sender, System.EventArgs args) => {
                VM = this.DataContext as DirectWindowViewModel_NX1EF;
                VM.SetIOCount();
            };
        }

        /// <summary>
        /// Set on every left-button press on a cell and read by the Selected handler as the source
        /// of copied values; it keeps pointing at the last pressed cell until the next press.
        /// </summary>
        private DataGridCell MouseLeftButtonDownCell { get; set; }
        private DirectWindowViewModel_NX1EF VM { get; set; }

        private void LocateInDataGrid(
            FrameworkElement element, DataGrid dataGrid, int column, int startRow, int endRow)
        {
            if (endRow - startRow < -1)
            {
                return;
            }
            double _left = 0.0;
            for (int i = 0; i < column; ++i)
            {
                _left += dataGrid.Columns[i].ActualWidth;
            }
            element.Margin = new Thickness(_left, dataGrid.RowHeight * (startRow + 1), 0, 0);
            element.Height = dataGrid.RowHeight * (endRow - startRow + 1);
        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var dc = sender as DataGridCell;

            var _direct = dc.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;

            // Cases use DisplayIndex, the column's current on-screen position, so the mapping
            // follows any column reordering; indexes 0, 1 and 4 and anything above 10 change
            // nothing.
            switch (dc.Column.DisplayIndex)
            {
                // Only the direction setting feeds the I/O count, so only this case refreshes it.
                case 2: _direct.Direct.Next(); VM.SetIOCount(); break;
                case 3: _direct.InputType.Next(); break;
                case 5: _direct.Trigger.Next(); break;
                case 6: _direct.ConnectType.Next(); break;
                case 7: _direct.CurrentType.Next(); break;
                case 8: _direct.Current.Next(); break;
                case 9: _direct.Initial.Next(); break;
                case 10: _direct.Busy.Next(); break;
                default: break;
            }

            // Stored after the change so that, when the pressed cell itself is selected, the
            // Selected handler sees the same cell and copies nothing.
            MouseLeftButtonDownCell = dc;
        }

        private void DataGridCell_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            var dc = sender as DataGridCell;

            if (MouseLeftButtonDownCell != null && MouseLeftButtonDownCell != dc)
            {
                // Copying happens only within one column; selecting a cell in another column
                // leaves all values as they are.
                if (MouseLeftButtonDownCell.Column.DisplayIndex == dc.Column.DisplayIndex)
                {
                    var _direct = dc.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;
                    var _mdirect = MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;
                    if (_mdirect == null)
                    {
                        return;
                    }
                    switch (dc.Column.DisplayIndex)
                    {
                        // The pressed cell was already advanced by Next, so the advanced value is
                        // the one copied into each newly selected cell of the column.
                        case 2: _direct.Direct.Current = _mdirect.Direct.Current; VM.SetIOCount(); break;
                        case 3: _direct.InputType.Current = _mdirect.InputType.Current; break;
                        case 5: _direct.Trigger.Current = _mdirect.Trigger.Current; break;
                        case 6: _direct.ConnectType.Current = _mdirect.ConnectType.Current; break;
                        case 7: _direct.CurrentType.Current = _mdirect.CurrentType.Current; break;
                        case 8: _direct.Current.Current = _mdirect.Current.Current; break;
                        case 9: _direct.Initial.Current = _mdirect.Initial.Current; break;
                        case 10: _direct.Busy.Current = _mdirect.Busy.Current; break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Setting DialogResult to true closes a window opened with ShowDialog and makes that call
        /// return true.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
