/*
 * Turns a port name from PA to PH, in any case and with surrounding spaces, into a MicronPort
 * value.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class PortConverter : IOptionValueConverter {
		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			var v = value.Trim().ToLower();
			switch(v) {
				case "pa":
					result = MicronPort.PA;
					break;
				case "pb":
					result = MicronPort.PB;
					break;
				case "pc":
					result = MicronPort.PC;
					break;
				case "pd":
					result = MicronPort.PD;
					break;
				case "pe":
					result = MicronPort.PE;
					break;
				case "pf":
					result = MicronPort.PF;
					break;
				case "pg":
					result = MicronPort.PG;
					break;
				case "ph":
					result = MicronPort.PH;
					break;

				default:
					result = null;
					// The error carries the trimmed, lowercased text, so " PZ " is reported as
					// "pz".
					ec.Add(location, QCodeErrorId.INVALID_PORT, v);
					return false;
			}
			return true;
		}
	}
}
