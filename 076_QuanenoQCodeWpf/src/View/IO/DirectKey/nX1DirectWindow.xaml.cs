/*
 * Handles mouse editing of a grid of IoDirectViewModel rows in a dialog. A left-button press
 * advances the pressed cell's setting with Next and records that cell. When another cell of the
 * same column becomes selected, the recorded cell's Current value is assigned to it, which lets a
 * single press be repeated down a column by extending the selection. Changes at display index 2
 * refresh the view model's I/O count, and the view model is only available once the window has
 * rendered its content.
 */
namespace Quaneno.QCode.Wpf.View.IO.DirectKey
{
    using System.Windows;
    using System.Windows.Controls;

    using Quaneno.QCode.Wpf.ViewModel.DirectKey;

    /// <summary>
    /// NX1DirectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class NX1DirectWindow : Window
    {
        public NX1DirectWindow()
        {
            this.InitializeComponent();
            // SetIOCount runs once after rendering so the count matches the loaded rows; VM stays
            // null until then, and both cell handlers assume it is set.
            this.ContentRendered += (object sender, System.EventArgs args) => {
                VM = this.DataContext as NX1DirectWindowViewModel;
                VM.SetIOCount();
            };
        }

        /// <summary>
        /// Shared between the two cell handlers: the press handler writes it and the selection
        /// handler reads it as the copy source.
        /// </summary>
        private DataGridCell MouseLeftButtonDownCell { get; set; }
        private NX1DirectWindowViewModel VM { get; set; }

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

            // Display index 2 is direction, 3 to 10 are further settings skipping 4; any other
            // column is left unchanged by a press.
            switch (dc.Column.DisplayIndex)
            {
                // Direction is the only setting whose change triggers SetIOCount.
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

            // Recording the cell here makes the selection of this same cell a no-op, because the
            // Selected handler skips when the two cells are equal.
            MouseLeftButtonDownCell = dc;
        }

        private void DataGridCell_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            var dc = sender as DataGridCell;

            // The press handler must have run at least once, and the selected cell must differ
            // from the pressed one, before anything is copied.
            if (MouseLeftButtonDownCell != null && MouseLeftButtonDownCell != dc)
            {
                if (MouseLeftButtonDownCell.Column.DisplayIndex == dc.Column.DisplayIndex)
                {
                    var _direct = dc.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;
                    var _mdirect = MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;
                    // If the pressed cell's row is not an IoDirectViewModel there is no value to
                    // copy, so nothing changes.
                    if (_mdirect == null)
                    {
                        return;
                    }
                    switch (dc.Column.DisplayIndex)
                    {
                        // Copies the already advanced value from the pressed row, and recounts
                        // only when direction is copied.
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
        /// Closes the dialog with a true result when it was shown modally.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
