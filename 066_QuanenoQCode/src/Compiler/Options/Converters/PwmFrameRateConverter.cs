/*
 * Converts a PWM frame rate option into a PWMFrameRate value. It tries the enum's own texts first
 * and then a few plain numeric aliases.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Options;
using Quaneno.QCode.Compiler.Util;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class PwmFrameRateConverter : IOptionValueConverter {
		public bool TryConvertFrom(string v, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			var value = v.ToLower();
			var pwmFrameRateValues = Enum.GetValues(typeof(PWMFrameRate)).OfType<PWMFrameRate>();
			foreach(var v1 in pwmFrameRateValues) {
				var s = v1.QcText();
				if(value == s) {
					result = v1;
					return true;
				}
			}

			// Hertz counts act as aliases. The exact "3906" and the rounded "3900" both give
			// HW_3_9KHZ, and likewise "7812" and "7800" give HW_7_8KHZ. 62500 has only the one
			// form.
			switch(value) {
				case "3906":
				case "3900":
					result = PWMFrameRate.HW_3_9KHZ;
					return true;
				case "7812":
				case "7800":
					result = PWMFrameRate.HW_7_8KHZ;
					return true;
				case "62500":
					result = PWMFrameRate.HW_62_5KHZ;
					return true;
			}

			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			result = null;
			return false;
		}
	}
}
