/*
 * Parses an infrared direction such as "tx", "RX" or "rx + tx" into an IR value. TryConvertFrom
 * wraps the private parser and adds the error report.
 */
using Quaneno.QCode.Compiler.Options;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class IrModeConverter : IOptionValueConverter {
		/// <summary>
		/// Accepts one tx/rx token, or two joined by +, / or a comma. Spaces may follow a token or
		/// the separator, but may not lead the text.
		/// </summary>
		private readonly Regex regex = new Regex(@"^((?<tx1>tx)|(?<rx1>rx))\s*([\+\/,]\s*((?<tx2>tx)|(?<rx2>rx))\s*)?$", RegexOptions.IgnoreCase);

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			if(TryConvert(value, out var u)) {
				result = u;
				return true;
			}
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "RX / TX / RX+TX");
			result = null;
			return false;
		}

		private bool TryConvert(string value, out IR result) {
			result = IR.NOT_SET;
			var match = regex.Match(value);
			if(!match.Success) {
				return false;
			}
			var tx1 = match.Groups["tx1"].Success;
			var tx2 = match.Groups["tx2"].Success;
			var rx1 = match.Groups["rx1"].Success;
			var rx2 = match.Groups["rx2"].Success;
			// Naming one direction twice, as in "tx/tx", satisfies the regex but is refused here.
			if(tx1 && tx2) {
				return false;
			}
			if(rx1 && rx2) {
				return false;
			}

			var ht = tx1 || tx2;
			var hr = rx1 || rx2;

			// Either order of the pair gives RX_TX, so "rx,tx" and "tx+rx" mean the same.
			if(ht && hr) {
				result = IR.RX_TX;
			}
			else if(ht) {
				result = IR.TX;
			}
			else if(hr) {
				result = IR.RX;
			}
			else {
				result = IR.NOT_SET;
			}
			return true;
		}
	}
}
