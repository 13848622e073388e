/*
 * Styles DataGrid column headers with bold 12-point centred text in the settings font and colour,
 * a 24-unit minimum height, the settings cell background and a black line on the right and bottom
 * edges; when a header is disabled, its text switches to the settings disable colour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class GeneralHeaderCellStyle : Style
    {
        public GeneralHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
            // Thickness order is left, top, right, bottom, so only the right and bottom edges
            // draw, and neighbouring headers show a single dividing line.
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 1, 1)));
            Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));

            // DataGridCell.IsEnabledProperty is the IsEnabled identifier inherited from UIElement,
            // so this trigger applies to the column header as well.
            Trigger isEnabledTrigger = new Trigger()
            {
                Property = DataGridCell.IsEnabledProperty,
                Value = false,
            };
            isEnabledTrigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.DisableBrush));
            Triggers.Add(isEnabledTrigger);
        }
    }
}
