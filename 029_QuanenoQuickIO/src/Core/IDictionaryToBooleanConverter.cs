/*
 * Lets several controls share one bound value. Each control passes a DictionaryEntry as its
 * parameter and is on when the entry's Key equals the value, and switching it on writes that Key
 * back.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Quaneno.Quick_IO.Core
{
    internal class IDictionaryToBooleanConverter : IValueConverters<bool>
    {
        public IDictionaryToBooleanConverter() : base(false)
        {

        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (!VerifyValue(value) || parameter == null)
                {
                    return DefaultValue;
                }

                // A parameter that is not a DictionaryEntry throws on this unbox and ends in the
                // catch, giving false. The static Equals also copes with a null Key.
                var stateType = (DictionaryEntry)parameter;
                return Equals(stateType.Key, value);
            }
            catch
            {
                return DefaultValue;
            }
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (parameter == null || value == null)
                {
                    return Binding.DoNothing;
                }

                var stateType = (DictionaryEntry)parameter;
                // Only a true value writes back. False gives Binding.DoNothing, so a control being
                // switched off leaves the source unchanged.
                return !(bool)value ? Binding.DoNothing : stateType.Key;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }
    }
}
