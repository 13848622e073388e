/*
 * Abstract base for these converters. It holds the fallback DefaultValue that subclasses return
 * when they cannot convert. ConvertBack returns null unless a subclass overrides it. VerifyValue
 * rejects null and DependencyProperty.UnsetValue. Deriving from DependencyObject lets subclasses
 * declare dependency properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.OTP_Writing_Times.Core
{
  internal abstract class IValueConverters : DependencyObject, IValueConverter
  {
    protected internal object DefaultValue { get; private set; }

    protected IValueConverters(object defaultValue)
    {
      this.DefaultValue = defaultValue;
    }

    #region IValueConverter Members

    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return null;
    }

    #endregion

    protected internal bool VerifyValue(object value)
    {
      if (value == null)
        return false;

      // Reference comparison against WPF's UnsetValue sentinel, which a binding passes when its
      // source yields no value.
      return value != DependencyProperty.UnsetValue;
    }
  }
}
