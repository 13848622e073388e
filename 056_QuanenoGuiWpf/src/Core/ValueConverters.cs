using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.Gui.Wpf.Core;

/// <summary>
/// Base of the one-way value converters: holds the value returned for unusable input.
/// </summary>
internal abstract class IValueConverters : IValueConverter
{
    protected IValueConverters(object defaultValue)
    {
        DefaultValue = defaultValue;
    }

    protected internal object DefaultValue { get; }

    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => null;

    /// <summary>
    /// Null and the UnsetValue of a binding that has not resolved yet are not usable.
    /// </summary>
    protected internal bool VerifyValue(object value) => value != null && value != DependencyProperty.UnsetValue;
}

/// <summary>
/// Base of the one-way multi-value converters: checks the value count and holds the value
/// returned for unusable input.
/// </summary>
internal abstract class IMultiValueConverters : IMultiValueConverter
{
    protected IMultiValueConverters(int length, object defaultValue)
    {
        Length = length;
        DefaultValue = defaultValue;
    }

    protected internal int Length { get; }

    protected internal object DefaultValue { get; }

    public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

    public virtual object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;

    /// <summary>
    /// True when there are exactly Length values and none is null or an unresolved UnsetValue.
    /// </summary>
    protected internal bool VerifyValues(object[] values)
    {
        return values != null && values.Length == Length && values.All(value => value != null && value != DependencyProperty.UnsetValue);
    }
}

internal class BooleanToNotBooleanConverter : IValueConverters
{
    public BooleanToNotBooleanConverter() : base(false)
    {
    }

    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return VerifyValue(value) && value is bool flag ? !flag : DefaultValue;
    }
}
