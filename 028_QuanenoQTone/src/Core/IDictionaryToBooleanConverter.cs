/*
 * Links a Boolean to one dictionary key. Convert compares the key of the DictionaryEntry parameter
 * with the bound value, and ConvertBack writes that key to the source when the Boolean becomes
 * true.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QTone.Core
{
    internal class IDictionaryToBooleanConverter : IValueConverters
    {
        public IDictionaryToBooleanConverter() : base(false) { }

        public override object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            if (!VerifyValue(value)) return DefaultValue;

            // Unboxing a parameter that is not a DictionaryEntry throws here, outside the try.
            DictionaryEntry p = (DictionaryEntry)parameter;

            try { return object.Equals(p.Key, value); }
            catch { return DefaultValue; }
        }

        public override Object ConvertBack(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            try
            {
                DictionaryEntry p = (DictionaryEntry)parameter;
                // False returns Binding.DoNothing, so clearing one control keeps the key set
                // through another.
                return (Boolean)value == false ? Binding.DoNothing : p.Key;
            }
            catch { return Binding.DoNothing; }
        }
    }
}
