/*
 * Turns enable or disable, in any letter case, into an OptionSwitch value.
 */
using Quaneno.QCode.Compiler.Options;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class OptionSwitchConverter : IOptionValueConverter {
		readonly static Regex enableRegex = new Regex("^enable$", RegexOptions.IgnoreCase);
		readonly static Regex disableRegex = new Regex("^disable$", RegexOptions.IgnoreCase);

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			// Both patterns are anchored and the value is not trimmed. So " enable" or "enabled"
			// fall through to the error, which suggests "Enable / Disable".
			if(enableRegex.IsMatch(value)) {
				result = OptionSwitch.Enable;
				return true;
			}
			else if(disableRegex.IsMatch(value)) {
				result = OptionSwitch.Disable;
				return true;
			}
			else {
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Enable / Disable");
				return false;
			}
		}
	}
}
