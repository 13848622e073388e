/*
 * Draws a small icon, 13 by 30 units, on a Canvas: a fixed-colour house-shaped outline, a triangle
 * in its roof, and in its body either a rectangle or a right-pointing triangle. Three dependency
 * properties drive the shapes through one-way bindings whose source is the control itself, so no
 * DataContext is needed and changes show at once. Brush fills the three inner shapes, SelectFocus
 * shows the roof triangle, and GradualChange chooses between the rectangle and the ramp triangle.
 */
using System;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Gui
{
    internal class TakeTurnEditPolygon : UserControl 
    {
        /// <summary>
        /// Defaults to false; when true, the body shows the ramp triangle instead of the rectangle.
        /// </summary>
        public static DependencyProperty GradualChangeProperty = DependencyProperty.Register("GradualChange", typeof(Boolean), typeof(TakeTurnEditPolygon), new PropertyMetadata(false));
        public Boolean GradualChange
        {
            get { return (Boolean)GetValue(GradualChangeProperty); }
            set { SetValue(GradualChangeProperty, value); }
        }

        /// <summary>
        /// Defaults to white; it fills the roof triangle, the rectangle and the ramp triangle,
        /// while the outer shape keeps its own fixed colour.
        /// </summary>
        public static DependencyProperty BrushProperty = DependencyProperty.Register("Brush", typeof(SolidColorBrush), typeof(TakeTurnEditPolygon), new PropertyMetadata(Brushes.White));
        public SolidColorBrush Brush
        {
            get { return (SolidColorBrush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        /// <summary>
        /// Defaults to false; only the visibility of the roof triangle follows it.
        /// </summary>
        public static DependencyProperty SelectFocusProperty = DependencyProperty.Register("SelectFocus", typeof(Boolean), typeof(TakeTurnEditPolygon), new PropertyMetadata(false));
        public Boolean SelectFocus
        {
            get { return (Boolean)GetValue(SelectFocusProperty); }
            set { SetValue(SelectFocusProperty, value); }
        }

        internal TakeTurnEditPolygon()
        {
            // A Canvas places its children by coordinates and does not size itself to them, so the
            // drawing starts at the control's top-left and the control's layout size comes from
            // its host.
            Canvas canvas = new Canvas();

            Polygon polygon = new Polygon();
            // These points trace a pentagon 13 wide and 30 tall, with the peak at (6.5, 0), the
            // roof running down to y 11 on both sides, and straight walls down to the base at y
            // 30.
            polygon.SetValue(Polygon.PointsProperty, new PointCollection()
                {
                    new Point(6.5,0),
                    new Point(0,11),
                    new Point(0,30),
                    new Point(13,30),
                    new Point(13,11),
                    new Point(6.5,0)
                });
            polygon.SetValue(Shape.StrokeProperty, Brushes.Black);
            polygon.SetValue(Shape.StrokeThicknessProperty, 1.0);
            polygon.SetValue(Shape.FillProperty, new SolidColorBrush(GuiFactory.StringToColor("#FF9696FF")));
            // Aliased edges keep the one-unit strokes sharp instead of antialiased; every shape
            // here sets this.
            polygon.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            canvas.Children.Add(polygon);

            Polygon pentagonFocus = new Polygon();
            // A triangle runs from (6.5, 5) down to the roof line at y 11; it is added after the
            // outer shape, so it draws on top of it.
            pentagonFocus.SetValue(Polygon.PointsProperty, new PointCollection()
                {
                    new Point(6.5,5),
                    new Point(2,11),
                    new Point(11,11),
                    new Point(6.5,5)
                });
            pentagonFocus.SetValue(Shape.StrokeProperty, Brushes.Black);
            pentagonFocus.SetValue(Shape.StrokeThicknessProperty, 1.0);
            pentagonFocus.SetBinding(Shape.FillProperty, new Binding()
            {
                Path = new PropertyPath(nameof(Brush)),
                Source = this,
                Mode = BindingMode.OneWay,
            });
            pentagonFocus.SetBinding(VisibilityProperty, new Binding()
            {
                Converter = new QuanenoBooleanToVisibilityConverter(),
                Path = new PropertyPath(nameof(SelectFocus)),
                Source = this,
                Mode = BindingMode.OneWay,
            });
            pentagonFocus.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            canvas.Children.Add(pentagonFocus);

            // Through the Canvas offsets below, the rectangle spans x 1 to 12 and y 13 to 29,
            // inside the walls and below the roof line.
            Rectangle rectangle = new Rectangle();
            rectangle.SetValue(Shape.StrokeProperty, Brushes.Black);
            rectangle.SetValue(Shape.StrokeThicknessProperty, 1.0);
            rectangle.SetBinding(Shape.FillProperty, new Binding()
            {
                Path = new PropertyPath(nameof(Brush)),
                Source = this,
                Mode = BindingMode.OneWay,
            });
            rectangle.SetValue(Rectangle.WidthProperty, 11.0);
            rectangle.SetValue(Rectangle.HeightProperty, 16.0);
            rectangle.SetValue(Canvas.LeftProperty, 1.0);
            rectangle.SetValue(Canvas.TopProperty, 13.0);
            rectangle.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            // The reversed converter gives the rectangle the opposite visibility to rampTriangle,
            // which binds the same GradualChange value through a plain converter, so only one of
            // them shows in the body.
            rectangle.SetBinding(UIElement.VisibilityProperty, new Binding()
            {
                Converter = new QuanenoBooleanToVisibilityConverter()
                {
                    IsReversed = true,
                },
                Path = new PropertyPath(nameof(GradualChange)),
                Source = this,
                Mode = BindingMode.OneWay,
            });
            canvas.Children.Add(rectangle);


            Polygon rampTriangle = new Polygon();
            // A right-pointing triangle spans x 2 to 12 and y 14 to 28, inside the rectangle's
            // area, so the two shapes alternate in the same spot.
            rampTriangle.SetValue(Polygon.PointsProperty, new PointCollection()
                {
                    new Point(2,14),
                    new Point(2,28),
                    new Point(12,21),
                    new Point(2,14)
                });
            rampTriangle.SetValue(Shape.StrokeProperty, Brushes.Black);
            rampTriangle.SetValue(Shape.StrokeThicknessProperty, 1.0);
            rampTriangle.SetBinding(Shape.FillProperty, new Binding()
            {
                Path = new PropertyPath(nameof(Brush)),
                Source = this,
                Mode = BindingMode.OneWay,
            });

            rampTriangle.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            rampTriangle.SetBinding(VisibilityProperty, new Binding()
            {
                Converter = new QuanenoBooleanToVisibilityConverter(),
                Path = new PropertyPath(nameof(GradualChange)),
                Source = this,
                Mode = BindingMode.OneWay,
            });
            canvas.Children.Add(rampTriangle);



            Content = canvas;
        }
    }
}
