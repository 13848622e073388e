/*
 * Styles DataGrid column headers like the general header style but makes them non-focusable. They
 * get bold 12-point centred text, a 24-unit minimum height, the settings cell background and a
 * black right and bottom line, and the text takes the disable colour when the header is disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class LeftHeaderCellStyle : Style
    {
        public LeftHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            Setters.Add(new Setter(UIElement.FocusableProperty, false));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
            // In left, top, right, bottom order, only the right and bottom edges draw, so
            // neighbouring headers share one dividing line.
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 1, 1)));

            // This uses the IsEnabled identifier inherited from UIElement, which is why a
            // DataGridCell field can drive a column header trigger.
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
