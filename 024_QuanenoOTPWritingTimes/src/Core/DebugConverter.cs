/*
 * Pass-through converter: both directions return the incoming value unchanged and ignore target
 * type, parameter and culture.
 */
using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows.Data;

  internal class DebugConverter : IValueConverter
  {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }

    #endregion
  }
}
