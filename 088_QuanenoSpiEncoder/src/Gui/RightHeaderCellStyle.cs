/*
 * Builds a WPF Style for DataGrid column headers: at least 24 units high, left-aligned, with font
 * weight, size and family from Settings, a white foreground, border and background, and zero
 * border thickness.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Gui
{
    internal class RightHeaderCellStyle : System.Windows.Style
    {
        public RightHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);

            // 24.0 is written as a double because MinHeight is a double property; an int value in
            // a Setter fails when the style is applied.
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.MinHeightProperty, 24.0));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.ForegroundProperty, System.Windows.Media.Brushes.White));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.FontWeightProperty, Settings.FontWeight));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.FontSizeProperty, Settings.FontSize));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.HorizontalContentAlignmentProperty, System.Windows.HorizontalAlignment.Left));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.FontFamilyProperty, Settings.FontFamily));
            // With BorderThickness set to 0, this white border brush draws nothing; it only
            // matters if the thickness setter is changed.
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.BorderBrushProperty, System.Windows.Media.Brushes.White));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.BorderThicknessProperty, new System.Windows.Thickness(0)));
            Setters.Add(new System.Windows.Setter(DataGridColumnHeader.BackgroundProperty, System.Windows.Media.Brushes.White));
        }
    }
}
