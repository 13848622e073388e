/*
 * Converts a calibration time option to a whole number of milliseconds, with "disable" giving 0.
 */
using System;
using Quaneno.QCode.Compiler.Options;
using System.Text.RegularExpressions;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class NY9TCalibrationTimeConverter : IOptionValueConverter {
		readonly static Regex reg1 = new Regex(@"^(?<time>[0-9]+(\.[0-9]+)?)s$", RegexOptions.IgnoreCase);
		readonly static Regex reg2 = new Regex(@"^(?<time>[0-9]*)ms$", RegexOptions.IgnoreCase);
		readonly static Regex regNoUnit = new Regex(@"^[0-9]*(\.[0-9]+)$");
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			Match m = null;
			if(string.Compare("disable", value, true) == 0) {
				result = 0;
				return true;
			}
			else if((m = reg1.Match(value)).Success) {
				var s = m.Groups["time"].Value;
				if(s.IndexOf('.') != -1) {
					result = (int)(StringUtils.ParseFloat(s) * 1000);
				}
				else {
					result = StringUtils.ParseInteger(s, 1024) * 1000;
				}
				return true;
			}
			else if((m = reg2.Match(value)).Success) {
				result = StringUtils.ParseInteger(m.Groups["time"].Value, 1024);
				return true;
			}
			else {
				// A number with a decimal point and no unit, such as "0.5", gets the missing-unit
				// error. Every other unmatched text gets the generic not-recognized error.
				if(regNoUnit.IsMatch(value)) {
					ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_WITHOUT_UNIT);
				}
				else {
					ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
				}
				result = null;
				return false;
			}
		}
	}
}
