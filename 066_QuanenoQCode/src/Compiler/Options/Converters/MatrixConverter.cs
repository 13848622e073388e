/*
 * Converts a matrix size written as "<a>x<b>" into a MatrixModel carrying both numbers and the
 * option's location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class MatrixConverter : IOptionValueConverter {
		static Regex regex = new Regex(@"^(\d+)x(\d+)$", RegexOptions.IgnoreCase);

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			var match = regex.Match(value);
			if(!match.Success) {
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				result = null;
				return false;
			}

			// Group 1 is the number before the x and group 2 the one after. The x matches either
			// case, so "8X16" gives MatrixModel(8, 16, location).
			var mo = StringUtils.ParseInteger(match.Groups[1].Value, 1024);
			var mi = StringUtils.ParseInteger(match.Groups[2].Value, 1024);
			result = new MatrixModel(mo, mi, location);
			return true;
		}
	}
}
