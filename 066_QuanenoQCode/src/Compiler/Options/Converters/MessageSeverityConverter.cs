/*
 * Accepts error, warning or none in any letter case and returns the matching MessageSeverity.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Options;
using System;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class MessageSeverityConverter : IOptionValueConverter {
		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			// QCode3, Option, Show 規則能解讀的值只會有 error, warning, none 三種，省去自動匹配的程式碼
			if(string.Equals(value, "error", StringComparison.OrdinalIgnoreCase)) {
				result = MessageSeverity.Error;
				return true;
			}
			if(string.Equals(value, "warning", StringComparison.OrdinalIgnoreCase)) {
				result = MessageSeverity.Warning;
				return true;
			}
			if(string.Equals(value, "none", StringComparison.OrdinalIgnoreCase)) {
				result = MessageSeverity.None;
				return true;
			}
			// On failure, result is still set to MessageSeverity.None rather than null. Only the
			// return value tells a bad text apart from an explicit "none".
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Error / Warning / None");
			result = MessageSeverity.None;
			return false;
		}

	}
}
