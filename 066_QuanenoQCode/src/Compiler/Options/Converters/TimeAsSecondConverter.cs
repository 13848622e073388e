/*
 * Reads a time option with an ms or s suffix as seconds, so "250ms" becomes 0.25. The millisecond
 * pattern is tried first, then the second pattern. If neither fits, the text is reported to the
 * error collector, either as a bare number missing its unit or as unrecognised, and the method
 * returns false with a null result.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	/// <summary>
	/// Result is seconds as a double: "20ms" gives 0.02, "1.5s" gives 1.5.
	/// </summary>
	class TimeAsSecondConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var m = msReg.Match(value);
			if (m.Success)
			{
				result = StringUtils.ParseDouble(m.Groups["value"].Value) / 1000;
				return true;
			}
			m = sReg.Match(value);
			if (m.Success)
			{
				result = StringUtils.ParseDouble(m.Groups["value"].Value);
				return true;
			}
			// Only plain digits with an optional fraction count as a missing unit: "250" does,
			// while "250 ms" or "-1s" does not.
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
		/// IgnoreCase also admits "250MS" and "1.5S".
		/// </summary>
		private Regex msReg = new Regex(@"^(?<value>([0-9]+(\.[0-9]+)?))ms$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private Regex sReg = new Regex(@"^(?<value>([0-9]+(\.[0-9]+)?))s$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private Regex regNoUnit = new Regex(@"^[0-9]*(\.[0-9]+)?$", RegexOptions.Singleline);
	}
}
