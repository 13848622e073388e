/*
 * Turns a menu item type parameter into an Image control whose style lowers opacity to 0.5 while
 * the control is disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;
using Quaneno.Util;
using Image = System.Windows.Controls.Image;

namespace Quaneno.SpiEncoder
{
    internal class StringToIconConverter : StringToSourceConverter
    {
        #region Method
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var source = (BitmapImage)base.Convert(value, targetType, parameter, culture);
            if (source != null)
            {
                Style style = new Style(typeof(Image));
                Trigger trigger = new Trigger {Property = UIElement.IsEnabledProperty, Value = false};
                trigger.Setters.Add(new Setter(UIElement.OpacityProperty, 0.5));
                style.Triggers.Add(trigger);
                return new Image { Style = style, Source = source };
            }

            // null comes back only when the base result is null; invalid input gets the base
            // converter's fallback, an empty BitmapImage, and so still produces an Image.
            return null;
        }
        #endregion
    }
}
