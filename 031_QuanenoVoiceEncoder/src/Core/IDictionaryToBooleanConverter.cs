/*
 * Binds a selection value to a checkbox-like boolean. The result is true when the value equals the
 * Key of the DictionaryEntry passed as parameter. ConvertBack writes that key back only when
 * checked; unchecking returns Binding.DoNothing, so the source keeps its value.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.VoiceEncoder.Core
{
    internal class IDictionaryToBooleanConverter : IValueConverters
    {
        #region 建構函式

        public IDictionaryToBooleanConverter() : base(false) { }

        #endregion 

        #region 轉換函式

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值

            if (!VerifyValue(value)) return DefaultValue;

            #endregion

            #region 先把儲存的資料取出
            // The DictionaryEntry unbox sits outside the try, so a missing or different parameter
            // throws here.
            var dic = (System.Collections.DictionaryEntry)parameter;
            #endregion

            #region 先驗證轉換
            try
            {
                // The static object.Equals calls the key's own Equals, so a boxed enum key matches
                // only a value of the same enum type and value.
                return Equals(dic.Key, value);
            }
            catch
            {
                return DefaultValue;
            }
            #endregion
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證轉換
            try
            {
                var dic = (System.Collections.DictionaryEntry)parameter;
                // A non-bool value or a bad parameter makes the cast throw, and the catch answers
                // DoNothing.
                return (bool)value ? dic.Key : Binding.DoNothing;
            }
            catch
            {
                return Binding.DoNothing;
            }
            #endregion
        }

        #endregion
    }
}
