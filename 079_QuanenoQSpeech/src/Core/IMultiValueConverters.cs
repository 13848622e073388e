/*
 * Abstract base for multi-value converters. It holds the expected value count and the fallback
 * result, and offers index-based checks that subclasses call before casting. ConvertBack returns
 * null unless a subclass overrides it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Quaneno.QSpeech.Core
{
	internal abstract class IMultiValueConverters : IMultiValueConverter
	{
		#region プロパティ

		protected internal int Length { get; private set; }
		protected internal object DefaultValue { get; private set; }
		#endregion

		protected IMultiValueConverters(int length, object defaultValue)
		{
			Length = length;
			DefaultValue = defaultValue;
		}

		#region Convert

		public abstract object Convert(object[] values, Type targetType,
									   object parameter, CultureInfo culture);

		public virtual object[] ConvertBack(object value, Type[] targetTypes,
			object parameter, CultureInfo culture)
		{
			return null;
		}

		protected internal bool VerifyValues(object[] values)
		{
			// With Length 0 only an empty array passes; a single item equal to
			// DependencyProperty.UnsetValue fails the whole set.
			if (values == null || values.Length != Length)
			{
				return false;
			}
			return values.All(t => t != DependencyProperty.UnsetValue);
		}

		protected internal bool VerifyEnumTypes(object[] values, params int[] indexs)
		{
			// Call these only after VerifyValues has confirmed the length; null items are not
			// rejected there, and GetType on one throws.
			return indexs.All(i => values[i].GetType().IsEnum);
		}

		protected internal bool VerifyTypes(object[] values, Type type, params int[] indexs)
		{
			return indexs.All(i => values[i].GetType() == type);
		}

		protected internal bool VerifyInterfaceTypes(object[] values, Type type, params int[] indexs)
		{
			// True when every listed item's runtime type implements the given interface; the
			// double negation reads as "some interface equals type".
			return indexs.All(i => !values[i].GetType().GetInterfaces().All(interfaceType => interfaceType != type));
		}
		#endregion
	}
}
