/*
 * Builds a WPF Style for DataGridCell that makes cells unfocusable and skipped by Tab. The cells
 * are bold and centered, use the Settings font size and family, have no border thickness, and are
 * white in foreground, border and background. It also replaces the cell's control template with
 * the visual tree built by GridFrameworkElementFactory.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.SpiEncoder.Gui
{
    internal class RightCellStyle : System.Windows.Style
    {
        public RightCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(DataGridCell.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(DataGridCell.FocusableProperty, false));
            Setters.Add(new Setter(DataGridCell.FontSizeProperty, Settings.FontSize));
            Setters.Add(new Setter(DataGridCell.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(DataGridCell.ForegroundProperty, System.Windows.Media.Brushes.White));
            Setters.Add(new Setter(DataGridCell.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(DataGridCell.BorderBrushProperty, System.Windows.Media.Brushes.White));
            Setters.Add(new Setter(DataGridCell.BorderThicknessProperty, new Thickness(0)));
            Setters.Add(new Setter(DataGridCell.BackgroundProperty, System.Windows.Media.Brushes.White));
            Setters.Add(new Setter(DataGridCell.IsTabStopProperty, false));

            // The template's visual tree is the single Grid from GridFrameworkElementFactory, with
            // no child elements added to it.
            ControlTemplate cellTemplate = new ControlTemplate(typeof(DataGridCell))
            {
                VisualTree = GridFrameworkElementFactory,
            };

            Setters.Add(new Setter(DataGridCell.TemplateProperty, cellTemplate));
        }

        /// <summary>
        /// Each read builds a new factory: a white Grid whose margin of -1 on the right and bottom
        /// makes it extend one unit past the cell's right and bottom edges, overlapping
        /// neighbouring cells.
        /// </summary>
        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                var gridFEF = new FrameworkElementFactory(typeof(Grid));

                gridFEF.SetValue(Grid.BackgroundProperty, System.Windows.Media.Brushes.White);
                gridFEF.SetValue(Grid.MarginProperty, new Thickness(0, 0, -1, -1));

                return gridFEF;
            }
        }
    }
}
