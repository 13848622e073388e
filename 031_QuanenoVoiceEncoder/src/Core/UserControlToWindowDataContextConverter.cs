/*
 * Returns the DataContext of the window that the base converter resolves from the bound value, or
 * the base default when no window is found.
 */
using System;
using System.Globalization;
using System.Windows;



namespace Quaneno.VoiceEncoder.Core
{
	internal class UserControlToWindowDataContextConverter : UserControlToWindowConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Window vl_window = base.Convert(value, targetType, parameter, culture) as Window;
			if (vl_window != null)
			{
				return vl_window.DataContext;
			}
			return DefaultValue;
		}
	}
}
