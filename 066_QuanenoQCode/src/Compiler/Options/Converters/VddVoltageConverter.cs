/*
 * Maps "3V" or "3.0V" style text to V3_0 and "4.5V" or "4.50V" to V4_5; other text reports the
 * expected "3.0v / 4.5v" and yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class VddVoltageConverter : IOptionValueConverter
	{
		/// <summary>
		/// Any number of trailing zeros is allowed, but no spaces, and only the "V" may be either
		/// case.
		/// </summary>
		private static Regex v30Regex = new Regex(@"^3(\.0+)?[Vv]$");
		private static Regex v45Regex = new Regex(@"^4\.5(0+)?[Vv]$");

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			if (v30Regex.IsMatch(value)) 
			{
				result = VddVoltage.V3_0;
				return true;
			}
			if (v45Regex.IsMatch(value))
			{
				result = VddVoltage.V4_5;
				return true;
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "3.0v / 4.5v");
			return false;
		}
	}
}
