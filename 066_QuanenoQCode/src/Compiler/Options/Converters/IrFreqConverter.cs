/*
 * Turns an infrared-frequency option text into an IrFreq value. When it can't, it reports
 * CONFIG_OPTION_VALUE_EXPECTED through ec.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class IrFreqConverter : IOptionValueConverter {
		readonly Regex regex = new Regex(@"^(?<VALUE>[0-9]+(\.[0-9]+)?)k?$", RegexOptions.IgnoreCase);
		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			var match = regex.Match(value.Trim());
			if(match.Success) {
				// The digits are compared as exact text, with or without the trailing k. "38.5k"
				// and "38.5" both give KHZ_38_5, but "38.50k" matches the regex and still falls to
				// default.
				switch(match.Groups["VALUE"].Value) {
					case "55.5":
						result = IrFreq.KHZ_55_5;
						break;
					case "38.5":
						result = IrFreq.KHZ_38_5;
						break;
					case "125":
						result = IrFreq.KHZ_125;
						break;
					default:
						result = null;
						ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "38.5k / 55.5k");
						return false;
				}
				return true;
			}
			else if(string.Compare("disable", value, true) == 0) {
				result = IrFreq.DISABLE;
				return true;
			}
			else {
				result = null;
				ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "38.5k / 55.5k");
				return false;
			}
		}
	}
}
