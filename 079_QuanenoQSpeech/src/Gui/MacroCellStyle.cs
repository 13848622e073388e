/*
 * Builds the WPF styles for DataGrid cells and column headers, with grid lines drawn as Path
 * shapes inside each templated cell or header rather than as border thickness. Each style
 * constructor builds its template once by reading factory properties, and each read creates a
 * fresh FrameworkElementFactory tree. Derived classes override the virtual path properties to
 * change a single line. Each path's Data comes from a MultiBinding over the owning cell's or
 * header's ActualWidth and ActualHeight. That binding goes through a nested converter, which fills
 * a path-markup format string with those two sizes and parses the result into a Geometry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Core;

namespace Quaneno.QSpeech.Gui
{
    /// <summary>
    /// Plain bold, centred column-header style, with its colours and font taken from Settings; the
    /// bottom and right edges come from BorderThickness rather than a drawn path.
    /// </summary>
    class LeftHeaderCellStyle : Style
    {
        public LeftHeaderCellStyle()
        {
            TargetType = typeof(DataGridColumnHeader);

            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(FrameworkElement.MinHeightProperty, 24.0));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            Setters.Add(new Setter(DataGridColumnHeader.FocusableProperty, false));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Black));
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0,0,1.0,1.0)));
            // When the header is disabled, the foreground switches to a fixed brush; the setters
            // above still supply every other value.
            Trigger trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);

        }
    }

    /// <summary>
    /// Left-column cell whose template draws a vertical rule at the right edge; the triggers it
    /// inherits from LeftCellStyle stay in place, and one more from GenerateDataTrigger is
    /// appended.
    /// </summary>
    class PinsLeftCellStyle : LeftCellStyle
    {
        public PinsLeftCellStyle()
        {
            // The template replaces the base cell template, so the content presenter appended
            // below is the only place the cell's content appears.
            ControlTemplate template = new ControlTemplate(typeof(DataGridCell)) { VisualTree = GridFrameworkElementFactor };
            Setters.Add(new Setter(Control.TemplateProperty, template));
            Triggers.Add(GenerateDataTrigger);
        }
        private FrameworkElementFactory GridFrameworkElementFactor
        {
            get
            {
                // The Grid's background is bound to the cell's own Background, so triggers that
                // change the cell Background show through this template.
                FrameworkElementFactory border = new FrameworkElementFactory(typeof(Grid));
                border.SetBinding(Border.BackgroundProperty,
                    new Binding
                    {
                        Path = new PropertyPath("Background"),
                        RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent)
                    });
                // Children render in order, so the canvas holding the rule sits beneath the
                // content presenter.
                border.AppendChild(CanvasFrameworkElementFactor);
                border.AppendChild(ContentPresenterFrameworkElementFactory);
                return border;
            }
        }
        private FrameworkElementFactory CanvasFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory canvas = new FrameworkElementFactory(typeof(Canvas));
                canvas.AppendChild(RightPathFrameworkElementFactor);
                return canvas;
            }
        }
        /// <summary>
        /// Vertical line from the top of the cell to the bottom, placed near the right edge; the
        /// format "M{0},0 V {1}" puts the adjusted width in the move and the adjusted height in the
        /// vertical segment.
        /// </summary>
        protected virtual FrameworkElementFactory RightPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.StrokeProperty, Settings.TitleFontBrush);
                path.SetValue(Path.StrokeThicknessProperty, 2.0);
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M{0},0 V {1}"
                };
                // The width reaches the format through LengthSubToLengthConverter with parameter
                // -1.0 before it becomes {0}.
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    Converter = new LengthSubToLengthConverter(),
                    ConverterParameter = -1.0,
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridCell)
                    }
                });
                // The height parameter depends on the operating system's major version: 1.0 when
                // it is 5 or lower, otherwise 0.0.
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    Converter = new LengthSubToLengthConverter(),
                    ConverterParameter = Environment.OSVersion.Version.Major <= 5 ? 1.0 : 0.0,
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridCell)
                    }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
        /// <summary>
        /// Turns the two bound sizes into a Geometry; the base class receives 2 and a one-point
        /// geometry, and DefaultValue is returned on any rejected input.
        /// </summary>
        protected class LengthToPathDataStringConverter : IMultiValueConverters
        {
            //primary width,primary height
            public LengthToPathDataStringConverter()
                : base(2,Geometry.Parse("M0,0"))
            {

            }
            public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Values that VerifyValues rejects, such as those seen before layout, give the
                // default geometry instead of an exception.
                if (!VerifyValues(values))
                {
                    return DefaultValue;
                }
                var formatStr = parameter as string;
                // Both values are cast straight to double, so each binding must yield a boxed
                // double.
                var valueWidth = (double)values[0];
                var valueHeight = (double)values[1];
                // The format string comes from ConverterParameter; without a string parameter the
                // default geometry is returned.
                if (formatStr == null) { return DefaultValue; }

                // InvariantCulture keeps the decimal point in fractional sizes: 23.5 stays "23.5"
                // rather than becoming "23,5", which path markup would misread as two numbers.
                return Geometry.Parse(string.Format(System.Globalization.CultureInfo.InvariantCulture, formatStr, valueWidth, valueHeight));
            }
        }
    }

    /// <summary>
    /// Selection-aware variant of the left pin cell: it clears every inherited trigger and rebuilds
    /// the list in a fixed order.
    /// </summary>
    internal class PinsLeftCellMouseStyle : PinsLeftCellStyle
    {
        /// <summary>
        /// A single static brush shared by all instances, running vertically from the top of the
        /// cell to the bottom.
        /// </summary>
        private static readonly LinearGradientBrush CellBackgroundBrush = new LinearGradientBrush(
            new GradientStopCollection() { new GradientStop(Colors.White, 0), new GradientStop(Colors.Yellow, 1) }, new Point(0.5, 0), new Point(0.5, 1));
        public PinsLeftCellMouseStyle()
        {
            // Removes the triggers added by both base constructors, including the earlier data
            // trigger, so none is applied twice.
            Triggers.Clear();
            Trigger trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = true };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);

            // An explicit unselected trigger restores the Settings background once the selection
            // is cleared.
            trigger = new Trigger { Property = DataGridCell.IsSelectedProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.BackgroundProperty, Settings.CellBackgroundBrush));
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, Settings.ElementFontBrush));
            Triggers.Add(trigger);


            // Added after the selection triggers because, when several triggers set Foreground,
            // the later one in the collection wins; a disabled cell therefore uses this brush even
            // while selected.
            trigger = new Trigger { Property = UIElement.IsEnabledProperty, Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF"))));
            Triggers.Add(trigger);

            // Added last again, so it takes precedence over all the triggers above for any
            // property it sets.
            Triggers.Add(GenerateDataTrigger);
        }
    }

    /// <summary>
    /// Same as the general pin cell, except that its bottom line starts 2 units to the left of the
    /// cell and uses the title brush.
    /// </summary>
    internal class PinsRightDownCellStyle : PinsGeneralCellStyle
    {
        /// <summary>
        /// The base constructor reads this property through virtual dispatch before this class's
        /// constructor body runs, so the override must not depend on instance fields of this class.
        /// </summary>
        protected override FrameworkElementFactory DownPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.StrokeProperty, Settings.TitleFontBrush);
                path.SetValue(Path.StrokeThicknessProperty, 2.0);
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M-2,{1} H {0}"
                };
                // Neither binding uses a converter here, so the raw sizes go straight into the
                // format.
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridCell)
                    }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    RelativeSource = new RelativeSource { AncestorType = typeof(DataGridCell) }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
    }

    /// <summary>
    /// General pin cell whose template overlays a bottom line and a right-edge line on the content
    /// border supplied by GeneralCellStyle.
    /// </summary>
    internal class PinsGeneralCellStyle : GeneralCellStyle
    {
        public PinsGeneralCellStyle()
        {
            ControlTemplate template = new ControlTemplate(typeof(DataGridCell)) { VisualTree = GridFrameworkElementFactor };
            Setters.Add(new Setter(Control.TemplateProperty, template));
        }
        private FrameworkElementFactory GridFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory border = new FrameworkElementFactory(typeof(Grid));

                // The canvas comes first, so the lines render behind the inner border.
                border.AppendChild(CanvasFrameworkElementFactor);
                border.AppendChild(InternalBorderFrameworkElementFactory);
                return border;
            }
        }
        private FrameworkElementFactory CanvasFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory canvas = new FrameworkElementFactory(typeof(Canvas));

                // The down path is appended before the right path, so the right line is painted
                // over it where they meet at the corner.
                canvas.AppendChild(DownPathFrameworkElementFactor);
                canvas.AppendChild(RightPathFrameworkElementFactor);
                return canvas;
            }
        }
        /// <summary>
        /// Identical to the right rule in PinsLeftCellStyle; it is redeclared here because that
        /// class is not an ancestor.
        /// </summary>
        protected virtual FrameworkElementFactory RightPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.StrokeProperty, Settings.TitleFontBrush);
                path.SetValue(Path.StrokeThicknessProperty, 2.0);
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M{0},0 V {1}"
                };
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    Converter = new LengthSubToLengthConverter(),
                    ConverterParameter = -1.0,
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridCell)
                    }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    Converter = new LengthSubToLengthConverter(),
                    ConverterParameter = Environment.OSVersion.Version.Major <= 5 ? 1.0 : 0.0,
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridCell)
                    }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
        /// <summary>
        /// Bottom line using a fixed stroke brush; "M0,{1} H {0}" runs from x=0 to the full width
        /// at the adjusted height.
        /// </summary>
        protected virtual FrameworkElementFactory DownPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.StrokeProperty, new SolidColorBrush(GuiFactory.StringToColor("#FFAFAFAF")));
                path.SetValue(Path.StrokeThicknessProperty, 2.0);
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M0,{1} H {0}"
                };
                // The width has no converter, so the line spans the whole cell width.
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridCell)
                    }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    Converter = new LengthSubToLengthConverter(),
                    ConverterParameter = Environment.OSVersion.Version.Major <= 5 ? 1.0 : 0.0,
                    RelativeSource = new RelativeSource { AncestorType = typeof(DataGridCell) }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
        /// <summary>
        /// Nested copy of the path converter, shared with PinsRightDownCellStyle through
        /// inheritance.
        /// </summary>
        protected class LengthToPathDataStringConverter : IMultiValueConverters
        {
            //primary width,primary height
            public LengthToPathDataStringConverter()
                : base(2,Geometry.Parse("M0,0"))
            {
            }
            public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (!VerifyValues(values))
                {
                    return DefaultValue;
                }
                var formatStr = parameter as string;
                var valueWidth = (double)values[0];
                var valueHeight = (double)values[1];
                if (formatStr == null) { return DefaultValue; }

                return Geometry.Parse(string.Format(System.Globalization.CultureInfo.InvariantCulture, formatStr, valueWidth, valueHeight));
            }
        }
    }

    /// <summary>
    /// Bold header with a 2-unit top band and a right-edge strip, both drawn as filled paths; its
    /// content sits in the middle row of a three-row grid.
    /// </summary>
    class PinsGeneralHeaderCellStyle:GeneralHeaderCellStyle
    {
        public PinsGeneralHeaderCellStyle()
        {
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(Control.ForegroundProperty, Settings.TitleFontBrush)); 
            Setters.Add(new Setter(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center));
            // Template for DataGridColumnHeader, so the paths below look up their sizes from the
            // header rather than from a cell.
            ControlTemplate template = new ControlTemplate(typeof(DataGridColumnHeader)) { VisualTree = GridFrameworkElementFactor };
            Setters.Add(new Setter(Control.TemplateProperty, template));
        }

        /// <summary>
        /// The grid is created with no row definitions because FrameworkElementFactory cannot add
        /// them; AddHeaderRows creates them at load time.
        /// </summary>
        private FrameworkElementFactory GridFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory border = new FrameworkElementFactory(typeof(Grid));

                // The header's rows are added to the Grid when it is loaded.
                border.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(AddHeaderRows));
                
                // The canvas has no Grid.Row set, so it stays in row 0 and its paths are
                // positioned from the top-left corner of the header.
                border.AppendChild(CanvasFrameworkElementFactor);
                border.AppendChild(ContentPresenterFrameworkElementFactory);
                return border;
            }
        }
        private FrameworkElementFactory CanvasFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory canvas = new FrameworkElementFactory(typeof(Canvas));
                canvas.AppendChild(RightPathFrameworkElementFactor);
                canvas.AppendChild(TopPathFrameworkElementFactor);
                return canvas;
            }
        }

        /// <summary>
        /// Filled band whose outline "M0,0 H {0} V 2 H 0" spans the header width and is 2 units
        /// high; for a width of 80 the band runs from x=0 to x=80 between y=0 and y=2.
        /// </summary>
        protected virtual FrameworkElementFactory TopPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.FillProperty, Settings.TitleFontBrush);
                path.SetValue(Path.StretchProperty, Stretch.Fill);
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M0,0 H {0} V 2 H 0"
                };
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridColumnHeader)
                    }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridColumnHeader)
                    }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
        /// <summary>
        /// Filled 1-unit strip at the right edge: for width 80 and height 24 the outline goes
        /// (0,0), (80,0), (79,0), (79,24), (80,24), (80,0), enclosing only x=79 to 80.
        /// </summary>
        protected virtual FrameworkElementFactory RightPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.FillProperty, Brushes.Black);
                path.SetValue(Path.StretchProperty, Stretch.Fill);
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M 0,0 H {0} h -1 V {1} h 1 V 0"
                };
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridColumnHeader)
                    }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridColumnHeader)
                    }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }

        /// <summary>
        /// Loaded can fire more than once for the same element, so the row-count check keeps the
        /// three rows from being added again; any non-Grid sender is ignored.
        /// </summary>
        private static void AddHeaderRows(object sender, RoutedEventArgs e)
        {
            Grid grid = sender as Grid;
            if (grid == null || grid.RowDefinitions.Count > 0) { return; }
            // Rows of 2, star and 2 units reserve bands above and below the content, which goes
            // into the star row.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2.0) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.0, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2.0) });
        }

        /// <summary>
        /// Places the header content in the star row and aligns it by the header's content
        /// alignment; VerticalContentAlignment is set to Center in the constructor above.
        /// </summary>
        protected FrameworkElementFactory ContentPresenterFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory element = new FrameworkElementFactory(typeof(ContentPresenter));
                element.SetValue(Grid.RowProperty, 1);                
                element.SetBinding(FrameworkElement.HorizontalAlignmentProperty,
                    new Binding { Path = new PropertyPath("HorizontalContentAlignment"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });
                element.SetBinding(FrameworkElement.VerticalAlignmentProperty,
                    new Binding { Path = new PropertyPath("VerticalContentAlignment"), RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent) });

                return element;
            }
        }


        /// <summary>
        /// Third nested copy of the converter; PinsRightHeaderCellStyle and PinsLeftHeaderCellStyle
        /// use this one through inheritance.
        /// </summary>
        protected class LengthToPathDataStringConverter : IMultiValueConverters
        {
            //primary width,primary height
            public LengthToPathDataStringConverter()
                : base(2,Geometry.Parse("M0,0"))
            {
            }
            public override object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (!VerifyValues(values))
                {
                    return DefaultValue;
                }
                var formatStr = parameter as string;
                var valueWidth = (double)values[0];
                var valueHeight = (double)values[1];
                if (formatStr == null) { return DefaultValue; }

                return Geometry.Parse(string.Format(System.Globalization.CultureInfo.InvariantCulture, formatStr, valueWidth, valueHeight));
            }
        }
    }

    /// <summary>
    /// Header style with the right strip from PinsRightHeaderCellStyle and no visible top band.
    /// </summary>
    class PinsLeftHeaderCellStyle : PinsRightHeaderCellStyle
    {
       
        /// <summary>
        /// Returns a Path with a transparent fill and no Data in place of the top band, keeping the
        /// canvas's two-child layout unchanged.
        /// </summary>
        protected override FrameworkElementFactory TopPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.FillProperty, Brushes.Transparent);
                return path;
            }
        }
    }
    /// <summary>
    /// Header style whose right strip is 2 units wide, uses the title brush and extends one unit
    /// below the header.
    /// </summary>
    class PinsRightHeaderCellStyle:PinsGeneralHeaderCellStyle
    {
        protected override FrameworkElementFactory RightPathFrameworkElementFactor
        {
            get
            {
                FrameworkElementFactory path = new FrameworkElementFactory(typeof(Path));
                path.SetValue(Path.FillProperty, Settings.TitleFontBrush);
                path.SetValue(Path.StretchProperty, Stretch.Fill);
                // For width 80 and height 24 the outline goes (0,0), (80,0), (78,0), (78,24),
                // (78,25), (80,25), (80,0), enclosing x=78 to 80 and y=0 to about 25.
                MultiBinding binding = new MultiBinding
                {
                    Converter = new LengthToPathDataStringConverter(),
                    ConverterParameter = "M 0,0 H {0} h -2 V {1} v 1 h 2 V 0"
                };
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualWidth"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridColumnHeader)
                    }
                });
                binding.Bindings.Add(new Binding
                {
                    Path = new PropertyPath("ActualHeight"),
                    RelativeSource = new RelativeSource
                    {
                        AncestorType = typeof(DataGridColumnHeader)
                    }
                });
                path.SetBinding(Path.DataProperty, binding);
                return path;
            }
        }
    }
    /// <summary>
    /// Right-hand cell style with white text, background and border, a zero border thickness, and
    /// no focus or tab stop.
    /// </summary>
    class RightCellStyle : Style
    {
        public RightCellStyle()
        {
            TargetType = typeof(DataGridCell);
            Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            Setters.Add(new Setter(DataGridCell.FocusableProperty, false));
            Setters.Add(new Setter(Control.FontSizeProperty, 12.0));
            Setters.Add(new Setter(Control.FontFamilyProperty, Settings.FontFamily));
            Setters.Add(new Setter(Control.ForegroundProperty, Brushes.White));
            Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.White));
            Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(0)));
            Setters.Add(new Setter(Control.BackgroundProperty, Brushes.White));
            Setters.Add(new Setter(Control.IsTabStopProperty, false));
            // The template is a bare white Grid with no content presenter, so the cell's content
            // is not displayed.
            ControlTemplate template = new ControlTemplate(typeof(DataGridCell)) { VisualTree = GridFrameworkElementFactory };
            Setters.Add(new Setter(Control.TemplateProperty, template));
        }

        private FrameworkElementFactory GridFrameworkElementFactory
        {
            get
            {
                FrameworkElementFactory element = new FrameworkElementFactory(typeof(Grid));
                element.SetValue(Panel.BackgroundProperty, Brushes.White);
                // A negative right and bottom margin makes the grid extend 1 unit past the cell,
                // painting white over the neighbouring edge.
                element.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, -1, -1));
                return element;
            }
        }
    }
}
