/*
 * Maps a bound element to its hosting Window through Window.GetWindow. Returns null for null or
 * unset values, for values that are not a DependencyObject, and for elements not hosted in a
 * window.
 */
using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows;
  using System.Windows.Data;

  internal class UserControlToWindowConverter : IValueConverters
  {
    public UserControlToWindowConverter()
      : base(null)
    {
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value))
        return this.DefaultValue;

      try
      {
        var userControl = value as DependencyObject;
        return userControl == null ? this.DefaultValue : Window.GetWindow(userControl);
      }
      catch
      {
        // Any exception from the lookup is swallowed and gives null.
        return this.DefaultValue;
      }
    }

    #endregion
  }
}
