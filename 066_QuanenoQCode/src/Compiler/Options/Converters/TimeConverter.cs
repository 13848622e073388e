/*
 * Converts a time option to whole milliseconds. An integer with "ms" is taken as is, and a number
 * with "s", which may have a fraction, is multiplied by 1000 and truncated, e.g. "1.25s" gives
 * 1250. Bare numbers are reported as missing a unit and other text as unrecognized; both cases
 * yield null.
 */
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class TimeConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var m = msReg.Match(value);
			if (m.Success)
			{
				result = StringUtils.ParseInteger(m.Groups["value"].Value);
				return true;
			}
			var m1 = sReg.Match(value);
			if (m1.Success)
			{
				result = (int)(StringUtils.ParseFloat(m1.Groups["value"].Value) * 1000);
				return true;
			}
			if (regNoUnit.IsMatch(value))
			{
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_WITHOUT_UNIT);
			}
			else
			{
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			}
			result = null;
			return false;
		}

		/// <summary>
		/// Only whole numbers are allowed before "ms", so "1.5ms" is reported as unrecognized.
		/// </summary>
		static Regex msReg = new Regex(@"^(?<value>\d+)ms$", RegexOptions.IgnoreCase);
		static Regex sReg = new Regex(@"^(?<value>\d+(\.\d+)?)s$", RegexOptions.IgnoreCase);
		static readonly Regex regNoUnit = new Regex(@"^\d*(\.\d*)?$", RegexOptions.Singleline);
	}
}
