/*
 * Parses a single pin name such as "PA.3" or "pb12" into a PinName. The method is virtual so that
 * ResetPinConverter can accept an extra word before falling back to it.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class PinConverter : IOptionValueConverter {
		/// <summary>
		/// Port letters run from A to H in either case. The dot is optional, and the pin number is
		/// any run of digits.
		/// </summary>
		static Regex pinNameRegex = new Regex(@"^(?<Port>[Pp][a-hA-H])\.?(?<Feet>[0-9]+)$");
		public virtual bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			var text = value.Trim();
			if(!pinNameRegex.IsMatch(text)) {
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Px.n");
				return false;
			}

			var match = pinNameRegex.Match(text);
			if(match.Success) {
				MicronPort port = (MicronPort)(-1);
				int feet;
				var m1 = match.Groups["Port"].Value;
				var m2 = match.Groups["Feet"].Value;
				// Lowercasing lets "PB", "Pb" and "pB" all reach the "pb" case.
				switch(m1.ToLower()) {
					case "pa":
						port = MicronPort.PA;
						break;
					case "pb":
						port = MicronPort.PB;
						break;
					case "pc":
						port = MicronPort.PC;
						break;
					case "pd":
						port = MicronPort.PD;
						break;
					case "pe":
						port = MicronPort.PE;
						break;
					case "pf":
						port = MicronPort.PF;
						break;
					case "pg":
						port = MicronPort.PG;
						break;
					case "ph":
						port = MicronPort.PH;
						break;
					default:
						result = null;
						ec.Add(location, QCodeErrorId.INVALID_PORT, m1);
						return false;
				}
				// For "pc.07" this gives PinName.Get(MicronPort.PC, ParseInteger("07", 1024)). No
				// range check on the pin number is made here.
				feet = StringUtils.ParseInteger(m2, 1024);
				result = PinName.Get(port, feet);
				return true;

			}
			{
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Px.n");
				return false;
			}
		}
	}
}
