/*
 * Builds and refreshes the WPF shapes drawn on a canvas: a polyline one unit thick, a 4×4 filled
 * dot and a text label, each held as plain coordinates until it is turned into an element. A
 * caller creates a shape once with GenerateFrameworkElement and can later pass that same element
 * to UpdateFrameworkElement of the same class, which re-applies the brush, position or points and
 * makes the element visible again. IsPolyline lets a caller tell the line kind apart from the two
 * point-anchored kinds without a type check.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Polylineの生成
    /// </summary>
    internal class PolylineElement : IElement
    {
        #region Property

        /// <summary>
        /// Vertex list assigned as the Polyline's Points both when the element is created and when
        /// it is updated.
        /// </summary>
        internal PointCollection Points { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// FrameworkElementの生成
        /// </summary>
        /// <param name="brush">ブラシ</param>
        /// <returns>FrameworkElement</returns>
        public FrameworkElement GenerateFrameworkElement(Brush brush)
        {
            var element = new Polyline();
            // Thickness, miter limit and edge mode are set only here, and UpdateFrameworkElement
            // does not touch them, so changing them means regenerating the element.
            element.SetValue(Polyline.StrokeThicknessProperty, 1.0);
            element.SetValue(Polyline.StrokeMiterLimitProperty, 1.0);
            // Aliased edges keep the thin line crisp instead of anti-aliased.
            element.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            element.SetValue(Polyline.StrokeProperty, brush);
            element.SetValue(Polyline.PointsProperty, this.Points);
            return element;
        }

        /// <summary>
        /// FrameworkElementの更新
        /// </summary>
        /// <param name="element">UIElement</param>
        /// <param name="brush">ブラシ</param>
        public void UpdateFrameworkElement(UIElement element, Brush brush)
        {
            // Expects an element made by this class's GenerateFrameworkElement. Visibility is
            // reset to Visible so that an element hidden between uses appears again.
            element.SetValue(Polyline.VisibilityProperty, Visibility.Visible);
            element.SetValue(Polyline.StrokeProperty, brush);
            element.SetValue(Polyline.PointsProperty, this.Points);
        }

        /// <summary>
        /// Polylineかどうか
        /// </summary>
        public bool IsPolyline => true;

        #endregion
    }

    /// <summary>
    /// Ellipseの生成
    /// </summary>
    internal class EllipseElement : IElement
    {
        #region Property

        /// <summary>
        /// Top-left corner of the dot on the Canvas, not its centre: with X = 10 and Y = 20, the
        /// 4×4 ellipse covers 10–14 horizontally and 20–24 vertically.
        /// </summary>
        internal double X { get; set; }
        internal double Y { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// FrameworkElementの生成
        /// </summary>
        /// <param name="brush">ブラシ</param>
        /// <returns>FrameworkElement</returns>
        public FrameworkElement GenerateFrameworkElement(Brush brush)
        {
            var element = new Ellipse();
            element.SetValue(Ellipse.WidthProperty, 4.0);
            element.SetValue(Ellipse.HeightProperty, 4.0);
            element.SetValue(Ellipse.FillProperty, brush);
            // Canvas.Left and Canvas.Top position the element only when its parent is a Canvas.
            element.SetValue(Canvas.LeftProperty, this.X);
            element.SetValue(Canvas.TopProperty, this.Y);
            element.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            return element;
        }

        /// <summary>
        /// FrameworkElementの更新
        /// </summary>
        /// <param name="element">UIElement</param>
        /// <param name="brush">ブラシ</param>
        public void UpdateFrameworkElement(UIElement element, Brush brush)
        {
            element.SetValue(Ellipse.VisibilityProperty, Visibility.Visible);
            element.SetValue(Ellipse.FillProperty, brush);
            element.SetValue(Canvas.LeftProperty, this.X);
            element.SetValue(Canvas.TopProperty, this.Y);
        }

        /// <summary>
        /// Polylineかどうか
        /// </summary>
        public bool IsPolyline => false;

        #endregion
    }

    /// <summary>
    /// TextBlockの生成
    /// </summary>
    internal class TextBlockElement : IElement
    {
        #region Property

        /// <summary>
        /// Canvas position of the label's top-left corner.
        /// </summary>
        internal double X { get; set; }
        internal double Y { get; set; }
        internal string Text { get; set; }

        #endregion

        #region Method

        /// <summary>
        /// FrameworkElementの生成
        /// </summary>
        /// <param name="brush">ブラシ</param>
        /// <returns>FrameworkElement</returns>
        public FrameworkElement GenerateFrameworkElement(Brush brush)
        {
            var element = new TextBlock();
            element.SetValue(TextBlock.TextProperty, this.Text);
            element.SetValue(TextBlock.ForegroundProperty, brush);
            // The black background is applied only at creation. UpdateFrameworkElement changes the
            // foreground and leaves the background as it is.
            element.SetValue(TextBlock.BackgroundProperty, Brushes.Black);
            element.SetValue(Canvas.LeftProperty, this.X);
            element.SetValue(Canvas.TopProperty, this.Y);
            element.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            return element;
        }

        /// <summary>
        /// FrameworkElementの更新
        /// </summary>
        /// <param name="element">UIElement</param>
        /// <param name="brush">ブラシ</param>
        public void UpdateFrameworkElement(UIElement element, Brush brush)
        {
            element.SetValue(TextBlock.VisibilityProperty, Visibility.Visible);
            element.SetValue(TextBlock.ForegroundProperty, brush);
            element.SetValue(TextBlock.TextProperty, this.Text);
            element.SetValue(Canvas.LeftProperty, this.X);
            element.SetValue(Canvas.TopProperty, this.Y);
        }

        /// <summary>
        /// Polylineかどうか
        /// </summary>
        public bool IsPolyline => false;

        #endregion
    }
}
