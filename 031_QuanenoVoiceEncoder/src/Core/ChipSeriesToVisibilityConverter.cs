/*
 * Shows an element only when the bound enum value equals the enum in the binding parameter, or any
 * of the enums in an array parameter. It stays Collapsed for non-enum input and for any exception.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.VoiceEncoder.Core
{
    internal class ChipSeriesToVisibilityConverter : IValueConverters
    {
        #region 建構函式
        public ChipSeriesToVisibilityConverter()
            : base(Visibility.Collapsed)
        { }
        #endregion

        #region 轉換函式
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值
            try
            {
                if (!VerifyValue(value) || value.GetType().IsEnum == false) return DefaultValue;

                var paramArray = parameter as Array;
                // A non-array parameter must itself be an enum. Boxed enum Equals needs both the
                // same type and the same value. A null parameter throws here, and the catch turns
                // that into Collapsed.
                if (paramArray == null) return (parameter.GetType().IsEnum && value.Equals(parameter)) ? Visibility.Visible : (object)DefaultValue;

                foreach (var obj in paramArray)
                {
                    // A non-enum element stops the search with Collapsed, even if a later element
                    // would have matched.
                    if (obj.GetType().IsEnum == false) return DefaultValue;


                    if (value.Equals(obj) == true) return Visibility.Visible;
                }

                return DefaultValue;
            }
            catch
            {
                return DefaultValue;
            }

            #endregion
        }
        #endregion
    }
}
