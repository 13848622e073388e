/*
 * Converts a time option to whole microseconds, trying a "us", "ms" and "s" suffix in that order;
 * only the "ms" and "s" forms may carry a decimal fraction. A plain number is reported as missing
 * its unit, anything else as unrecognized, and both cases yield null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	/// <summary>
	/// 時間オプション共通コンバーター。
	/// 単位付きオプションは単位に応じて自動変換。
	/// </summary>
	class TimeAsUsConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var m = usReg.Match(value);
			if (m.Success)
			{
				result = StringUtils.ParseInteger(m.Groups["value"].Value);
				return true;
			}
			m = msReg.Match(value);
			if (m.Success)
			{
				var v = StringUtils.ParseDouble(m.Groups["value"].Value);
				// Scaling then casting truncates toward zero, e.g. "1.5ms" gives 1500 and
				// "0.0005ms" gives 0.
				result = (int)(v * 1000);
				return true;
			}
			m = sReg.Match(value);
			if (m.Success)
			{
				result = (int)(StringUtils.ParseDouble(m.Groups["value"].Value) * 1000 *1000);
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

		private Regex usReg = new Regex("^(?<value>[0-9]+)us$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private Regex msReg = new Regex(@"^(?<value>([0-9]+(\.[0-9]+)?))ms$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private Regex sReg = new Regex(@"^(?<value>([0-9]+(\.[0-9]+)?))s$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		/// <summary>
		/// Matches digits with an optional fraction such as "2.5", and also the empty string.
		/// </summary>
		private Regex regNoUnit = new Regex(@"^[0-9]*(\.[0-9]+)?$", RegexOptions.Singleline);
	}
}
