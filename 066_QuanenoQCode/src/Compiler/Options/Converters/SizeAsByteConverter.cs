/*
 * Converts a size with a byte or bit unit, such as "64kb" or "512kbit", into a number of bytes,
 * using powers of 1024.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Options;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class SizeAsByteConverter : IOptionValueConverter {
		static Regex regex = new Regex(@"^(?<NUM>\d+)(?<UNIT>(k|m|g)?b(it)?)$", RegexOptions.IgnoreCase);
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			var match = regex.Match(value);
			if(!match.Success) {
				// Here failure sets result to 0 rather than null.
				result = 0;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				return false;
			}

			var size = StringUtils.ParseInteger(match.Groups["NUM"].Value, 1024);
			var unit = match.Groups["UNIT"].Value;
			// The pattern lets only b, bit and their k, m and g forms through, and each one has a
			// case below. Bit units multiply first and then divide by 8, so "16kbit" gives 16 *
			// 1024 / 8 = 2048.
			switch(unit.ToLower()) {
				case "kb":
					size *= 1024;
					break;
				case "mb":
					size *= 1024 * 1024;
					break;
				case "gb":
					size *= 1024 * 1024 * 1024;
					break;

				case "bit":
					size /= 8;
					break;
				case "kbit":
					size *= 1024;
					size /= 8;
					break;
				case "mbit":
					size *= 1024 * 1024;
					size /= 8;
					break;
				case "gbit":
					size *= 1024 * 1024 * 1024;
					size /= 8;
					break;

				case "b":
					break;
			}
			result = size;
			return true;
		}
	}
}
