/*
 * Styles DataGrid cells with bold 12-point text in the settings font and colour, content stretched
 * across the cell and no border, then layers three triggers for the read-only, disabled and
 * selected states.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class GeneralCellStyle : Style
    {
        public GeneralCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));


            // Read-only cells get a white background, but the selection trigger later in this
            // collection still overrides it when the cell is also selected and enabled.
            Triggers.Add(new Trigger()
            {
                Property = DataGridCell.IsReadOnlyProperty,
                Value = true,
                Setters =
                {
                    new Setter(Control.BackgroundProperty, Brushes.White),
                }
            });


            // Disabled cells show the settings disable colour on white; the selection trigger
            // below requires IsEnabled to be true, so it never replaces this look.
            Triggers.Add(new Trigger()
            {
                Property = DataGridCell.IsEnabledProperty,
                Value = false,
                Setters =
                {
                    new Setter(Control.ForegroundProperty, Settings.DisableBrush),
                    new Setter(Control.BackgroundProperty, Brushes.White),
                }
            });

            // Both conditions must hold: a selected but disabled cell keeps the disabled colours
            // above, while a selected, enabled cell gets white text on the system highlight brush.
            Triggers.Add(new MultiTrigger()
            {
                Conditions =
                {
                    new Condition(DataGridCell.IsSelectedProperty, true) ,
                    new Condition(DataGridCell.IsEnabledProperty, true) ,
                },
                Setters =
                {
                    new Setter(Control.ForegroundProperty, Brushes.White),
                    new Setter(Control.BackgroundProperty, SystemColors.HighlightBrush),
                }
            });
        }
    }
}
