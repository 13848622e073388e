/*
 * Parses a UART direction such as "tx", "RX" or "rx / tx" into a UartMode value. TryConvertFrom
 * wraps the private parser and adds the error report.
 */
using Quaneno.QCode.Compiler.Options;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class UartModeConverter : IOptionValueConverter {
		/// <summary>
		/// One or two tx/rx tokens, joined by +, / or a comma. Spaces may come after a token or the
		/// separator, but not before the first token.
		/// </summary>
		private readonly Regex regex = new Regex(@"^((?<tx1>tx)|(?<rx1>rx))\s*([\+\/,]\s*((?<tx2>tx)|(?<rx2>rx))\s*)?$", RegexOptions.IgnoreCase);

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			if(TryConvert(value, out var u)) {
				result = u;
				return true;
			}
			ec.Add(location,  QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "RX / TX / RX+TX");
			result = null;
			return false;
		}

		private bool TryConvert(string value, out UartMode result) {
			// tx+tx w
			// rx+rx w
			// rx, tx r
			result = UartMode.DISABLE;
			var match = regex.Match(value);
			if(!match.Success) {
				return false;
			}
			var tx1 = match.Groups["tx1"].Success;
			var tx2 = match.Groups["tx2"].Success;
			var rx1 = match.Groups["rx1"].Success;
			var rx2 = match.Groups["rx2"].Success;
			// A repeated direction, as in "tx+tx", gets past the regex and is turned down here.
			if(tx1 && tx2) {
				return false;
			}
			if(rx1 && rx2) {
				return false;
			}

			var ht = tx1 || tx2;
			var hr = rx1 || rx2;

			// Either order of the pair gives RX_TX.
			if(ht && hr) {
				result = UartMode.RX_TX;
			}
			else if(ht) {
				result = UartMode.TX;
			}
			else if(hr) {
				result = UartMode.RX;
			}
			else {
				result = UartMode.DISABLE;
			}
			return true;
		}
	}
}
