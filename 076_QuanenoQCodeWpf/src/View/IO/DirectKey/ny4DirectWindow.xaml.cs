/*
 * Code-behind for a DataGrid dialog whose rows are IoDirectViewModel items, reached through the
 * iDirectViewModel interface. A left-button press on a cell advances that column's setting with
 * Next and records the cell. Selecting a different cell in the same column then copies the
 * recorded cell's Current value into it, so a value can be spread down a column. Columns are
 * addressed by display index through the DirectColumns enum, and changes to direction refresh the
 * I/O count.
 */
namespace Quaneno.QCode.Wpf.View.IO.DirectKey
{
    using System.Windows;
    using System.Windows.Controls;

    using Quaneno.QCode.Wpf.ViewModel.DirectKey.NX1;
    using Quaneno.QCode.Wpf.ViewModel.DirectKey;

    /// <summary>
    /// NY4DirectWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class NY4DirectWindow : Window
    {
        public NY4DirectWindow()
        {
            this.InitializeComponent();
            this.ContentRendered += (object sender, System.EventArgs args) => {
                // Using the interface lets any view model that implements iDirectViewModel serve
                // as DataContext; _vm stays null until this handler runs on first render.
                _vm = this.DataContext as iDirectViewModel;
                _vm.SetIOCount();
            };
        }

        private DataGridCell MouseLeftButtonDownCell { get; set; }
        private iDirectViewModel _vm { get; set; }

        /// <summary>
        /// Values match display indexes 0 to 5 in declaration order, so Name is 0 and Busy is 5;
        /// reordering members changes which column each case edits.
        /// </summary>
        private enum DirectColumns
        {
            Name,
            Direction,
            /// <summary>
            /// リミット、パルス
            /// </summary>
            InputType,
            /// <summary>
            /// 立ち上り、立下り、レベル
            /// </summary>
            Trigger,
            /// <summary>
            /// 初期化
            /// </summary>
            Initial,
            /// <summary>
            /// 操作禁止、運転禁止
            /// </summary>
            Busy
        };
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var dc = sender as DataGridCell;
            // Returns before anything is recorded when the sender is not a DataGridCell, so
            // MouseLeftButtonDownCell keeps its previous cell.
            if (dc == null)
                return;

            var _direct = dc.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;

            // DisplayIndex is cast straight to the enum; an index above 5 matches no member and
            // falls to the default case.
            switch ((DirectColumns)dc.Column.DisplayIndex)
            {
                // Name, at index 0, has no case and cannot be edited here; only direction
                // refreshes the count.
                case DirectColumns.Direction: _direct.Direct.Next(); _vm.SetIOCount(); break;
                case DirectColumns.InputType: _direct.InputType.Next(); break;
                case DirectColumns.Trigger: _direct.Trigger.Next(); break;
                case DirectColumns.Initial: _direct.Initial.Next(); break;
                case DirectColumns.Busy: _direct.Busy.Next(); break;
                default: break;
            }

            // Recorded after the change so that selecting this same cell copies nothing.
            MouseLeftButtonDownCell = dc;
        }

        private void DataGridCell_Selected(object sender, System.Windows.RoutedEventArgs e)
        {
            var dc = sender as DataGridCell;

            // Copies only when an earlier press exists, the selected cell differs from it and both
            // cells share a display index.
            if (MouseLeftButtonDownCell != null && MouseLeftButtonDownCell != dc)
            {
                if (MouseLeftButtonDownCell.Column.DisplayIndex == dc.Column.DisplayIndex)
                {
                    var _direct = dc.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel;

                    // These numeric cases equal the DirectColumns values: 1 Direction, 2
                    // InputType, 3 Trigger, 4 Initial and 5 Busy.
                    switch (dc.Column.DisplayIndex)
                    {
                        // Each case reads the pressed row's value again through a cast and assigns
                        // it to the selected row's same setting.
                        case 1: _direct.Direct.Current = (MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel).Direct.Current; _vm.SetIOCount(); break;
                        case 2: _direct.InputType.Current = (MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel).InputType.Current; break;
                        case 3: _direct.Trigger.Current = (MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel).Trigger.Current; break;
                        case 4: _direct.Initial.Current = (MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel).Initial.Current; break;
                        case 5: _direct.Busy.Current = (MouseLeftButtonDownCell.DataContext as Quaneno.QCode.Wpf.ViewModel.DirectKey.IoDirectViewModel).Busy.Current; break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the dialog result true, which closes a window shown with ShowDialog.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

    }
}
