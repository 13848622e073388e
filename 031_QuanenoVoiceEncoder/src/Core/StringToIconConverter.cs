/*
 * Wraps the bitmap from StringToSourceConverter in an Image whose style halves its opacity while
 * disabled. It returns null when the base gives no bitmap.
 */
using System.Windows;
using System.Windows.Controls;

using Quaneno.VoiceEncoder;

namespace Quaneno.VoiceEncoder.Core
{
    internal class StringToIconConverter : StringToSourceConverter
    {
        public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For null or UnsetValue, the base returns its empty BitmapImage default. That is
            // non-null, so an Image with an empty source still results.
            var bitmapImage = (System.Windows.Media.Imaging.BitmapImage)base.Convert(value, targetType, parameter, culture);

            if (bitmapImage != null)
            {
                // A fresh Style and trigger are built on every call. The trigger sets Opacity to
                // 0.5 whenever IsEnabled is false.
                var style = new Style(typeof(Image));

                var trigger = new Trigger
                {
                    Property = UIElement.IsEnabledProperty,
                    Value = false
                };

                trigger.Setters.Add(new Setter(UIElement.OpacityProperty, 0.5));

                style.Triggers.Add(trigger);

                return new Image { Style = style, Source = bitmapImage };
            }

            return null;
        }
    }
}
