/*
 * DataGrid that shows a matrix of MatrixScanLine rows with a fixed header height, row height and
 * row-header width. Every render sizes the columns to fit the current width. A new
 * ObservableCollection<MatrixScanLine> source is padded to five rows, and its first line sets how
 * many data columns get a header and stay editable. When a cell takes focus, editing starts if the
 * cell's column has a header and is cancelled otherwise.
 */
using Quaneno.QSpeech.Core;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QSpeech.Gui {
    /// <summary>
    /// Interaction logic for MatrixDataGrid.xaml
    /// </summary>
    public partial class MatrixDataGrid: DataGrid {
        public MatrixDataGrid() {
            InitializeComponent();
            ColumnHeaderHeight = 24;
            RowHeight = 36;
            RowHeaderWidth = 30;
            AllowDrop = true;
        }

        protected void DataGridScrollChanged(object sender, ScrollChangedEventArgs e) {
            if (e.VerticalChange > 0 && e.ExtentWidth > 100)
                CancelEdit();
        }

        protected override void OnRender(DrawingContext drawingContext) {
            RenderWidth();
            base.OnRender(drawingContext);
        }

        /// <summary>
        /// update the datagridcolumn width.
        /// </summary>
        private void RenderWidth() {
            // Worked example with ActualWidth 402.5 and RowHeaderWidth 30: column 0 gets 30, and
            // every other column gets (402.5 - 2.5 - 30) / 4 = 92.5, whatever the column count.
            if (ActualWidth >= 2.5) {
                for (var i = 0; i < Columns.Count; i++) {
                    Columns[i].Width = (i == 0 ? RowHeaderWidth : (ActualWidth - 2.5 - 1 * RowHeaderWidth) / 4);
                }
            }
        }

        /// <summary>
        /// min row = 5
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue) {
            if (newValue is ObservableCollection<MatrixScanLine> collection) {
                // col takes the key count of the first line only. An empty collection leaves it at
                // 0, so every data column ends up blank and read-only.
                int col = 0;
                if (collection.Count > 0) {
                    foreach (var element in collection) {
                        col = element.MatrixKeys.Count;
                        break;
                    }
                }
                // This adds empty lines to the caller's collection itself, before the base class
                // sees it.
                while (collection.Count < 5)
                    collection.Add(new MatrixScanLine(string.Empty));
                for (var i = 0; i < Columns.Count; i++) {
                    if (i != 0) {
                        // With col = 2, columns 1 and 2 become "PA0" and "PA1", and column 3 gets
                        // an empty header and is made read-only.
                        Columns[i].Header = i >= col + 1 ? string.Empty : string.Format("PA{0}", i - 1);
                        Columns[i].IsReadOnly = i >= col + 1;
                    }
                }
            }
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        /// <summary>
        /// begin editing the selected cell
        /// </summary>
        private void DataGridGotFocus(object sender, RoutedEventArgs e) {
            // The exact type check lets only DataGridCell itself through, so focus events from
            // child elements are ignored.
            if (e.OriginalSource.GetType() != typeof(DataGridCell))
                return;
            DataGrid dataGrid = (DataGrid)sender;
            // An empty-string header is not null, so blank columns still pass this check.
            if (((DataGridCell)e.OriginalSource).Column.Header != null)
                dataGrid.BeginEdit(e);
            else
                CancelEdit();
        }

        /// <summary>
        /// Private property that defaults to a two-item list.
        /// </summary>
        private static readonly DependencyProperty RangeTextsProperty = DependencyProperty.Register(
           "RangeTexts", typeof(List<object>), typeof(MatrixDataGrid), new PropertyMetadata(new List<object> { "OKY1", "OKY2" }));

        private List<object> RangeTexts {
            get { return (List<object>)GetValue(RangeTextsProperty); }
            set { SetValue(RangeTextsProperty, value); }
        }
    }
}
