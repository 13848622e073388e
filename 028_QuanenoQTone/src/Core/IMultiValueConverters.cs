/*
 * Base class for the multi-value converters. Each subclass fixes how many bound values it expects
 * and what to return when they cannot be used, and checks them with VerifyValues before
 * converting. ConvertBack gives null unless a subclass overrides it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QTone.Core
{
    internal abstract class IMultiValueConverters : IMultiValueConverter
    {
        protected internal int Length { get; private set; }

        protected internal Object DefaultValue { get; private set; }

        protected IMultiValueConverters(int length, Object defaultValue)
        {
            Length = length;
            DefaultValue = defaultValue;
        }

        public abstract Object Convert(Object[] values, Type targetType,
            Object parameter, CultureInfo culture);

        public virtual Object[] ConvertBack(Object value, Type[] targetTypes,
            Object parameter, CultureInfo culture)
        {
            return null;
        }

        protected internal bool VerifyValues(Object[] values)
        {
            if (values == null || values.Length != Length) return false;

            // A single DependencyProperty.UnsetValue fails the check, while null entries pass, so
            // subclasses still have to handle null.
            return values.All(t => t != DependencyProperty.UnsetValue);
        }
    }
}
