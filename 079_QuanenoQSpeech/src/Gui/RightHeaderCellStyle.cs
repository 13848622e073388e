using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// RIGHT HEADER CELL
    /// </summary>
    internal class RightHeaderCellStyle : Style
    {
        /// <summary>
        /// White on white with no border, so this header looks like empty space over the right-hand
        /// columns.
        /// </summary>
        public RightHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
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
