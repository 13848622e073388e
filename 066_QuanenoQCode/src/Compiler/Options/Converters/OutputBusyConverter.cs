/*
 * Finds the PinOutputBusy value whose QcText equals the option text, ignoring case. If none
 * matches, it reports an error suggesting "Low / High".
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class OutputBusyConverter : IOptionValueConverter {
		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			// Values are tried in the order Enum.GetValues returns them, which is sorted by
			// underlying value. The first equal text wins.
			foreach(var v in Enum.GetValues(typeof(PinOutputBusy))) {
				if(string.Compare(v.QcText(), value, true) == 0) {
					result = v;
					return true;
				}
			}
			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Low / High");
			return false;
		}
	}
}
