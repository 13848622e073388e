/*
 * Draws a fixed diagonal guide as a dashed yellow line on a new canvas from the bound size in
 * values[0]. Convert maps two hard-coded nodes, sample 0 at level 0 and sample 100 at level 100,
 * through the horizontal and vertical ruler properties into pixel points. It keeps only the points
 * that land inside the horizontal plot range and draws one polyline through them. Apart from the
 * size, the only state it uses is the two ruler property objects given to the constructor.
 */
using Quaneno.Audio.Telrevan;
using Quaneno.Quick_IO.Gui;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeGammaDottedPolylineContent : AbstractCanvasContent
    {
        protected Size Size { get; private set; }

        protected Linear_RulerProperties HRulerProperties { get; }

        protected Linear_RulerProperties VRulerProperties { get; }

        public GenerateSynthesizeGammaDottedPolylineContent(Linear_RulerProperties hRulerProperties, Linear_RulerProperties vRulerProperties)
            : base(1, new QuanenoCanvas())
        {
            HRulerProperties = hRulerProperties;
            VRulerProperties = vRulerProperties;
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values) || values[0].GetType() != typeof(Size))
            {
                return DefaultValue;
            }

            var guideLineContents = new ObservableCollection<TelrevanNode>()
            {
                new TelrevanNode(0, 0),
                new TelrevanNode(100, 100)
            };

            // Size is stored before the range check, so it holds the latest bound size even when
            // Convert then returns the default.
            Size = (Size)values[0];

            // Returns the default when the size is empty or leaves no positive room after the
            // ruler offsets. Rounding to four places keeps a leftover like 1e-9 from counting as
            // room.
            if (Size.IsEmpty || Math.Round((HRulerProperties.TotalOffset - Size.Width), 4, MidpointRounding.AwayFromZero) >= 0 || Math.Round((VRulerProperties.TotalOffset - Size.Height), 4, MidpointRounding.AwayFromZero) >= 0)
            {
                return DefaultValue;
            }

            var synthesizeGammaContents = new QuanenoCanvas();
            var synthesizeGammaPoints = new PointCollection();
            foreach (var element in guideLineContents)
            {
                // Maps a sample to x. With StartOffset 10, TotalOffset 20, width 220 and a 0..100
                // ruler, the scale is 200 / 100 = 2 pixels per unit, so sample 100 lands at 10 + 2
                // * 100 = 210.
                var left = HRulerProperties.StartOffset + (Size.Width - HRulerProperties.TotalOffset) / (HRulerProperties.Maximum - HRulerProperties.Minimum) * (element.Sample - HRulerProperties.Minimum);
                // Measures y downward using Maximum - Level, so higher levels sit higher. With
                // EndOffset 10, TotalOffset 20, height 120 and a 0..100 ruler, level 100 gives 10
                // and level 0 gives 110.
                var top = VRulerProperties.EndOffset + (Size.Height - VRulerProperties.TotalOffset) / (VRulerProperties.Maximum - VRulerProperties.Minimum) * (VRulerProperties.Maximum - element.Level);
                // Only the horizontal position is range-checked: a point is kept when StartOffset
                // <= x <= Width - EndOffset to four decimals, and y is never clipped.
                if (Math.Round((left - HRulerProperties.StartOffset), 4, MidpointRounding.AwayFromZero) >= 0)
                {
                    if (Math.Round((Size.Width - HRulerProperties.EndOffset - left), 4, MidpointRounding.AwayFromZero) >= 0)
                    {
                        synthesizeGammaPoints.Add(new Point(left, top));
                    }
                }
            }
            
            var polyline = new Polyline();
            // WPF dash lengths are multiples of the stroke thickness, so at thickness 1 this draws
            // 4 pixels on and 4 off.
            polyline.SetValue(Shape.StrokeDashArrayProperty, new DoubleCollection(new double[] { 4.0, 4.0 }));
            polyline.SetValue(Shape.StrokeProperty, Brushes.Yellow);
            polyline.SetValue(Shape.StrokeThicknessProperty, 1.0);
            polyline.SetValue(Shape.StrokeMiterLimitProperty, 1.0);
            polyline.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            polyline.SetValue(Polyline.PointsProperty, synthesizeGammaPoints);
            synthesizeGammaContents.Children.Add(polyline);

            return synthesizeGammaContents;
        }
    }
}
