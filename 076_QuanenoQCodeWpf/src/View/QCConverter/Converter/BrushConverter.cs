/*
 * Value converter that maps an IOPinUsedType value to a fixed pale brush for binding. A null
 * value, or a type with no entry in the table, gives null, and ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.View.QCConverter.Converter;

internal class BrushConverter : IValueConverter
{
  public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  {
    if (value == null)
    {
      return null;
    }
    // A non-null value that is not an IOPinUsedType makes this cast throw.
    var type = (IOPinUsedType)value;

    if (_dict.ContainsKey(type))
    {
      return _dict[type];
    }
    return null;
  }

  public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  {
    throw new NotSupportedException();
  }

  /// <summary>
  /// Static table shared by all instances; any type not listed here converts to null.
  /// </summary>
  private static readonly Dictionary<IOPinUsedType, Brush> _dict = new Dictionary<IOPinUsedType, Brush>
    {
      {IOPinUsedType.InputDigital,  Brushes.Ivory},
      {IOPinUsedType.OutputDigitalImpulse, Brushes.Honeydew },
      {IOPinUsedType.OutputDigitalHigh, Brushes.MintCream },

      {IOPinUsedType.OutputAnalogColorR,  Brushes.Khaki},
      {IOPinUsedType.OutputAnalogColorG,  Brushes.LightCyan},
      {IOPinUsedType.OutputAnalogColorB,  Brushes.Lavender },

      {IOPinUsedType.OutputAnalogBrightness,  Brushes.PaleGoldenrod },
    };
}
