using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Factory;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    ///  汎用 CELL スタイル
    /// </summary>
    internal class GeneralCellStyle : Style
    {
        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public GeneralCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            // Turns off the default dashed focus rectangle; the dotted DrawingBrush border below
            // marks the focused or selected cell instead.
            Setters.Add(new Setter(FrameworkElement.FocusVisualStyleProperty, null));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            // Outer grid-line border, then an inner border bound to the cell's own brush,
            // thickness and background, then a grid holding the content. Triggers change the cell
            // properties and reach the visuals through these bindings.
            var template = new ControlTemplate(typeof(DataGridCell))
            {
                VisualTree = ExternalBorderFrameworkElementFactory
            };
            Setters.Add(new Setter(Control.TemplateProperty, template));
            var trigger = new Trigger { Property = DataGridCell.IsReadOnlyProperty, Value = true };
            // Read-only cells keep the same white background, so they look like editable ones.
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            Triggers.Add(trigger);
            trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);
            trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = true };
            // Selection and focus each draw the same 1px dotted frame, so a cell that is both
            // shows one frame.
            trigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(1)));
            trigger.Setters.Add(new Setter(Control.BorderBrushProperty, DrawingBrush));
            Triggers.Add(trigger);
            trigger = new Trigger { Property = UIElement.IsFocusedProperty, Value = true };
            trigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(1)));
            trigger.Setters.Add(new Setter(Control.BorderBrushProperty, DrawingBrush));
            Triggers.Add(trigger);
        }

        /// <summary>
        /// 外枠
        /// </summary>
        private FrameworkElementFactory ExternalBorderFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof(Border));
                element.SetValue(Border.BorderBrushProperty,
                    new SolidColorBrush(GuiFactory.StringToColor("#FFC0C0C0")));
                // Only the right and bottom lines are drawn, and the -1 margins push them under
                // the next cell. Neighbouring cells then share a single 1px line instead of a 2px
                // double line.
                element.SetValue(Border.BorderThicknessProperty, new Thickness(0, 0, 1, 1));
                element.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, -1, -1));
                element.AppendChild(InternalBorderFrameworkElementFactory);
                return element;
            }
        }

        /// <summary>
        /// 内側 BORDER
        /// </summary>
        protected FrameworkElementFactory InternalBorderFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof(Border));
                element.SetValue(Border.BorderBrushProperty,
                    new Binding
                    {
                        Path = new PropertyPath("BorderBrush"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                element.SetValue(Border.BorderThicknessProperty,
                    new Binding
                    {
                        Path = new PropertyPath("BorderThickness"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                element.SetValue(Border.BackgroundProperty,
                    new Binding
                    {
                        Path = new PropertyPath("Background"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                element.AppendChild(GridFrameworkElementFactory);
                return element;
            }
        }

        /// <summary>
        /// GRID
        /// </summary>
        protected FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                var element = new FrameworkElementFactory(typeof(Grid));
                // The grid follows HorizontalContentAlignment, which this style sets to Stretch,
                // so the content fills the cell width by default.
                element.SetValue(FrameworkElement.HorizontalAlignmentProperty,
                    new Binding
                    {
                        Path = new PropertyPath("HorizontalContentAlignment"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                element.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
                return element;
            }
        }

        /// <summary>
        /// CELLと同じサイズのBRUSH
        /// </summary>
        private DrawingBrush DrawingBrush
        {
            // A new brush is built on each read, so the selection and focus triggers each get
            // their own instance.
            get
            {
                DrawingBrush drawingBrush = new DrawingBrush();
                GeometryDrawing geo = new GeometryDrawing();
                Pen pen = new Pen
                {
                    Brush = Brushes.Black,
                    Thickness = 1,
                    DashStyle = new DashStyle(new double[] { 0, 3 }, 0)
                };
                RectangleGeometry rectGeo = new RectangleGeometry();
                MultiBinding rectMultiBinding = new MultiBinding();
                rectMultiBinding.Converter = new RectConvertor();
                // The -1 parameter goes to RectConvertor along with the cell's ActualWidth and
                // ActualHeight, so the rectangle tracks the cell's size as it changes.
                rectMultiBinding.ConverterParameter = -1;
                rectMultiBinding.Bindings.Add(new Binding("ActualWidth")
                {
                    RelativeSource = new RelativeSource { AncestorType = typeof(DataGridCell) }
                });
                rectMultiBinding.Bindings.Add(new Binding("ActualHeight")
                {
                    RelativeSource = new RelativeSource { AncestorType = typeof(DataGridCell) }
                });
                BindingOperations.SetBinding(rectGeo, RectangleGeometry.RectProperty,
                    rectMultiBinding);
                geo.Geometry = rectGeo;
                geo.Pen = pen;
                drawingBrush.Drawing = geo;

                return drawingBrush;
            }
        }
    }
}
