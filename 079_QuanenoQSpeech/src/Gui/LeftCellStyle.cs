/*
 * Builds, in code, a WPF Style for DataGridCell that makes a cell bold, unfocusable and drawn in
 * the header colours. Its template is a Grid that shows the cell's Background around a centred
 * ContentPresenter. Each value read from Settings is fixed into its setter when the style is
 * constructed. Derived styles can reuse the protected template part and the Enabled data trigger.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// LEFT CELL スタイル: the bold, unfocusable title cells of the first column, in the header
    /// colours whether selected or not.
    /// </summary>
    internal class LeftCellStyle : Style
    {
        public LeftCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            // These cells can't take focus, so keyboard navigation passes over them.
            Setters.Add(new Setter(UIElement.FocusableProperty, false));
            Setters.Add(new Setter(Control.FontSizeProperty, Settings.FontSize));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            // A null FocusVisualStyle stops the dotted focus rectangle from being drawn.
            Setters.Add(new Setter(FrameworkElement.FocusVisualStyleProperty, null));
            // Replacing the template drops the DataGridCell's default border and selection
            // visuals, so only the Grid and the content below are drawn.
            var template = new ControlTemplate(typeof(DataGridCell))
            {
                VisualTree = GridFrameworkElementFactory
            };
            Setters.Add(new Setter(Control.TemplateProperty, template));

            // Selected and unselected cells get the same brushes, so selecting a row never
            // highlights its title cell.
            var trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = true };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);

            trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);

            // This trigger comes after the selection triggers. When two style triggers set the
            // same property the later one wins, so a disabled cell stays grey even while selected.
            trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);
        }

        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof(Grid));
                // Binding the Grid's Background to the templated cell's Background is what lets
                // the triggers' Background setters show.
                element.SetBinding(Panel.BackgroundProperty,
                    new Binding
                    {
                        Path = new PropertyPath("Background"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                element.AppendChild(ContentPresenterFrameworkElementFactory);
                return element;
            }
        }

        /// <summary>
        /// The content, centred.
        /// </summary>
        protected FrameworkElementFactory ContentPresenterFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof(ContentPresenter));
                element.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                element.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                return element;
            }
        }

        /// <summary>
        /// Greys the cell out while its row's item (a pin or an option) is disabled; a new trigger
        /// on every read, so each style gets its own.
        /// </summary>
        protected DataTrigger GenerateDataTrigger
        {
            get
            {
                // The binding reads Enabled from the row's data context. If the row item has no
                // such property, the binding fails and the trigger never applies.
                var trigger = new DataTrigger { Binding = new Binding("Enabled"), Value = false };
                trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
                return trigger;
            }
        }
    }
}
