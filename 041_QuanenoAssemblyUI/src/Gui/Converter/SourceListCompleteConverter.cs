/*
 * Binding converter that sums AsmPercentage over a list of InputFile and scales the sum by 0.9. It
 * returns 0 for anything that is not such a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using Quaneno.Assembly.UI.ViewModel;

namespace Quaneno.Assembly.UI.Gui.Converter
{
	class SourceListCompleteConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var list = value as IList<InputFile>;
			if (list == null) return 0;
			var file = list.Sum(f => f.AsmPercentage);
			// For example, two files at 50 each give 90.
			return file * 0.9;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Returns the value unchanged.
			return value;
		}
	}
}
