/*
 * Converts a system clock option such as "12MHz" or "12m" into a SystemClock value. The number
 * must be one of the listed megahertz rates. Text that does not fit the pattern, or that names an
 * unlisted rate such as 10, reports CONFIG_OPTION_VALUE_NOT_RECOGNIZED and yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class SystemClockConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var m = _regex.Match(value);
			if (m.Success == false)
			{
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				return false;
			}

			// The digits are parsed as an integer, so "08MHz" selects the same value as "8MHz".
			switch (int.Parse(m.Groups[1].Value))
			{
				case 1:
					result = SystemClock.MHz_1;
					break;
				case 2:
					result = SystemClock.MHz_2;
					break;
				case 4:
					result = SystemClock.MHz_4;
					break;
				case 6:
					result = SystemClock.MHz_6;
					break;
				case 8:
					result = SystemClock.MHz_8;
					break;
				case 12:
					result = SystemClock.MHz_12;
					break;
				case 16:
					result = SystemClock.MHz_16;
					break;
				case 24:
					result = SystemClock.MHz_24;
					break;
				case 32:
					result = SystemClock.MHz_32;
					break;
				case 40:
					result = SystemClock.MHz_40;
					break;
				case 48:
					result = SystemClock.MHz_48;
					break;
				default:
					result = null;
					ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
					return false;
			}
			return true;
		}

		/// <summary>
		/// Matching ignores case; "hz" is optional but "m" is required and no space is allowed, so
		/// both "12 MHz" and "12000kHz" fail.
		/// </summary>
		private readonly Regex _regex = new Regex("^([0-9]+)m(hz)?$", RegexOptions.IgnoreCase);
	}
}
