/*
 * Builds a non-focusable style for the left column's header: bold 12-point centred text in the
 * shared font and colour on the shared cell background, a minimum height of 24, and black
 * one-pixel right and bottom lines.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// LEFT HEADER CELL スタイル
    /// </summary>
    internal class LeftHeaderCellStyle : Style
    {
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public LeftHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.FontWeightProperty,FontWeights.Bold));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            // Focusable is false, so the header cannot take keyboard focus, like the left column
            // cells.
            Setters.Add(new Setter(UIElement.FocusableProperty,false));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 1, 1)));
            // A disabled header overrides the foreground setter with grey parsed from an ARGB hex
            // string.
            var trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);
        }
    }
}
