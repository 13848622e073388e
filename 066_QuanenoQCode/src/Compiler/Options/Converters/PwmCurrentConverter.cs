/*
 * Maps normal, large or ultra, in any case and with surrounding spaces, to a PwmCurrent value.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class PwmCurrentConverter : IOptionValueConverter {
		static Dictionary<string, PwmCurrent> values;
		static PwmCurrentConverter() {
			values = new Dictionary<string, PwmCurrent>();
			values["normal"] = PwmCurrent.NORMAL;
			values["large"] = PwmCurrent.LARGE;
			// The key "ultra" stands for ULTRA_LARGE. "ultra large" and "ultralarge" are not keys
			// and fail.
			values["ultra"] = PwmCurrent.ULTRA_LARGE;
		}

		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			var v = value.ToLower().Trim();
			PwmCurrent dv;
			if(values.TryGetValue(v, out dv)) {
				result = dv;
				return true;
			}
			else {
				result = null;
				// This error carries no list of the accepted words.
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				return false;
			}
		}
	}
}
