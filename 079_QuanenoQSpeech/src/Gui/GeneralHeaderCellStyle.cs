using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// 汎用 ROW HEADER CELL スタイル
    /// </summary>
    internal class GeneralHeaderCellStyle : Style
    {
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public GeneralHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            // A 24-unit minimum height keeps headers the same height as the other header styles
            // here.
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
            // Right and bottom lines only, as with the general cell border, so neighbouring
            // headers don't draw double lines.
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0, 0, 1, 1)));
            Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            var trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);
        }
    }
}
