/*
 * Styles bold, non-focusable DataGrid cells and replaces their template with a Grid that paints
 * the cell's Background behind a centred ContentPresenter. Because the template reads Background
 * through a TemplatedParent binding, the triggers below change the visible colour just by setting
 * Background. The selected-and-enabled background comes from the virtual CellBackgroundBrush, so a
 * subclass can restyle selection while unselected cells keep Settings.CellBackgroundBrush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Quaneno.Quick_IO.Gui
{
    internal class LeftCellStyle : Style
    {
        /// <summary>
        /// The constructor reads this while it builds the selection trigger, so an override takes
        /// effect even though the subclass constructor has not run yet; for the same reason, an
        /// override must not rely on anything set in a subclass constructor body.
        /// </summary>
        protected virtual LinearGradientBrush CellBackgroundBrush
        {
            get { return Settings.CellBackgroundBrush; }
        }

        public LeftCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(UIElement.FocusableProperty, false));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(FrameworkElement.FocusVisualStyleProperty, null));

        

            ControlTemplate TamplateKey = new ControlTemplate(typeof(DataGridCell))
            {
                VisualTree = GridFrameworkElementFactory,
            };

            Setters.Add(new Setter(Control.TemplateProperty, TamplateKey));

            var multiTrigger = new MultiTrigger()
            {
                Conditions =
                {
                    new Condition(DataGridCell.IsSelectedProperty, true),
                    new Condition(DataGridCell.IsEnabledProperty, true)
                }
            };
            multiTrigger.Setters.Add(new Setter(Control.BackgroundProperty, CellBackgroundBrush));
            multiTrigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(multiTrigger);

            // Applies to every unselected cell, enabled or not, and resets both background and
            // foreground to the settings defaults.
            var trigger = new Trigger()
            {
                Property = DataGridCell.IsSelectedProperty,
                Value = false,
            };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);

            // This trigger is added last, so for an unselected, disabled cell the disable colour
            // wins over the foreground set by the trigger before it.
            trigger = new Trigger()
            {
                Property = DataGridCell.IsEnabledProperty,
                Value = false,
            };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.DisableBrush));
            Triggers.Add(trigger);
        }

        /// <summary>
        /// Each read builds a new factory tree; the Background binding lets backgrounds set by the
        /// triggers show through the custom template.
        /// </summary>
        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
                grid.SetBinding(Control.BackgroundProperty, new Binding("Background")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                });
                grid.AppendChild(ContentPresenterFrameworkElementFactory);
                return grid;
            }
        }

        /// <summary>
        /// The presenter is centred horizontally and stretched vertically, and because the template
        /// never reads HorizontalContentAlignment, content sits in the middle of the column.
        /// </summary>
        protected FrameworkElementFactory ContentPresenterFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory ContentPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
                ContentPresenter.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                ContentPresenter.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);
                return ContentPresenter;
            }
        }
    }
}
