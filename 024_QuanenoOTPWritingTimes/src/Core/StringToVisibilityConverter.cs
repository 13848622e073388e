/*
 * Returns Visible only for a non-empty string. Null, unset, non-string values and "" give
 * Collapsed.
 */
using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows;
  using System.Windows.Data;

  internal class StringToVisibilityConverter : IValueConverters
  {
    public StringToVisibilityConverter()
      : base(Visibility.Collapsed)
    {
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value) || value == null || value.GetType() != typeof (string))
        return this.DefaultValue;

      try
      {
        // Whitespace-only strings count as non-empty and give Visible.
        return string.IsNullOrEmpty(value as string) ? this.DefaultValue : Visibility.Visible;
      }
      catch
      {
        return this.DefaultValue;
      }
    }

    #endregion
  }
}
