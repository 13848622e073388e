/*
 * Extends PinConverter so the reset pin option also accepts "disable", in any case and with
 * surrounding spaces.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class ResetPinConverter : PinConverter {
		public override bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			// Disabled is returned as success with a null result. So for this option, result !=
			// null can't serve as the success test.
			if(string.Compare("disable", value.Trim(), true) == 0) {
				result = null;
				return true;
			}
			return base.TryConvertFrom(value, location, ec, out result);
		}
	}
}
