/*
 * Draws a small numbered badge on a Canvas: a hexagon outline 17 wide and 23 tall, an inner
 * rectangle outline, and the number as two or more digits centred across the rectangle. Both
 * outlines take their stroke from Fill, and the text takes its content and its Left position from
 * Number, all through one-way bindings to the control itself. Changing either property therefore
 * redraws the badge without rebuilding it. Both converters use the same D2 format, so the text
 * that is measured is the text that is shown.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;

namespace Quaneno.Quick_IO.Gui
{
    public class CtrlEditPolygon : UserControl
    {
        public static DependencyProperty NumberProperty = DependencyProperty.Register("Number", typeof(int), typeof(CtrlEditPolygon), new PropertyMetadata(1));
        public int Number
        {
            get => (int)GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }

        public static DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(SolidColorBrush), typeof(CtrlEditPolygon), new PropertyMetadata(Brushes.Red));
        public SolidColorBrush Fill
        {
            get => (SolidColorBrush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        /// <summary>
        /// Hides the inherited ActualWidth with the widest polygon in the Canvas that
        /// DependencyFactory.GetFirstChildOfTypes returns. The appended single zero keeps Max from
        /// throwing when there are no polygons, so the result is never below 0.
        /// </summary>
        public new double ActualWidth
        {
            get => DependencyFactory.GetFirstChildOfTypes<Canvas>(this).Children.OfType<Polygon>().Select(polygon => polygon.ActualWidth).Concat(new double[1]).Max();
        }

        /// <summary>
        /// Same as ActualWidth, but takes the tallest polygon, or 0.
        /// </summary>
        public new double ActualHeight
        {
            get => DependencyFactory.GetFirstChildOfTypes<Canvas>(this).Children.OfType<Polygon>().Select(polygon => polygon.ActualHeight).Concat(new double[1]).Max();
        }

        /// <summary>
        /// Internal, so only code in this assembly can create the badge. The three children are
        /// added in drawing order, which puts the text on top of both outlines.
        /// </summary>
        internal CtrlEditPolygon()
        {
            Canvas canvas = new Canvas();

            Polygon hexagon = new Polygon();
            // Pointed at x = 8 at the top and bottom, with flat sides from y = 5 to 19, spanning x
            // = 0 to 17.
            hexagon.SetValue(Polygon.PointsProperty, new PointCollection() { new Point(8, 0), new Point(0, 5), new Point(0, 19), new Point(8, 23), new Point(17, 19), new Point(17, 5) });
            hexagon.SetBinding(Polygon.StrokeProperty, new Binding() { Source = this, Mode = BindingMode.OneWay, Path = new PropertyPath("Fill") });
            hexagon.SetValue(Polygon.StrokeThicknessProperty, 1d);
            hexagon.SetValue(Polygon.FillProperty, Brushes.Transparent);
            hexagon.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            hexagon.SetValue(Polygon.StrokeThicknessProperty, 1d);
            hexagon.SetValue(UIElement.SnapsToDevicePixelsProperty, false);
            canvas.Children.Add(hexagon);

            // Outlines the hexagon's middle band from y = 5 to 19, which frames the number.
            Polygon innerRectangle = new Polygon();
            innerRectangle.SetValue(Polygon.PointsProperty, new PointCollection() { new Point(0, 5), new Point(0, 19), new Point(17, 19), new Point(17, 5) });
            innerRectangle.SetBinding(Polygon.StrokeProperty, new Binding() { Source = this, Mode = BindingMode.OneWay, Path = new PropertyPath("Fill") });
            innerRectangle.SetValue(Polygon.StrokeThicknessProperty, 1d);
            innerRectangle.SetValue(Polygon.FillProperty, Brushes.Transparent);
            innerRectangle.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            innerRectangle.SetValue(Polygon.StrokeThicknessProperty, 1d);
            innerRectangle.SetValue(UIElement.SnapsToDevicePixelsProperty, false);
            canvas.Children.Add(innerRectangle);

            TextBlock textBlock = new TextBlock();
            // Text and Left both bind to Number, so a new number is re-centred in the same update.
            textBlock.SetBinding(TextBlock.TextProperty, new Binding() { Source = this, Mode = BindingMode.OneWay, Path = new PropertyPath("Number"), Converter = new TextToStringConverter() });
            textBlock.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            textBlock.SetValue(TextBlock.FontFamilyProperty, Settings.FontFamily);
            textBlock.SetValue(Canvas.TopProperty, 5d);
            textBlock.SetBinding(Canvas.LeftProperty, new Binding() { Source = this, Mode = BindingMode.OneWay, Path = new PropertyPath("Number"), Converter = new TextToLeftConverter(textBlock) });
            canvas.Children.Add(textBlock);

            Content = canvas;
        }

        /// <summary>
        /// Turns Number into the Canvas.Left value that centres its D2 text in the 17-wide shape.
        /// Example: if "07" measures 11 wide, Left is (17 - 11) / 2 = 3.
        /// </summary>
        internal class TextToLeftConverter : IValueConverters<double>
        {
            protected int Number { get; private set; }
            protected TextBlock TextBlock { get; }

            public TextToLeftConverter(TextBlock textBlock) : base(default(double))
            {
                TextBlock = textBlock;
            }

            public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
            {
                try
                {
                    // A value VerifyValue rejects, or any non-int, returns DefaultValue, here the
                    // default double, 0.
                    if (!(VerifyValue(value) && value.GetType() == typeof(int)))
                    {
                        return DefaultValue;
                    }
                    Number = (int)value;
                    // Measures the same D2 text with the TextBlock's font size and DPI. Text of
                    // three or more digits is wider, so Left can become negative.
                    FormattedText formattedText = new FormattedText($"{Number:D2}", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, Settings.FontTypeface, TextBlock.FontSize, Brushes.White, VisualTreeHelper.GetDpi(TextBlock).PixelsPerDip);
                    return (17 - formattedText.Width) / 2;
                }
                catch { return DefaultValue; }
            }
        }

        /// <summary>
        /// Pads Number to at least two digits: 5 gives "05", and 123 stays "123".
        /// </summary>
        internal class TextToStringConverter : IValueConverters<string>
        {
            protected int Number { get; private set; }

            public TextToStringConverter() : base("00")
            {

            }

            public override object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
            {
                try
                {
                    // Rejected or non-int values, and any exception, return DefaultValue, which
                    // the constructor passes to the base as "00".
                    if (!(VerifyValue(value) && value.GetType() == typeof(int)))
                    {
                        return DefaultValue;
                    }
                    Number = (int)value;
                    return $"{Number:D2}";
                }
                catch { return DefaultValue; }
            }
        }
    }
}
