/*
 * Checks a language menu item by comparing the current culture's name with the MenuItemType passed
 * as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Quaneno.Audio.Gui.Core;



namespace Quaneno.VoiceEncoder.Core
{
	[ValueConversion(typeof(CultureInfo), typeof(Boolean))]
	internal class CultureInfoToBooleanConverter : IValueConverters
	{
		public CultureInfoToBooleanConverter()
			: base(false)
		{
		}

		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!VerifyValue(value)) return DefaultValue;
			object vl_ReValue;
			try
			{
				var vl_cultureInfo = (CultureInfo)value;
				// A non-enum parameter gives false; a null parameter throws here and also ends as
				// false through the catch.
				if (!parameter.GetType().IsEnum)
				{
					vl_ReValue = DefaultValue;
				}
				else
				{
					switch (vl_cultureInfo.Name)
					{
						case "zh-TW":
						{
							vl_ReValue = (MenuItemType)parameter == MenuItemType.TraditionalChinese;
							break;
						}
						case "zh-CN":
						{
							vl_ReValue = (MenuItemType)parameter == MenuItemType.SimplifiedChinese;
							break;
						}
						// Every culture other than zh-TW and zh-CN counts as English, so fr-FR,
						// for example, checks the English item.
						case "en-US":
						default:
						{
							vl_ReValue = (MenuItemType)parameter == MenuItemType.English;
							break;
						}
					}
				}
			}
			catch
			{
				vl_ReValue = DefaultValue;
			}
			return vl_ReValue;
		}
	}
}
