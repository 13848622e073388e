/*
 * Flattens a WPF Canvas into a single PNG-backed Image. The one-argument CanvasToImage decides
 * whether flattening is needed. It then asks the two-argument overload to render the canvas at the
 * screen's device scale, and on success replaces all the canvas's children with that one Image. A
 * canvas that holds only an Image is left alone, so repeated calls do not re-render a snapshot of
 * a snapshot. The constructor only forwards the length and default Canvas to the
 * IMultiValueConverters base.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaneno.Quick_IO.Core
{
    internal abstract class AbstractCanvasContent : IMultiValueConverters<Canvas>
    {
        protected AbstractCanvasContent(int length, Canvas defaultValue) : base(length, defaultValue)
        {

        }

        protected bool CanvasToImage(Canvas canvas)
        {
            // Count is tested for zero before Children[0] is read, so the index is never out of
            // range. Null, empty and already-flattened canvases all return false with nothing
            // changed.
            if (canvas is null || canvas.Children.Count == 0 || ((canvas.Children.Count <= 1) && canvas.Children[0] is Image))
                return false;
            // The rectangle starts at the canvas margin and has the canvas's actual size. The
            // overload uses its Right and Bottom edges, so the bitmap covers both the margin
            // offset and the content.
            Image component = CanvasToImage(canvas, new Rect(canvas.Margin.Left, canvas.Margin.Top, canvas.ActualWidth, canvas.ActualHeight));
            if (component != null)
            {
                // Clear runs before Add so that the canvas ends with exactly one child, the
                // snapshot, which the guard above then recognises.
                canvas.Children.Clear();
                canvas.Children.Add(component);
                return true;
            }
            return false;
        }

        protected Image CanvasToImage(Canvas canvas,Rect rect)
        {
            var source = PresentationSource.FromVisual(canvas);
            // A canvas not yet connected to a presentation source, such as one not shown in a
            // window, has no device transform, so null is returned and the caller leaves the
            // canvas as it is.
            if (source?.CompositionTarget is null)
                return null;
            // M11 and M22 are the horizontal and vertical device scale factors. At 150 percent
            // scaling M11 is 1.5, so dpiX = 96 * 1.5 = 144.
            double dpiX = 96.0 * source.CompositionTarget.TransformToDevice.M11;
            double dpiY = 96.0 * source.CompositionTarget.TransformToDevice.M22;
            // Pixel size is the logical right edge times the scale, rounded up. With margin left
            // 10, width 200 and scale 1.5, Right is 210, giving ceil(315) = 315 pixels.
            int width = System.Convert.ToInt32(Math.Ceiling(rect.Right * source.CompositionTarget.TransformToDevice.M11));
            int height = System.Convert.ToInt32(Math.Ceiling(rect.Bottom * source.CompositionTarget.TransformToDevice.M22));
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Default);
            bitmap.Render(canvas);
            PngBitmapEncoder png = new PngBitmapEncoder();
            png.Frames.Add(BitmapFrame.Create(bitmap));
            MemoryStream ms = new MemoryStream();
            png.Save(ms);
            // Save leaves the stream at its end, so it is rewound before decoding, or
            // BitmapFrame.Create would read no data.
            ms.Position = 0;
            // BitmapCacheOption.OnLoad decodes the whole stream while the frame is created, so the
            // image's pixels are held in memory when it is returned.
            Image image = new Image{Source = BitmapFrame.Create(ms,BitmapCreateOptions.None,BitmapCacheOption.OnLoad)};
            // Nearest-neighbour scaling keeps the snapshot's pixels hard-edged when the Image is
            // stretched, instead of blurring them.
            image.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            return image;
        }
    }
}
