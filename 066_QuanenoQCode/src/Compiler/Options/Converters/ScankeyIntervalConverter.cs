/*
 * Converts a key scan interval to an integer, taking digits with or without an "ms" suffix,
 * ignoring case. On failure it yields null and reports whether the text was bare digits or
 * unrecognized.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters
{
	class ScankeyIntervalConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var m = regex.Match(value);
			if (m.Success)
			{
				try
				{
					// int.Parse throws for digit strings too large for int. That exception is
					// swallowed, so such input falls through to the error report below.
					var time = int.Parse(m.Groups["TIME"].Value);
					result = time;
					return true;
				}
				catch
				{
					//ignore
				}
			}
			result = null;

			if (regNoUnit.IsMatch(value))
			{
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_WITHOUT_UNIT);
			}
			else
			{
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			}
			return false;
		}

		static Regex regex = new Regex("^(?<TIME>[0-9]+)(ms)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		static readonly Regex regNoUnit = new Regex("^[0-9]+$", RegexOptions.Singleline); //数字のみ
	}
}
