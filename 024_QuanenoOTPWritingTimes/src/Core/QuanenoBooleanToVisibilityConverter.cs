/*
 * Converts a bool to Visibility by delegating to WPF's BooleanToVisibilityConverter, which maps
 * true to Visible and false to Collapsed. IsReversed inverts the input first. Null or unset values
 * give Collapsed directly.
 */
using System.Windows;
using Binding=System.Windows.Data.Binding;
using IValueConverter=System.Windows.Data.IValueConverter;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System;
  using System.Globalization;

  internal class QuanenoBooleanToVisibilityConverter : IValueConverters
  {
    public QuanenoBooleanToVisibilityConverter()
      : base(Visibility.Collapsed)
    {
    }

    public bool IsReversed
    {
      get;
      set;
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value))
        return this.DefaultValue;

      // The value must be a boxed bool; there is no try, so any other type throws
      // InvalidCastException here.
      var visibilityControl = (bool) value;

      // For example, with IsReversed true, an input of true becomes false and yields Collapsed.
      if (this.IsReversed)
        visibilityControl = !visibilityControl;

      var visibilityConverter = new System.Windows.Controls.BooleanToVisibilityConverter();

      return visibilityConverter.Convert(
                                        visibilityControl,
                                        targetType,
                                        parameter,
                                        culture
                                       );
    }

    #endregion
  }
}
