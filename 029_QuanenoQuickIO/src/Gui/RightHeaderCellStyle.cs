/*
 * Styles DataGrid column headers as blank white areas, with white text on a white background, no
 * border, bold 12-point settings font and left alignment. They keep the same 24-unit minimum
 * height as the other header styles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class RightHeaderCellStyle : Style
    {
        public RightHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
            // White text on the white background leaves any header text invisible, although it
            // still takes up space.
            Setters.Add(new Setter(Control.ForegroundProperty, Brushes.White));
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Left));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.White));
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
            Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
        }
    }
}
