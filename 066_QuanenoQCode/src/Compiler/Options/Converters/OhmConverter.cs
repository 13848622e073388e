/*
 * Reads a resistance such as "470ohm" or "470 Ohm" and returns the whole number of ohms.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class OhmConverter : IOptionValueConverter {
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			var regex = new Regex(@"^(?<NUM>\d+)\s*ohm$", RegexOptions.IgnoreCase);
			var match = regex.Match(value);
			if(!match.Success) {
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				result = null;
				return false;
			}

			// Any exception raised while reading the digits is reported with the same error as a
			// pattern mismatch. The method then returns false instead of throwing.
			try {
				var v = match.Groups["NUM"].Value;
				result = StringUtils.ParseInteger(v, 1024);
				return true;
			}
			catch(Exception) {
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				result = null;
				return false;
			}
		}
	}
}
