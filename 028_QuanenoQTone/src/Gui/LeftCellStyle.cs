/*
 * Builds a style for left-column cells that cannot take focus and show centred bold content on the
 * shared cell background. The template is a borderless Grid bound to the cell's Background,
 * holding a centred ContentPresenter, so these cells draw no grid lines of their own. Triggers pin
 * background and foreground for both selection states, and a final trigger greys the text when
 * disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.QTone.Factory;

namespace Quaneno.QTone.Gui
{
    /// <summary>
    /// LEFT CELL スタイル
    /// </summary>
    internal class LeftCellStyle : Style
    {
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public LeftCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            // Focusable false keeps these cells from ever receiving keyboard focus.
            Setters.Add(new Setter(UIElement.FocusableProperty, false));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(DataGridCell.FocusVisualStyleProperty, null));
            var template = new ControlTemplate(typeof(DataGridCell))
            {
                VisualTree = GridFrameworkElementFactory
            };
            Setters.Add(new Setter(Control.TemplateProperty, template));
            
            // Selected and unselected triggers set identical brushes, so DataGrid selection never
            // recolours this column.
            var trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = true };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);
            
            trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);
            // Because this trigger comes after the selection triggers, it wins for Foreground when
            // both match, so a disabled cell shows grey.
            trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty,
                new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);
        }

        /// <summary>
        /// ELEMENT
        /// </summary>
        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof (Grid));
                // The cell's Background reaches the Grid through a TemplatedParent binding, so the
                // trigger brushes above are what paint the cell.
                element.SetBinding(Border.BackgroundProperty,
                    new Binding
                    {
                        Path = new PropertyPath("Background"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                element.AppendChild(ContentPresenterFrameworkElementFactory);
                return element;
            }
        }

        /// <summary>
        /// ContentPresenterElement
        /// </summary>
        protected FrameworkElementFactory ContentPresenterFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof(ContentPresenter));
                element.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
                element.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch);
                return element;
            }
        }
    }
}
