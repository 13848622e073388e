/*
 * Builds a style that renders right-side cells as blank white space: white text, border and
 * background, zero border thickness, and neither focus nor tab stop.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// 右側のCELL STYLE
    /// </summary>
    internal class RightCellStyle : Style
    {
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public RightCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(UIElement.FocusableProperty, false));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.ForegroundProperty, Brushes.White));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.White));
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
            Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            Setters.Add(new Setter(Control.IsTabStopProperty, false));
            // The template is a bare Grid with no ContentPresenter, so the cell's value is never
            // drawn whatever its foreground.
            var template = new ControlTemplate(typeof (DataGridCell))
            {
                VisualTree = GridFrameworkElementFactory
            };
            Setters.Add(new Setter(Control.TemplateProperty, template));
        }

        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof (Grid));
                // Background is fixed white here rather than bound to the cell, so Background
                // setters do not show; the -1 right and bottom margin extends the Grid one pixel
                // past the cell edge.
                element.SetValue(Panel.BackgroundProperty, Brushes.White);
                element.SetValue(FrameworkElement.MarginProperty , new Thickness(0,0,-1,-1));
                return element;
            }
        }
    }
}
