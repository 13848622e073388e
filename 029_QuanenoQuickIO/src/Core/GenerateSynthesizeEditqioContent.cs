/*
 * Renders grouped polyline and ellipse elements onto a canvas, coloring each group by its
 * dictionary key. The first call builds a canvas kept in a property. Later calls reuse that
 * canvas's Polyline and Ellipse children by order: they update them, append new ones and collapse
 * the rest. A derived class can set IsLayoutUpdated to rebuild the canvas on every call and pass
 * it to CanvasToImage after layout. The foreground subclass paints every element red, and a
 * mismatch or exception returns the transparent fallback canvas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Quaneno.Audio.Wave;
using Quaneno.Quick_IO.Gui;
using Quaneno.Tools;

namespace Quaneno.Quick_IO.Core
{
    internal class GenerateSynthesizeEditqioContent : AbstractCanvasContent
    {
        protected Linear_RulerProperties RulerProperties { get; }

        protected Size Size { get; }

        protected Dictionary<Int32, List<IElement>> FrameworkElementCollection { get; private set; }

        /// <summary>
        /// This is false here, so the canvas is built once and then patched. When true, every call
        /// builds a new canvas and attaches the layout handler below.
        /// </summary>
        protected virtual Boolean IsLayoutUpdated => false;

        protected QuanenoCanvas QuanenoCanvas { get; private set; }

        public GenerateSynthesizeEditqioContent(Linear_RulerProperties rulerProperties, Size size) : base(1, new QuanenoCanvas())
        {
            RulerProperties = rulerProperties;
            Size = size;
            DefaultValue.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
        }

        #region override function
        public override Object Convert(Object[] values, Type targetType, Object parameter, CultureInfo culture)
        {
            try
            {
                if (VerifyValues(values) is false || values[0].GetType() != typeof(Dictionary<Int32, List<IElement>>))
                {
                    return DefaultValue;
                }
                // The latest input is kept, and both branches read their elements from it.
                FrameworkElementCollection = (Dictionary<Int32, List<IElement>>)values[0];
                if (QuanenoCanvas is null || IsLayoutUpdated)
                {
                    QuanenoCanvas = new QuanenoCanvas();
                    QuanenoCanvas.SetValue(Panel.BackgroundProperty, Brushes.Transparent);
                    foreach (var collection in FrameworkElementCollection)
                    {
                        foreach (var element in collection.Value)
                        {
                            // Elements are added in the dictionary's enumeration order, each with
                            // its group's brush.
                            QuanenoCanvas.Children.Add(element.GenerateFrameworkElement(GenerateBrush(collection.Key)));
                        }
                    }
                }
                else
                {
                    // The old-prefixed lists hold the incoming elements, flattened across groups
                    // in dictionary order and paired with their group brushes. The unprefixed
                    // lists below are the children already on the canvas.
                    var oldPolylines = FrameworkElementCollection.SelectMany(collection => collection.Value.OfType<PolylineElement>(), (collection, element) => new Tuple<SolidColorBrush, PolylineElement>(GenerateBrush(collection.Key), element)).ToList();
                    var oldEllipses = FrameworkElementCollection.SelectMany(collection => collection.Value.OfType<EllipseElement>(), (collection, element) => new Tuple<SolidColorBrush, EllipseElement>(GenerateBrush(collection.Key), element)).ToList();

                    var polylines = QuanenoCanvas.Children.OfType<Polyline>().ToList();
                    var ellipses = QuanenoCanvas.Children.OfType<Ellipse>().ToList();

                    // Canvas children beyond the incoming count are collapsed, not removed, so the
                    // child count never shrinks.
                    if (polylines.Count > oldPolylines.Count)
                    {
                        for (Int32 i = oldPolylines.Count; i < polylines.Count; i++)
                        {
                            polylines[i].SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                        }
                    }
                    if (ellipses.Count > oldEllipses.Count)
                    {
                        for (Int32 i = oldEllipses.Count; i < ellipses.Count; i++)
                        {
                            ellipses[i].SetValue(UIElement.VisibilityProperty, Visibility.Collapsed);
                        }
                    }


                    var polylineCount = polylines.Count;
                    // The i-th incoming polyline updates the i-th existing Polyline. Once those
                    // run out, the rest are created and appended, with the counter following the
                    // canvas's growing length.
                    for (Int32 i = 0; i < oldPolylines.Count; i++)
                    {
                        if (polylineCount <= i)
                        {
                            var polyline = oldPolylines[i].Item2.GenerateFrameworkElement(oldPolylines[i].Item1);
                            QuanenoCanvas.Children.Add(polyline);
                            polylineCount++;
                        }
                        else
                        {
                            oldPolylines[i].Item2.UpdateFrameworkElement(polylines[i], oldPolylines[i].Item1);
                        }
                    }
                    var ellipseCount = ellipses.Count;
                    // Ellipses use the same index matching as polylines.
                    for (Int32 i = 0; i < oldEllipses.Count; i++)
                    {
                        if (ellipseCount <= i)
                        {
                            var ellipse = oldEllipses[i].Item2.GenerateFrameworkElement(oldEllipses[i].Item1);
                            QuanenoCanvas.Children.Add(ellipse);
                            ellipseCount++;
                        }
                        else
                        {
                            oldEllipses[i].Item2.UpdateFrameworkElement(ellipses[i], oldEllipses[i].Item1);
                        }
                    }
                }
                if (IsLayoutUpdated)
                {
                    // Each layout pass retries CanvasToImage. After its first true result,
                    // RemoveAllLayoutUpdatedEvents is called on the canvas.
                    QuanenoCanvas.LayoutUpdated += (object sender, EventArgs args) =>
                    {
                        if (CanvasToImage(QuanenoCanvas))
                        {
                            QuanenoCanvas.RemoveAllLayoutUpdatedEvents();
                        }
                    };
                }
                return QuanenoCanvas;
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Keys wrap over eight palette entries, so key 10 uses entry 2 and key 8 reuses entry 0.
        /// </summary>
        protected virtual SolidColorBrush GenerateBrush(Int32 index) => Settings.BackgroundBrushs[index % 8];
        #endregion override function
    }

    internal class GenerateSynthesizeEditqioForegroundContent : GenerateSynthesizeEditqioContent
    {
        public GenerateSynthesizeEditqioForegroundContent(Linear_RulerProperties rulerProperties, Size size) : base(rulerProperties, size)
        {
        }

        /// <summary>
        /// The key is ignored, so every group draws in red.
        /// </summary>
        protected override SolidColorBrush GenerateBrush(Int32 index) => Brushes.Red;
    }
}
