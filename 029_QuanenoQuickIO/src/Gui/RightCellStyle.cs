/*
 * Turns DataGrid cells into blank white filler: text, border and background are all white, the
 * cell takes neither focus nor tab stops, and the template draws only a white Grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class RightCellStyle : Style
    {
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

            // The template holds no ContentPresenter, so the cell's content is never rendered;
            // only the white Grid shows.
            ControlTemplate TamplateKey = new ControlTemplate(typeof(DataGridCell))
            {
                VisualTree = GridFrameworkElementFactory,
            };
            Setters.Add(new Setter(Control.TemplateProperty, TamplateKey));
        }

        /// <summary>
        /// The Grid's background is set directly rather than bound, so the Background setter in the
        /// constructor has no visible effect through this template.
        /// </summary>
        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
                grid.SetValue(Panel.BackgroundProperty, Brushes.White);
                // Negative right and bottom margins let the white Grid extend one unit beyond the
                // cell's right and bottom edges.
                grid.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, -1, -1));
                return grid;
            }
        }
    }
}
