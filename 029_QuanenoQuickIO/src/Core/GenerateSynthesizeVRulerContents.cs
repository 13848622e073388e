/*
 * WPF multi-value converters build vertical rulers. The gamma ruler only reuses the non-linear
 * ruler. The spectrum ruler takes the control size and a collection of scale values, and draws a
 * white tick with a label for each distinct value on a transparent canvas. Values are mapped
 * linearly from Maximum at the top offset down across the height that remains after TotalOffset.
 * On any bad input or exception the converter returns DefaultValue.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Vertical ruler of the gamma curve: the level axis, as the non-linear curve has it.
    /// </summary>
    internal class GenerateSynthesizeGammaVRulerContent : GenerateSynthesizeNonLinearVRulerContent
    {
        public GenerateSynthesizeGammaVRulerContent(Linear_RulerProperties rulerProperties) : base(rulerProperties)
        {
        }
    }

    /// <summary>
    /// Vertical ruler of the spectrum: one labelled tick per scale value, from the largest at the
    /// top to the smallest at the bottom; the top label shows the unit in brackets.
    /// </summary>
    internal class GenerateSynthesizeFrequencyAnalysisVRulerContent : AbstractCanvasContent
    {
        protected NonLinear_RulerProperties RulerProperties { get; }

        protected string Unit { get; }

        public GenerateSynthesizeFrequencyAnalysisVRulerContent(NonLinear_RulerProperties rulerProperties, string unit) : base(2, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            Unit = unit;
            // The fallback canvas is transparent, so an unusable input shows nothing instead of a
            // coloured block.
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The inputs must be a Size followed by an ObservableCollection of int with at
                // least one value.
                if (!VerifyValues(values) || !(values[0] is Size size) || !(values[1] is ObservableCollection<int> scales) || scales.Count == 0)
                    return DefaultValue;
                // These checks prevent a zero or negative drawable height and a division by zero
                // in factor.
                if (size.IsEmpty || size.Height <= RulerProperties.TotalOffset || RulerProperties.Range == 0)
                    return DefaultValue;

                var canvas = new QuanenoCanvas();
                canvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                canvas.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                // Pixels per unit; for example, a height of 220, a TotalOffset of 20 and a Range
                // of 100 give 2.
                var factor = (size.Height - RulerProperties.TotalOffset) / RulerProperties.Range;
                // Duplicates would draw the same tick twice, so they are removed; values are taken
                // from the largest down.
                foreach (var value in scales.Distinct().OrderByDescending(value => value))
                {
                    // Continuing the example with a Maximum of 100, the value 100 lands at
                    // StartOffset and the value 50 lands 100 pixels lower.
                    var y = RulerProperties.StartOffset + factor * (RulerProperties.Maximum - value);
                    var line = new Line { X1 = 0, X2 = RulerProperties.ScaleLength, Y1 = y, Y2 = y, Stroke = Brushes.White, StrokeThickness = 1.0 };
                    line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                    canvas.Children.Add(line);
                    // The tick at Maximum shows the unit in brackets instead of its number; other
                    // labels use invariant formatting.
                    var label = new TextBlock { Text = value == RulerProperties.Maximum ? $"({Unit})" : value.ToString(CultureInfo.InvariantCulture), Foreground = Brushes.White };
                    Canvas.SetLeft(label, RulerProperties.ScaleLength + 3);
                    // The label is raised by 8 so that its text sits about level with the tick.
                    Canvas.SetTop(label, y - 8);
                    canvas.Children.Add(label);
                }
                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }
}
