/*
 * Abstract base for single-value converters. It stores the fallback result and offers VerifyValue,
 * which rejects null and DependencyProperty.UnsetValue. Deriving from DependencyObject lets
 * subclasses declare dependency properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QSpeech.Core
{
	internal abstract class IValueConverters : DependencyObject, IValueConverter
	{
		/// <summary>初期化
		/// 
		/// </summary>
		/// <param name="defaultValue">デフォルト値</param>
		protected IValueConverters(object defaultValue)
		{
			DefaultValue = defaultValue;
		}

		protected internal object DefaultValue { get; private set; }

		#region interface

		public abstract object Convert(object value, Type targetType,
									   object parameter, CultureInfo culture);

		/// <summary>
		/// Returns null unless a subclass overrides it.
		/// </summary>
		public virtual object ConvertBack(object value, Type targetType,
			object parameter, CultureInfo culture)
		{
			return null;
		}

    protected internal bool VerifyValue(object value)
    {
        if (value == null)
        {
            return false;
        }
		    return (value != DependencyProperty.UnsetValue);
    }
	#endregion
	}
}
