/*
 * Base for the multi-binding converters. Each subclass fixes how many bound values it expects and
 * what to return when the input is unusable. VerifyValues accepts only a non-null array of exactly
 * that length in which no item is DependencyProperty.UnsetValue. ConvertBack returns null unless a
 * subclass overrides it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Quaneno.SpiEncoder.Core
{
    internal abstract class IMultiValueConverters : System.Windows.Data.IMultiValueConverter
    {
        protected IMultiValueConverters(int length, object defaultValue)
        {
            this.Length = length;
            this.DefaultValue = defaultValue;
        }
        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);
        public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
        protected internal int Length { get; }
        protected internal object DefaultValue { get; private set; }

        protected internal bool VerifyValues(object[] values)
        {
            if (values is null || values.Length != Length)
            {
                return false;
            }
            return values.All(t => t != System.Windows.DependencyProperty.UnsetValue);
        }
    }
}
