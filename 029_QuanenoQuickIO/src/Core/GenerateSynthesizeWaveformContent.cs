using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Quaneno.Quick_IO.Gui;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Draws the waveform elements (the sample polylines and dots) onto a transparent canvas in
    /// the waveform colour.
    /// </summary>
    internal class GenerateSynthesizeWaveformContent : AbstractCanvasContent
    {
        protected Linear_RulerProperties RulerProperties { get; }

        protected Size Size { get; }

        /// <summary>
        /// The colour of the waveform.
        /// </summary>
        protected virtual Brush Brush => Brushes.Lime;

        public GenerateSynthesizeWaveformContent(Linear_RulerProperties rulerProperties, Size size) : base(1, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            Size = size;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || !(values[0] is List<IElement> elements))
                {
                    return DefaultValue;
                }
                var canvas = new QuanenoCanvas();
                canvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                foreach (var element in elements)
                {
                    canvas.Children.Add(element.GenerateFrameworkElement(Brush));
                }
                return canvas;
            }
            catch
            {
                return DefaultValue;
            }
        }
    }

    /// <summary>
    /// The waveform drawn over the selection band, in the colour that shows on it.
    /// </summary>
    internal class GenerateSynthesizeWaveformForegroundContent : GenerateSynthesizeWaveformContent
    {
        public GenerateSynthesizeWaveformForegroundContent(Linear_RulerProperties rulerProperties, Size size) : base(rulerProperties, size)
        {
        }

        protected override Brush Brush => Brushes.Black;
    }
}
