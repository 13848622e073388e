/*
 * Maps a key to display text through a dictionary passed in with it, and maps the text back to its
 * key. Convert remembers the dictionary in a field, and ConvertBack searches that same dictionary.
 * ConvertBack therefore needs a prior Convert, and it uses whichever dictionary was converted last
 * on this instance.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// Enumeration Text Type to Dislay Text String
    /// </summary>
    internal class EnumListTypeToTextStringConverter : IMultiValueConverters
    {
        /// <summary>
        /// Shared by every binding that uses this converter instance, and overwritten on each
        /// Convert.
        /// </summary>
        private IDictionary IDictionaryList;

        #region Constructor

        public EnumListTypeToTextStringConverter() : base(2, null) { }

        #endregion

        #region Implementation of IMultiValueConverters

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!VerifyValues(values))
                return DefaultValue;

            try
            {
                IDictionaryList = (IDictionary)values[1];
                // A missing key or a null dictionary gives DefaultValue; a non-dictionary in
                // values[1] throws and also gives DefaultValue.
                if (IDictionaryList == null || !IDictionaryList.Contains(values[0]))
                    return DefaultValue;

                // IOptionBase entries show their Text; other entries show ToString().
                return IDictionaryList[values[0]] is IOptionBase value ?
                    value.Text : IDictionaryList[values[0]].ToString();
            }
            catch
            {
                return DefaultValue;
            }
        }

        /// <summary>
        /// Returns the matching key together with the dictionary, so both bound sources are written
        /// back.
        /// </summary>
        public override object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            string text = (string)value;
            if (IDictionaryList == null || text == null)
                return null;

            try
            {
                foreach (DictionaryEntry row in IDictionaryList)
                {
                    // The first entry in enumeration order whose text matches wins. A null entry
                    // value throws, which makes the result null.
                    if (row.Value is IOptionBase valueRow ? valueRow.Text == text : row.Value.ToString() == text)
                        return new[] { row.Key, IDictionaryList };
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
