/*
 * Builds one mouse-aware dot per node of the bound collection. Each white 8-pixel circle is placed
 * by the same sample-to-x and level-to-y mapping the line contents use. Convert first clears the
 * shared EllipseAction, then routes every new ellipse's mouse enter, move and leave events back to
 * it. The node is kept in the ellipse's Tag, so whatever receives the ellipse can reach its node.
 * The polyline content reads this same EllipseAction to choose which node collection to draw, so
 * the dots and the curve are tied together through that object.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeGammaEllipseContent : AbstractCanvasContent
    {
        protected ObservableCollection<TelrevanNode> Collection { get; private set; }

        protected Size Size { get; private set; }

        protected Linear_RulerProperties VRulerProperties { get; }

        protected Linear_RulerProperties HRulerProperties { get; }

        protected EllipseAction EllipseAction { get; }

        public GenerateSynthesizeGammaEllipseContent(
            EllipseAction ellipseAction,
            Linear_RulerProperties hRulerProperties,
            Linear_RulerProperties vRulerProperties)
            : base(2, new QuanenoCanvas())
        {
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
            EllipseAction = ellipseAction;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The checks compare exact runtime types, so a derived collection type or a boxed
            // value of another type falls back to the default.
            if (!VerifyValues(values) || values[0].GetType() != typeof(ObservableCollection<TelrevanNode>) || values[1].GetType() != typeof(Size))
            {
                return DefaultValue;
            }

            Collection = (ObservableCollection<TelrevanNode>)values[0];

            Size = (Size)values[1];

            if (Size.IsEmpty || Math.Round((HRulerProperties.TotalOffset - Size.Width), 4, MidpointRounding.AwayFromZero) >= 0 || Math.Round((VRulerProperties.TotalOffset - Size.Height), 4, MidpointRounding.AwayFromZero) >= 0)
            {
                return DefaultValue;
            }

            // Clear runs before any new ellipse is hooked up, so EllipseAction is reset before it
            // sees this canvas's ellipses.
            EllipseAction.Clear();

            var synthesizeGammaContents = new QuanenoCanvas();
            foreach (var element in Collection)
            {
                // Uses the same mapping as the line contents, but there is no horizontal range
                // filter here. Nodes outside the ruler range still get a dot, which may fall
                // outside the plot area.
                var left = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - HRulerProperties.Minimum) * (element.Sample - HRulerProperties.Minimum);
                var top = VRulerProperties.EndOffset + (Size.Height - VRulerProperties.TotalOffset) / (VRulerProperties.Maximum - VRulerProperties.Minimum) * (VRulerProperties.Maximum - element.Level);
                var ellipse = new Ellipse();
                ellipse.SetValue(FrameworkElement.WidthProperty, 8.0);
                ellipse.SetValue(FrameworkElement.HeightProperty, 8.0);
                ellipse.SetValue(Shape.FillProperty, Brushes.White);
                // Subtracting half the 8-pixel size centres the dot on its point: a node mapped to
                // (110, 60) gets Canvas.Left 106 and Canvas.Top 56.
                ellipse.SetValue(Canvas.LeftProperty, left - ellipse.Width / 2);
                ellipse.SetValue(Canvas.TopProperty, top - ellipse.Height / 2);
                ellipse.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                ellipse.SetValue(FrameworkElement.TagProperty, element);
                // Each lambda captures the ellipse declared in this iteration, so every handler
                // reports its own dot. Move and enter both route to MouseFocus.
                ellipse.MouseMove += (object sender, MouseEventArgs args) => EllipseAction.MouseFocus(ellipse);
                ellipse.MouseEnter += (object sender, MouseEventArgs args) => EllipseAction.MouseFocus(ellipse);
                ellipse.MouseLeave += (object sender, MouseEventArgs args) => EllipseAction.MouseLeave(ellipse);
                synthesizeGammaContents.Children.Add(ellipse);
            }

            return synthesizeGammaContents;
        }
    }
}
