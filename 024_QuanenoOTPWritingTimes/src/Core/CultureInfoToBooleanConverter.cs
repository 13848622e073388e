/*
 * Reports whether the bound CultureInfo matches the language MenuItemType given as the converter
 * parameter. Null or unset values, a null parameter, and any mismatch all give false.
 */
using System;
using System.Globalization;

namespace Quaneno.OTP_Writing_Times.Core
{
  using System.Windows.Data;

  internal class CultureInfoToBooleanConverter : IValueConverters
  {
    public CultureInfoToBooleanConverter()
      : base(false)
    {
    }

    #region IValueConverter Members

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (!this.VerifyValue(value) || parameter == null)
        return this.DefaultValue;

      try
      {
        var culInfo = value as CultureInfo;

        // A parameter that is not an enum gives false. An enum of a type other than MenuItemType
        // fails its cast, and the catch also turns that into false.
        if (culInfo != null && parameter.GetType().IsEnum)
        {
          switch (culInfo.Name)
          {
            case "en-US":
            // Default shares the en-US branch. For example, fr-FR returns true only for
            // MenuItemType.English.
            default:
              if ((MenuItemType) parameter == MenuItemType.English)
                return true;
              break;
            case "zh-TW":
              if ((MenuItemType) parameter == MenuItemType.TraditionalChinese)
                return true;
              break;
            case "zh-CN":
              if ((MenuItemType) parameter == MenuItemType.SimplifiedChinese)
                return true;
              break;
          }
        }
      }
      catch
      {
        return this.DefaultValue;
      }

      // Reached whenever the culture did not match the parameter.
      return this.DefaultValue;
    }

    #endregion
  }
}
