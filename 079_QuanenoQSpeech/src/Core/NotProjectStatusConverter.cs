/*
 * Makes an element visible for any bound ViewModelMode other than None. It hides the element for
 * None, for null, unset or non-enum values, and for a failed cast.
 */
using Quaneno.QSpeech.Gui;
using System;
using System.Globalization;
using System.Windows;

namespace Quaneno.QSpeech.Core
{
	internal class NotProjectStatusConverter : IValueConverters
	{
		public NotProjectStatusConverter()
			: base(Visibility.Hidden)
		{
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value) || !value.GetType().IsEnum)
			{
				return DefaultValue;
			}
			try
			{
				var mode = (ViewModelMode)value;
				var visibility = mode == ViewModelMode.None ? Visibility.Hidden : Visibility.Visible;
				return visibility;
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
