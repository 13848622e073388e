using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Gui
{
    internal class DataGridStyle : Style
    {
        public DataGridStyle()
        {
            this.Initialization();
        }

        private void Initialization()
        {
            // TargetType is set first. All setters are added on this constructor path because WPF
            // seals a Style once it is used, and later changes throw.
            this.TargetType = typeof(DataGrid);
            this.Setters.Add(new Setter(DataGrid.HeadersVisibilityProperty, DataGridHeadersVisibility.Column));
            this.Setters.Add(new Setter(DataGrid.AutoGenerateColumnsProperty, false));
            this.Setters.Add(new Setter(DataGrid.AllowDropProperty, true));
            this.Setters.Add(new Setter(DataGrid.IsSynchronizedWithCurrentItemProperty, true));
            this.Setters.Add(new Setter(DataGrid.CanUserSortColumnsProperty, false));
            this.Setters.Add(new Setter(DataGrid.CanUserResizeRowsProperty, false));
            this.Setters.Add(new Setter(DataGrid.CanUserResizeColumnsProperty, false));
            this.Setters.Add(new Setter(DataGrid.CanUserAddRowsProperty, false));
            this.Setters.Add(new Setter(DataGrid.CanUserDeleteRowsProperty, false));
            // The setter keeps the Settings value it sees at construction, so reassigning
            // Settings.ElementFontBrush later does not change a DataGridStyle that already exists.
            this.Setters.Add(new Setter(DataGrid.FontSizeProperty, Settings.FontSize));
            this.Setters.Add(new Setter(DataGrid.ForegroundProperty, Settings.ElementFontBrush));
            this.Setters.Add(new Setter(DataGrid.FontWeightProperty, Settings.FontWeight));
            // These literals must stay double, the type of the height properties; a Setter value
            // of another type fails when the style is applied.
            this.Setters.Add(new Setter(DataGrid.ColumnHeaderHeightProperty, 20.0));
            this.Setters.Add(new Setter(DataGrid.RowHeightProperty, 20.0));
            this.Setters.Add(new Setter(DataGrid.VerticalGridLinesBrushProperty, System.Windows.Media.Brushes.Transparent));
            this.Setters.Add(new Setter(DataGrid.HorizontalGridLinesBrushProperty, System.Windows.Media.Brushes.Transparent));
            this.Setters.Add(new Setter(DataGrid.BackgroundProperty, System.Windows.Media.Brushes.White));
        }
    }
}
