/*
 * Converts a string to true when it is non-empty. Null, unset, non-string values and "" all give
 * false.
 */
using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows.Data;

  internal class StringToBooleanConverter : IValueConverters
  {
    public StringToBooleanConverter()
      : base(false)
    {
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value) || value == null || value.GetType() != typeof (string))
        return this.DefaultValue;

      try
      {
        // Whitespace counts as content, so " " gives true.
        return !string.IsNullOrEmpty(value as string);
      }
      catch
      {
        return this.DefaultValue;
      }
    }

    #endregion
  }
}
