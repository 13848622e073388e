/*
 * Two-way multi-converter between a key and its display text. values[0] is the key and values[1]
 * is an IDictionary that maps keys to IOptionBase options or plain objects. ConvertBack searches
 * that same dictionary for the text and returns the key together with the dictionary.
 */
using System;
using System.Globalization;
using System.Collections;

namespace Quaneno.VoiceEncoder.Core
{
    internal class EnumListTypeToTextStringConverter : IMultiValueConverters
    {
        #region 成員宣告
        /// <summary>
        /// Holds the dictionary from the latest Convert call. ConvertBack depends on it, so
        /// ConvertBack works only after a Convert, and it always uses the most recent dictionary
        /// seen by this instance.
        /// </summary>
        private IDictionary IDictionaryList;
        #endregion

        #region 建構函式
        public EnumListTypeToTextStringConverter()
            : base(2, null)
        { }
        #endregion

        #region 轉換函式
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            #region 先驗證來源值
            if (!VerifyValues(values)) return DefaultValue;
            #endregion

            try
            {
                #region 取得列舉語言集合
                // Assigned before the null check, so a null list also clears the dictionary that
                // ConvertBack would use. A non-IDictionary throws, and the catch returns null.
                IDictionaryList = (IDictionary)values[1];
                #endregion

                #region 驗證有沒有與來源相符的值
                if (IDictionaryList == null || IDictionaryList.Contains(values[0]) == false) return DefaultValue;
                #endregion

                #region 回傳轉換結果
                var option = IDictionaryList[values[0]] as IOptionBase;
                // Options show their Text. Any other entry value shows its ToString().
                return (option == null) ? IDictionaryList[values[0]].ToString() : option.Text;
                #endregion
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The string cast sits outside the try, so a non-string value throws.
            var text = (string)value;

            if (IDictionaryList == null || text == null) return null;

            try
            {
                foreach (DictionaryEntry de in IDictionaryList)
                {
                    var option = de.Value as IOptionBase;
                    // The first entry in enumeration order whose text matches wins, so duplicate
                    // texts map back to that earlier key. The dictionary is returned as the second
                    // value to fill the second source.
                    if ((option == null) ? de.Value.ToString() == text : option.Text == text) return new object[] { de.Key, IDictionaryList };
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
        #endregion
    }
}
