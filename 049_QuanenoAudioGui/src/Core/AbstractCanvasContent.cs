/*
 * Flattens a canvas's drawn children into one bitmap Image, so the visual tree holds a single
 * element instead of many. The one-argument overload decides whether flattening applies, measures
 * the canvas including its left and top margin, and swaps the children for the result. The rect
 * overload renders at device resolution and round-trips the bitmap through PNG. Font settings
 * shared by subclasses that draw text are kept here too.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.Audio.Gui.Core
{
    internal abstract class AbstractCanvasContent : IMultiValueConverters
    {
        protected AbstractCanvasContent(Int32 length, Canvas defaultValue)
            : base(length, defaultValue)
        {
        }

        /// <summary>
        /// WPF treats a comma-separated family list as fallbacks, tried in order for characters the
        /// first font lacks.
        /// </summary>
        protected Typeface FontTypeface { get; } = new Typeface("Arial, 微軟正黑體, Arial Unicode MS");
        protected Double FontSize { get; } = 12;

        protected Boolean CanvasToImage(Canvas canvas)
        {
            // Null and empty canvases are skipped, as is a canvas whose only child is already an
            // Image, so a second flatten does nothing and returns false.
            if (canvas == null || (canvas.Children.Count == 0) || (canvas.Children.Count <= 1 && canvas.Children[0] is Image)) return false;
            Image image = CanvasToImage(canvas, new Rect(canvas.Margin.Left, canvas.Margin.Top, canvas.ActualWidth, canvas.ActualHeight));
            if (image == null) return false;
            canvas.Children.Clear();
            canvas.Children.Add(image);
            return true;
        }
        protected Image CanvasToImage(Canvas canvas, Rect rect)
        {
            var source = PresentationSource.FromVisual(canvas);
            // Without a presentation source the canvas is not shown in a window, so there is no
            // device transform and null is returned.
            if (source == null || source.CompositionTarget == null) return null;
            var dpiX = 96.0 * source.CompositionTarget.TransformToDevice.M11;
            var dpiY = 96.0 * source.CompositionTarget.TransformToDevice.M22;
            // The size spans the margin offset plus the content, scaled to device pixels: margin
            // left 10 and width 200 at M11 1.25 give ceil(262.5) = 263 pixels and 120 dpi.
            var physicalWidth = System.Convert.ToInt32(Math.Ceiling(rect.Right * source.CompositionTarget.TransformToDevice.M11));
            var physicalHeight = System.Convert.ToInt32(Math.Ceiling(rect.Bottom * source.CompositionTarget.TransformToDevice.M22));

            var renderBitmap = new RenderTargetBitmap(
                                                      physicalWidth,
                                                      physicalHeight,
                                                      dpiX,
                                                      dpiY,
                                                      PixelFormats.Default);

            renderBitmap.Render(canvas);

            var png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(renderBitmap));

            var memoryStream = new MemoryStream();
            png.Save(memoryStream);
            memoryStream.Position = 0;

            var image = new Image();
            // OnLoad decodes the whole stream at creation, so the image no longer reads from the
            // stream afterwards.
            image.Source = BitmapFrame.Create(memoryStream,
                                              BitmapCreateOptions.None,
                                              BitmapCacheOption.OnLoad);
            // Nearest-neighbour scaling keeps the bitmap from being smoothed when it is stretched.
            image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            return image;
        }

    }
}
