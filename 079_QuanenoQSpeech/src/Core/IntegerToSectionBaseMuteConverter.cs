/*
 * Formats a non-zero int mute length in the given radix through IntegerToSizeConverter and appends
 * "+"; for example, 16 in Hex gives "10H+". Zero and invalid input give an empty string. The "+"
 * lets the result lead a size text.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Quaneno.QSpeech.Core
{
	internal class IntegerToSectionBaseMuteConverter : IMultiValueConverters
	{
		public IntegerToSectionBaseMuteConverter()
			: base(2, string.Empty)
		{
		}

		public override object Convert(object[] values, Type targetType,
			object parameter, CultureInfo culture)
		{
			if (!VerifyValues(values) || !VerifyEnumTypes(values, 1) || !VerifyTypes(values, typeof(int), 0))
			{
				return DefaultValue;
			}
			var mute = (int)values[0];
			var radix = (RadixType)values[1];
			return (mute == 0) ? string.Empty : new IntegerToSizeConverter().Convert(new object[] { mute, radix }, targetType, parameter, culture) + "+";
		}
	}
}
