/*
 * Maps a push-pull gain percentage to a PushPullGain value, using a table filled once by the
 * static constructor.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class PushPullGainConverter : IOptionValueConverter {
		static Dictionary<string, PushPullGain> values;
		static PushPullGainConverter() {
			values = new Dictionary<string, PushPullGain>();
			values["100%"] = PushPullGain.GAIN_100P;
			values["83%"] = PushPullGain.GAIN_83P;
			values["66%"] = PushPullGain.GAIN_66P;
			values["50%"] = PushPullGain.GAIN_50P;
		}

		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			// All spaces are stripped, so "83 %" finds the "83%" key. Leaving out the percent sign
			// fails, as does any other number such as "80%".
			var text = value.Replace(" ", "").Trim();

			PushPullGain dv;
			if(values.TryGetValue(text, out dv)) {
				result = dv;
				return true;
			}
			else {
				result = null;
				// The hint is built from the table's keys, so it lists exactly the accepted texts.
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, string.Join(" / ", values.Select(o => o.Key)));
				return false;
			}
		}
	}
}
