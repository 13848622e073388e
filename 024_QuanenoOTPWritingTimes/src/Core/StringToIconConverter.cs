/*
 * Wraps the BitmapImage from StringToSourceConverter in a new Image. The Image's style drops
 * opacity to 0.5 while IsEnabled is false.
 */
using System.Windows;
using Binding=System.Windows.Data.Binding;
using IValueConverter=System.Windows.Data.IValueConverter;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;

  internal class StringToIconConverter : StringToSourceConverter
  {
    #region IValueConverter Members

    public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // For null or unset values the base returns its DefaultValue, an empty BitmapImage, so that
      // case still produces an Image.
      var bitmapImage = (BitmapImage) base.Convert(value, targetType, parameter, culture);

      if (bitmapImage != null)
      {
        // A new Style and Trigger are built on each call, so no two images share a style instance.
        var menuItemStyle = new Style(typeof (Image));
        var trigger = new Trigger {Property = UIElement.IsEnabledProperty, Value = false};
        trigger.Setters.Add(new Setter(UIElement.OpacityProperty, 0.5));
        menuItemStyle.Triggers.Add(trigger);
        return new Image
                 {
                   Style = menuItemStyle,
                   Source = bitmapImage
                 };
      }
      return null;
    }

    #endregion
  }
}
