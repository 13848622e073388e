/*
 * A fixed-size grid for matrix scan lines. On render, its first column takes the row-header width
 * and the rest share the remaining width in thirds. When an ObservableCollection of MatrixScanLine
 * is bound, the collection is padded to four rows. Each data column is then labelled and locked or
 * unlocked from the key count of the first line. A focus handler starts editing on cells whose
 * column has a header and cancels it otherwise.
 */
namespace Quaneno.QTone.Gui
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using Quaneno.Util;
    using Quaneno.Bin.Core.Options;
    using Quaneno.QTone.Core;

    public partial class MatrixDataGrid : DataGrid
    {
        /// <summary>
        /// Private dependency property with a two-entry default list.
        /// </summary>
        static readonly DependencyProperty RangeTextsProperty = DependencyProperty.Register("RangeTexts", typeof(List<object>), typeof(MatrixDataGrid), new PropertyMetadata(new List<object> { "OKY1", "OKY2" }));

        private List<object> RangeTexts
        {
            get { return (List<object>)GetValue(RangeTextsProperty); }
            set { SetValue(RangeTextsProperty, value); }
        }


        public MatrixDataGrid()
        {
            InitializeComponent();
            ColumnHeaderHeight = 24;
            RowHeight = 36;
            RowHeaderWidth = 40;
            AllowDrop = true;
        }

        protected void DataGridScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange > 0 && e.ExtentWidth > 100)
            {
                CancelEdit();
            }
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            RenderWidth();
            base.OnRender(drawingContext);
        }

        private void RenderWidth()
        {
            // Skipped while the grid is narrower than 2.5. Example: ActualWidth 442.5 with
            // RowHeaderWidth 40 gives each non-first column (442.5 − 2.5 − 40) / 3 ≈ 133.3.
            if (ActualWidth >= 2.5)
                for (int i = 0; i < Columns.Count; ++i)
                    Columns[i].Width = i == 0 ? RowHeaderWidth : (ActualWidth - 2.5 - RowHeaderWidth) / 3;
        }
        protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
        {
            var source = newValue as ObservableCollection<MatrixScanLine>;
            if (source != null)
            {
                // Only the first line's key count is read. An empty source leaves it at 0, so
                // every data column gets an empty header and becomes read-only.
                int currentKeyCount = 0;
                if (source.Count > 0)                    
                    foreach (var matrixScanLine in source)
                    {
                        currentKeyCount = matrixScanLine.MatrixKeys.Count;
                        break;
                    }
                while (source.Count < 4) source.Add(new MatrixScanLine(PinType.DATA, string.Empty));
                var types = new[] { PinType.TIP, PinType.RING, PinType.RING2 };
                for (int i = 0; i < Columns.Count; ++i)
                {
                    if (i != 0)
                    {
                        // Example: a key count of 2 labels columns 1 and 2 with the TIP and RING
                        // descriptions and makes them editable, while column 3 gets an empty
                        // header and is read-only.
                        Columns[i].Header = i < currentKeyCount + 1 ? types[i - 1].GetDescription() : string.Empty;
                        Columns[i].IsReadOnly = i >= currentKeyCount + 1;
                    }
                }
            }
            // Columns are configured before the base class processes the new source.
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        private void DataGridGetFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() != typeof(DataGridCell))
                return;
            var grid = sender as DataGrid;
            // An empty-string header from OnItemsSourceChanged is still non-null, so it takes the
            // BeginEdit branch.
            if (((DataGridCell)e.OriginalSource).Column.Header != null)
            {
                if (grid != null)
                    grid.BeginEdit(e);
            }
            else
            {
                if (grid != null) 
                    grid.CancelEdit();
            }
        }
    }
}
