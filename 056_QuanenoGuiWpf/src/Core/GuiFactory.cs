/*
 * Small conversion extensions: a resource name to a bitmap, a color string to a Color, and any
 * object to the Window that hosts it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Quaneno.Gui.Properties;

namespace Quaneno.Gui.Wpf.Core;

internal static class GuiFactory
{
    /// <summary>
    /// Looks the name up as a stream in the project resources and returns null when it is absent. A
    /// decode height or width scales the image while decoding; giving only one of them keeps the
    /// aspect ratio. The stream must be set between BeginInit and EndInit.
    /// </summary>
    internal static BitmapImage StringToBitmapImage(this string data, int? decodePixelHeight = default,
        int? decodePixelWidth = default)
    {
        var resourceStream = Properties.Resources.ResourceManager.GetStream(data);

        if (resourceStream == null) return null;

        var bitmap = new BitmapImage();

        bitmap.BeginInit();
        bitmap.StreamSource = resourceStream;
        if (decodePixelHeight != null)
            bitmap.DecodePixelHeight = decodePixelHeight.Value;
        if (decodePixelWidth != null)
            bitmap.DecodePixelWidth = decodePixelWidth.Value;
        bitmap.EndInit();

        return bitmap;
    }
    /// <summary>
    /// Accepts any text WPF's ColorConverter parses, such as color names or # forms. A parsed value
    /// that is not a Color gives White, and unparsable text makes ConvertFromString throw.
    /// </summary>
    internal static Color StringToColor(this string data)
    {
        if (ColorConverter.ConvertFromString(data) is Color color)
        {
            return color;
        }

        return Colors.White;
    }
    
    /// <summary>
    /// Returns null for any object that is not a DependencyObject.
    /// </summary>
    internal static Window GetWindow(this object obj)
    {
        return obj is DependencyObject depObject ? Window.GetWindow(depObject) : null;
    }
}
