/*
 * Builds the round colour picker's content as a grid sized to the given size: the palette image of
 * the colour type, with a route layer on top. The route layer's content is bound to the panel, so
 * WPF re-runs the nested RouteContent converter whenever the panel's ShowOnDisabled or Loop
 * changes. RouteContent reads the panel's points at each run and draws segments and handles on a
 * fresh canvas. Any failure yields the converter's default element.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Content of the round colour picker (the converter parameter): the palette image of the
    /// colour type filling the panel, and over it the route through the panel's points, as solid
    /// segments between them (closed by a dashed segment when Loop is set) and a white handle on
    /// each point whose Tag is its index. The route is drawn only while ShowOnDisabled is set.
    /// </summary>
    internal class GenerateSynthesizeRoundColorPickerContent : IMultiValueConverters<FrameworkElement>
    {
        /// <summary>
        /// Handles are centred on their point by shifting half this size, so a point at (40, 30)
        /// puts the handle's top-left corner at (36, 26).
        /// </summary>
        private const double HandleSize = 8;

        public GenerateSynthesizeRoundColorPickerContent() : base(4, new Grid())
        {
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A value of the wrong type, an empty size or a parameter that is not a
                // ColorRoundPickerPanel returns the default grid, not an exception.
                if (!VerifyValues(values) || !(values[0] is Size size) || size.IsEmpty || !(values[1] is CirclePaletteColorType type) || !(parameter is ColorRoundPickerPanel panel))
                    return DefaultValue;
                var showRoute = values[2] is bool show && show;

                var grid = new Grid();
                // A colour type with no stored palette image leaves the grid without an image, but
                // the route layer is still added.
                if (Settings.CirclePaletteImages.TryGetValue(type, out var image))
                    grid.Children.Add(new Image { Source = image, Stretch = Stretch.Uniform, Width = size.Width, Height = size.Height });

                var route = new UserControl { Background = Brushes.Transparent };
                // The two bindings trigger re-evaluation; the converter reads only Loop from them
                // and takes the points straight from the panel.
                route.SetBinding(ContentControl.ContentProperty, new MultiBinding
                {
                    Mode = BindingMode.OneWay,
                    Converter = new RouteContent(),
                    ConverterParameter = panel,
                    Bindings =
                    {
                        new Binding("ShowOnDisabled") { Source = panel, Mode = BindingMode.OneWay },
                        new Binding("Loop") { Source = panel, Mode = BindingMode.OneWay },
                    }
                });
                // Hidden rather than Collapsed keeps the route layer in the grid's layout while it
                // is not shown.
                route.Visibility = showRoute ? Visibility.Visible : Visibility.Hidden;
                grid.Children.Add(route);
                return grid;
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// The route through the panel's current points; re-evaluated when the points change.
        /// </summary>
        private class RouteContent : IMultiValueConverters<Canvas>
        {
            public RouteContent() : base(2, new QuanenoCanvas())
            {
            }

            public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                if (!(parameter is ColorRoundPickerPanel panel) || panel.PointCollection == null)
                    return DefaultValue;
                // A missing or non-bool Loop value counts as false, so no closing segment is
                // drawn.
                var loop = values.Length > 1 && values[1] is bool isLoop && isLoop;
                var points = panel.PointCollection.ToList();
                var canvas = new QuanenoCanvas { Background = Brushes.Transparent };
                // Each consecutive pair gets its own segment, so n points give n − 1 segments, and
                // zero or one point give none.
                for (var i = 0; i + 1 < points.Count; i++)
                {
                    canvas.Children.Add(new Polyline { Points = new PointCollection { points[i], points[i + 1] }, Stroke = Brushes.Black, StrokeThickness = 2 });
                }
                // With only two points, the closing segment would retrace the single existing
                // segment, so at least three are required.
                if (loop && points.Count >= 3)
                {
                    canvas.Children.Add(new Polyline { Points = new PointCollection { points[points.Count - 1], points[0] }, Stroke = Brushes.Black, StrokeThickness = 2, StrokeDashArray = new DoubleCollection { 2, 2 } });
                }
                for (var i = 0; i < points.Count; i++)
                {
                    // Tag carries the point's index in the panel's collection.
                    var handle = new Border { Width = HandleSize, Height = HandleSize, Background = Brushes.White, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1), Tag = i };
                    Canvas.SetLeft(handle, points[i].X - HandleSize / 2);
                    Canvas.SetTop(handle, points[i].Y - HandleSize / 2);
                    canvas.Children.Add(handle);
                }
                return canvas;
            }
        }
    }
}
