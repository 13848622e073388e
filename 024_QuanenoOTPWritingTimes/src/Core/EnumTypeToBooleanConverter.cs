/*
 * Two-way enum converter. Convert returns true when the bound value equals the enum parameter.
 * ConvertBack returns the parameter when true and Binding.DoNothing when false, so unchecking
 * leaves the source as it was.
 */
using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows.Data;

  internal class EnumTypeToBooleanConverter : IValueConverters
  {
    public EnumTypeToBooleanConverter()
      : base(false)
    {
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value))
        return this.DefaultValue;

      var ch = (Enum) parameter;

      try
      {
        // Object.Equals on boxed enums is false when the two enum types differ, even if their
        // numbers match.
        return Equals(ch, value);
      }
      catch
      {
        return this.DefaultValue;
      }
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      try
      {
        var e = (Enum) parameter;
        // A non-bool value or a non-enum parameter throws and is caught, giving DoNothing.
        return (bool) value == false ? Binding.DoNothing : e;
      }
      catch
      {
        return Binding.DoNothing;
      }
    }

    #endregion
  }
}
