/*
 * Shows a range element only when the range that applies is non-empty. The third bound Boolean
 * picks the string range when true and the dictionary range when false.
 */
using System;
using System.Collections;
using System.Windows;

namespace Quaneno.QTone.Core
{
    internal class SentenceRangeToVisibilityConverter : IMultiValueConverters
    {
        public SentenceRangeToVisibilityConverter() :
            base(3, Visibility.Collapsed) { }

        public override Object Convert(Object[] values, Type targetType,
            Object parameter, System.Globalization.CultureInfo culture)
        {
            if (!VerifyValues(values)) return DefaultValue;

            IDictionary dictionaryRange = values[0] as IDictionary;
            String stringRange = values[1] as String;
            Boolean unHookType = (Boolean)values[2];

            // Example: false with a dictionary of 3 entries gives Visible even when the string is
            // empty, and true with an empty string gives Collapsed whatever the dictionary holds.
            Int32 dictionaryRangeLength = unHookType ? 0 : dictionaryRange == null ? 0 : dictionaryRange.Count;
            Int32 stringRangeLength = !unHookType ? 0 : string.IsNullOrEmpty(stringRange) ? 0 : stringRange.Length;

            if (dictionaryRangeLength == 0 && stringRangeLength == 0) return Visibility.Collapsed;

            return Visibility.Visible;
        }
    }
}
