/*
 * Builds section size text from a size, an int mute length and a radix. A non-zero mute is written
 * first as "mute+", then the size follows with Unit.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Quaneno.QSpeech.Core
{
	internal class IntegerToSectionMuteSizeConverter : IMultiValueConverters
	{
		#region プロパティ

		public string Unit { get; set; }

		#endregion

		public IntegerToSectionMuteSizeConverter()
			: base(3, string.Empty)
		{
			Unit = string.Empty;
		}

		public override object Convert(object[] values, Type targetType,
									   object parameter, CultureInfo culture)
		{
			if (!VerifyValues(values) || !VerifyEnumTypes(values, 2) || !VerifyTypes(values, typeof(int), 1))
			{
				return DefaultValue;
			}
			var mute = (int)values[1];
			var radix = (RadixType)values[2];

			var text = string.Empty;
			//[Note] ０であれば表示しない
			if (mute != 0)
			{
				text += new IntegerToSectionBaseMuteConverter().Convert(new object[] { mute, radix }, targetType, parameter, culture).ToString();
			}
			var sizeConverter = new IntegerToSizeConverter { Unit = Unit };
			// For example, size 32, mute 16, Hex and Unit "B" give "10H+20HB"; the mute part never
			// carries Unit.
			text += sizeConverter.Convert(new[] { values[0], radix }, targetType, parameter, culture);
			return text;
		}
	}
}
