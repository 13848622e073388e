/*
 * Base class for the single-value converters. It holds the fallback value that each subclass
 * returns on unusable input and the VerifyValue check that subclasses run first. ConvertBack gives
 * null unless a subclass overrides it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QTone.Core
{
    /// <summary>
    /// Deriving from DependencyObject lets subclasses declare dependency properties, as
    /// StringToSourceConverter does.
    /// </summary>
    internal abstract class IValueConverters : DependencyObject, IValueConverter
    {
        protected internal Object DefaultValue { get; private set; }

        protected IValueConverters(Object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public abstract Object Convert(Object value, Type targetType,
            Object parameter, CultureInfo culture);

        public virtual Object ConvertBack(Object value, Type targetType,
            Object parameter, CultureInfo culture)
        {
            return null;
        }

        protected internal bool VerifyValue(Object value)
        {
            if (value == null) return false;
            return value != DependencyProperty.UnsetValue;
        }
    }
}
