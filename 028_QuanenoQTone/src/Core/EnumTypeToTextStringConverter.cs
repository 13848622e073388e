/*
 * Shows the display text for a key looked up in a bound dictionary and maps edited text back to
 * that key. Convert takes the key and the dictionary, keeps the dictionary, and returns the
 * entry's IOptionBase text or its ToString. ConvertBack searches the kept dictionary, so it
 * depends on Convert having run first.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class EnumTypeToTextStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// Holds the dictionary from the latest Convert call; until it is set, ConvertBack returns
        /// null.
        /// </summary>
        private IDictionary IDictionaryList { get; set; }

        public EnumTypeToTextStringConverter() : base(2, null) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values)) return DefaultValue;
            try
            {
                IDictionaryList = values[1] as IDictionary;
                if (IDictionaryList == null || !IDictionaryList.Contains(values[0])) return DefaultValue;
                IOptionBase item = IDictionaryList[values[0]] as IOptionBase;
                return item == null ? IDictionaryList[values[0]].ToString() : item.Text;
            }
            catch { return DefaultValue; }
        }

        public override Object[] ConvertBack(Object value, Type[] targetTypes,
            Object parameter, CultureInfo culture)
        {
            string text = (string)value;
            if (IDictionaryList == null || text == null) return null;
            try
            {
                foreach (DictionaryEntry item in IDictionaryList)
                {
                    IOptionBase option = item.Value as IOptionBase;
                    // Texts are compared with the same rule Convert uses, so when texts repeat the
                    // first matching entry wins; its key and the dictionary go back to the two
                    // bindings.
                    if ((option == null ? item.Value.ToString() : option.Text) == text)
                    {
                        return new[] { item.Key, IDictionaryList };
                    }
                }
            }
            catch { return null; }

            return null;
        }
    }
}
