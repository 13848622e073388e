/*
 * Draws the smoothed yellow curve through the nodes of one of two bound collections. Convert
 * chooses the collection by the shared EllipseAction's IsNullMove flag and maps each node to
 * pixels with the horizontal and vertical ruler properties. It drops nodes outside the horizontal
 * plot range and passes the survivors to GuiCalculateUtil.SynthesizeBezierPoint. The first and
 * last surviving points are then added around that result, and one solid polyline is drawn through
 * it. If nothing survives, or the size leaves no room, the default canvas comes back instead.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;
using Quaneno.Quick_IO.Util;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeGammaPolylineContent : AbstractCanvasContent
    {
        protected EllipseAction EllipseAction { get; }

        protected ObservableCollection<TelrevanNode> Collection { get; private set; }

        protected Size Size { get; private set; }

        protected Linear_RulerProperties HRulerProperties { get; }

        protected Linear_RulerProperties VRulerProperties { get; }

        public GenerateSynthesizeGammaPolylineContent(
            EllipseAction ellipseAction,
            Linear_RulerProperties hRulerProperties,
            Linear_RulerProperties vRulerProperties)
            : base(3, new QuanenoCanvas())
        {
            EllipseAction = ellipseAction;
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Three values are required: node collections in values[0] and values[2], and the plot
            // size in values[1], each matched by exact type.
            if (!VerifyValues(values) || values[0].GetType() != typeof(ObservableCollection<TelrevanNode>) || values[1].GetType() != typeof(Size) || values[2].GetType() != typeof(ObservableCollection<TelrevanNode>))
            {
                return DefaultValue;
            }

            // When EllipseAction.IsNullMove is false the curve follows values[2]; when it is true,
            // values[0].
            Collection = !EllipseAction.IsNullMove ? (ObservableCollection<TelrevanNode>)values[2] : (ObservableCollection<TelrevanNode>)values[0];

            Size = (Size)values[1];

            // This is the same guard as the other contents: the default is returned when no
            // positive room is left after the ruler offsets, judged to four decimal places.
            if (Size.IsEmpty || Math.Round((HRulerProperties.TotalOffset - Size.Width), 4, MidpointRounding.AwayFromZero) >= 0 || Math.Round((VRulerProperties.TotalOffset - Size.Height), 4, MidpointRounding.AwayFromZero) >= 0)
            {
                return DefaultValue;
            }

            var synthesizeGammaContents = new QuanenoCanvas();
            var synthesizeGammaPoints = new PointCollection();
            foreach (var element in Collection)
            {
                var left = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - HRulerProperties.Minimum) * (element.Sample - HRulerProperties.Minimum);
                var top = VRulerProperties.EndOffset + (Size.Height - VRulerProperties.TotalOffset) / (VRulerProperties.Maximum - VRulerProperties.Minimum) * (VRulerProperties.Maximum - element.Level);
                // Keeps only points whose x lies between StartOffset and Width - EndOffset; y is
                // not clipped.
                if (Math.Round((left - HRulerProperties.StartOffset), 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    if (Math.Round((Size.Width - HRulerProperties.EndOffset - left), 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        synthesizeGammaPoints.Add(new Point(left, top));
                    }
                }
            }

            // Returns the default rather than an empty polyline when no node falls inside the
            // horizontal range.
            if (synthesizeGammaPoints.Count == 0)
            {
                return DefaultValue;
            }

            // The first filtered point is put before the smoothed points and the last is appended
            // after them, so the drawn line starts and ends exactly on the outermost visible
            // nodes.
            var synthesizeBezierPoints = GuiCalculateUtil.SynthesizeBezierPoint(synthesizeGammaPoints);
            // At least one point survived the range filter here, so indexing [0] is safe.
            synthesizeBezierPoints.Insert(0, synthesizeGammaPoints[0]);
            synthesizeBezierPoints.Add(synthesizeGammaPoints[synthesizeGammaPoints.Count - 1]);
            // Unlike the dashed guide, this stroke is solid; it shares the yellow colour,
            // thickness 1 and aliased edges.
            var polyline = new Polyline();
            polyline.SetValue(Shape.StrokeProperty, Brushes.Yellow);
            polyline.SetValue(Shape.StrokeThicknessProperty, 1.0);
            polyline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
            polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            polyline.SetValue(Polyline.PointsProperty, synthesizeBezierPoints);
            synthesizeGammaContents.Children.Add(polyline);

            return synthesizeGammaContents;
        }
    }
}
