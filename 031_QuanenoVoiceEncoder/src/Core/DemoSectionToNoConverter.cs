/*
 * Shows a section's 1-based position in its collection; for example, the third section gives "3".
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;




namespace Quaneno.VoiceEncoder.Core
{
	internal class DemoSectionToNoConverter : IMultiValueConverters
	{
		public DemoSectionToNoConverter()
			: base(2, string.Empty)
		{
		}

		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (!VerifyValues(values)) return DefaultValue;

				var vl_Collection = values[0] as ObservableCollection<Quaneno.Audio.Gui.Core.Section>;
				var vl_Section = values[1] as Quaneno.Audio.Gui.Core.Section;

				if (vl_Collection == null || vl_Section == null) return DefaultValue;

				// A section not found in the collection has index -1, so it shows "0".
				return string.Format("{0}", vl_Collection.IndexOf(vl_Section) + 1);
			}
			catch
			{
				return DefaultValue;
			}
		}
	}
}
