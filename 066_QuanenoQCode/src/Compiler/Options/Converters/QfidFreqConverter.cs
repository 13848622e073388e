/*
 * Converts a frequency option into a QfidFreq value. It accepts "disable" in any case, or a number
 * with an "Hz" or "kHz" suffix that names 125 kHz or 530 kHz. Any other text reports
 * CONFIG_OPTION_VALUE_NOT_RECOGNIZED and yields null.
 */
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class QfidFreqConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			if (string.Compare("disable", value, true) == 0)
			{
				result = QfidFreq.DISABLE;
				return true;
			}

			var m = _regex.Match(value);
			if (m.Success == false)
			{
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				result = null;
				return false;
			}

			var kOrEmpty = m.Groups["K"].Value;
			var numText = m.Groups["FREQ"].Value;
			// Without "k" the number is read in hertz, so only "125000Hz" and "530000Hz" succeed
			// here.
			if (string.IsNullOrEmpty(kOrEmpty))
			{
				switch (int.Parse(numText))
				{
					case 125000:
						result = QfidFreq.FREQ_125KHZ;
						return true;
					case 530000:
						result = QfidFreq.FREQ_530KHZ;
						return true;
				}
			}
			else
			{
				// With "k" the digits are compared as text, so "125kHz" matches but "0125kHz"
				// falls through to the error.
				switch (numText)
				{
					case "125":
						result = QfidFreq.FREQ_125KHZ;
						return true;
					case "530":
						result = QfidFreq.FREQ_530KHZ;
						return true;
				}
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			return false;
		}

		/// <summary>
		/// Spaces or tabs may sit between number and unit, e.g. "530 kHz"; the case of the unit is
		/// ignored.
		/// </summary>
		readonly Regex _regex = new Regex("^(?<FREQ>[0-9]+)[ \t]*(?<K>k?)hz$", RegexOptions.IgnoreCase);
	}
}
