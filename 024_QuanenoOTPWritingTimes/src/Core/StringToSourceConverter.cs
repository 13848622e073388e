/*
 * Turns a MenuItemType converter parameter into a BitmapImage. It gets the icon name from
 * MenuItemWords.GetResourceIconName, then calls GuiFactory.StringToBitmapImage with the optional
 * decode sizes. DecodePixelHeight and DecodePixelWidth are dependency properties, so XAML can set
 * them. The bound value is only checked for null or unset and otherwise ignored.
 */
using System.Windows;
using Binding=System.Windows.Data.Binding;
using IValueConverter=System.Windows.Data.IValueConverter;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System;
  using System.Globalization;
  using Quaneno.OTP_Writing_Times.Factory;
  using Quaneno.Util;

  internal class StringToSourceConverter : IValueConverters
  {
    /// <summary>
    /// Registered with a null default, meaning no decode height is requested.
    /// </summary>
    public static DependencyProperty DecodePixelHeightProperty = DependencyProperty.Register
      (
       "DecodePixelHeight", typeof (int?), typeof (StringToSourceConverter),
       new PropertyMetadata(null)
      );

    public static DependencyProperty DecodePixelWidthProperty = DependencyProperty.Register
      (
       "DecodePixelWidth", typeof (int?), typeof (StringToSourceConverter),
       new PropertyMetadata(null)
      );

    public StringToSourceConverter()
      : base(new System.Windows.Media.Imaging.BitmapImage())
    {
      this.DecodePixelHeight = null;
      this.DecodePixelWidth = null;
    }

    public int? DecodePixelHeight
    {
      get
      {
        return (int?) this.GetValue(DecodePixelHeightProperty);
      }
      set
      {
        this.SetValue(DecodePixelHeightProperty, value);
      }
    }

    public int? DecodePixelWidth
    {
      get
      {
        return (int?) this.GetValue(DecodePixelWidthProperty);
      }
      set
      {
        this.SetValue(DecodePixelWidthProperty, value);
      }
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value))
        return this.DefaultValue;

      return
        GuiFactory.StringToBitmapImage(MenuItemWords.GetResourceIconName((MenuItemType) parameter), this.DecodePixelHeight, this.DecodePixelWidth);
    }

    #endregion
  }
}
