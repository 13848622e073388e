/*
 * Builds a recommended chip caption from six bound values: text, a chip flag, a size, a limit and
 * an XmlDataProvider at index 4; index 5 is not read. If the size fits the limit, it puts the
 * provider's RecommendedTitle text before the base class's "IC:"/"OTP:" label. Otherwise it shows
 * the NoRecommendedICTitle text. Failed checks or any exception give an empty string.
 */
using System;
using System.Windows.Data;
using Quaneno.QSpeech.Factory;
using System.Globalization;

namespace Quaneno.QSpeech.Core
{
	internal class RecommendedChipEnumToTextStringConverter : ChipEnumToTextStringConverter
	{
		/// <summary>コンバートして返す
		/// 
		/// </summary>
		/// <param name="values">コンバートする値</param>
		/// <param name="targetType">返す型</param>
		/// <param name="parameter">パラメータ</param>
		/// <param name="culture">国</param>
		/// <returns>コンバートした値</returns>
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				if (values.Length != 6 || !VerifyTypes(values, typeof(bool), 1) || !VerifyTypes(values, typeof(int), 2, 3) || !VerifyTypes(values, typeof(XmlDataProvider), 4))
				{
					return string.Empty;
				}
				var text = System.Convert.ToString(values[0]);
				var chip = (bool)values[1];
				var size = (int)values[2];
				var rom = (int)values[3];
				var xmlDataProvider = (XmlDataProvider)values[4];

				string formattedString;
				if (size <= rom)
					formattedString = string.Format("{0} {1}", GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//RecommendedTitle"), base.Convert(new object[] { text, !chip }, targetType, parameter, culture));
				else
					formattedString = GuiFactory.GetXmlDataProviderString(xmlDataProvider, "//NoRecommendedICTitle") ?? "";

				return formattedString;
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
