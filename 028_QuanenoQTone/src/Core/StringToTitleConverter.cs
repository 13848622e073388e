/*
 * Chooses a title from a Boolean switch and two strings. A false switch gives an empty title;
 * otherwise the first string is used, or the second when the first is empty.
 */
using System;
using System.Globalization;

namespace Quaneno.QTone.Core
{
    internal class StringToTitleConverter : IMultiValueConverters
    {
        public StringToTitleConverter()
            : base(3, string.Empty) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValues(values)) return DefaultValue;

                // A null string has no type, so GetType throws here and the catch gives an empty
                // title.
                if (values[0].GetType() != typeof(Boolean) ||
                    values[1].GetType() != typeof(string) || values[2].GetType() != typeof(string))
                    return DefaultValue;

                Boolean ifText = (Boolean)values[0];
                string firstText = (string)values[1];
                string secondText = (string)values[2];

                if (firstText == null) return DefaultValue;

                return !ifText ? string.Empty : firstText != string.Empty ? firstText : secondText;
            }
            catch { return DefaultValue; }
        }
    }
}
