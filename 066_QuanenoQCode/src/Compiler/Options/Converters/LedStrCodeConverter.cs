/*
 * Reads a LED string code written as H<high>_L<low>, such as "H10_L20", into a LedStrCodeModel.
 * The model holds one high part followed by one low part, each with its own location.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class LedStrCodeConverter : IOptionValueConverter {
		readonly Regex regex = new Regex(@"^(H(?<HIGH>[0-9]+))_(L(?<LOW>[0-9]+))$", RegexOptions.IgnoreCase);

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			result = null;
			var match = regex.Match(value);
			// The value is not trimmed, so a stray space anywhere fails the pattern. The failure
			// is reported as a plain PARSE_ERROR with no hint.
			if(match.Success==false) {
				ec.Add(location, QCodeErrorId.PARSE_ERROR);
				return false;
			}
			// Each number's location is built from the outer location plus its group's Index and
			// Length within value. For "H10_L20", the high digits sit at offset 1 with length 2,
			// and the low digits at offset 5 with length 2.
			var n1i = StringUtils.ParseInteger(match.Groups["HIGH"].Value, 1024);
			var n1loc = new OffsetColumnTextLocation(location, match.Groups["HIGH"].Index, match.Groups["HIGH"].Length);
			var n2i = StringUtils.ParseInteger(match.Groups["LOW"].Value, 1024);
			var n2loc = new OffsetColumnTextLocation(location, match.Groups["LOW"].Index, match.Groups["LOW"].Length);

			var model = new LedStrCodeModel();
			model.Add(new LedStrCodePartModel() { Time = new Compiler.NumberModel(n1i, n1loc), IsHigh = true });
			model.Add(new LedStrCodePartModel() { Time = new Compiler.NumberModel(n2i, n2loc), IsHigh = false });
			model.Location = location;

			result = model;
			return true;
		}
	}
}
