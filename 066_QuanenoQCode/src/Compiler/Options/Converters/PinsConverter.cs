/*
 * Parses a comma-separated pin list into a PinsModel holding one PinModel per name, each tied to
 * the span of its own text. The first pin comes from group T1 and the rest from the repeated
 * captures of Tn. Commas are captured separately in C so that empty entries can be pointed at.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Options;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class PinsConverter : IOptionValueConverter {
		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			result = CreatePinsModel(ec, value, location);
			return (result != null);
		}
		private static PinsModel CreatePinsModel(IErrorCollect ec, string text, ITextLocation loc) {
			// Spaces may surround names and commas but may not sit inside a name. So "PA1 PB2"
			// fails here, while "PA1 , PB2" passes.
			var match = Regex.Match(text, @"^\s*(?<T1>[^\s,]*)\s*((?<C>,)\s*(?<Tn>[^\s,]*)\s*)*$", RegexOptions.IgnoreCase);
			if(!match.Success) {
				ec.Add(loc, QCodeErrorId.PARSE_ERROR);
				return null;
			}
			var m = new PinsModel();
			m.Location = loc;

			var g1 = match.Groups["T1"];
			ITextLocation vl1 = new OffsetColumnTextLocation(loc, g1.Index, g1.Length);
			var pm1 = CreateSinglePin(g1.Value, vl1);
			if(pm1 == null) {
				ec.Add(vl1, QCodeErrorId.PARSE_ERROR_WITH_REASON, "Invalid pin.");
				return null;
			}
			m.AddPin(pm1);

			int index = -1;
			foreach(Capture cap in match.Groups["Tn"].Captures) {
				index++;
				// An empty entry is only reported, not fatal: parsing goes on and the model is
				// still returned.
				if(cap.Length == 0) {
					ReportErrorOnRedundantComma(ec, loc, match.Groups["C"].Captures, index);
				}
				else {
					var tl = new OffsetColumnTextLocation(loc, cap.Index, cap.Length);
					var pm = CreateSinglePin(cap.Value, tl);
					// The first bad name stops everything and returns null, dropping any pins
					// already added.
					if(pm == null) {
						ec.Add(tl, QCodeErrorId.PARSE_ERROR_WITH_REASON, "Invalid pin.");
						return null;
					}
					m.AddPin(pm);
				}
			}
			return m;
		}

		private static PinModel CreateSinglePin(string text, ITextLocation loc) {
			PinName pn;
			try {
				// Any exception from PinName.Get becomes a null return, which the caller reports
				// as "Invalid pin.".
				pn = PinName.Get(text);
			}
			catch {
				return null;
			}
			return new PinModel(pn, loc);
		}

		private static void ReportErrorOnRedundantComma(IErrorCollect ec, ITextLocation loc, CaptureCollection commaCollection, int commaIndex) {
			Capture c;
			// Tn capture k follows comma k, so the error points at the next comma when there is
			// one. In "PA1,,PB2", empty capture 0 reports the comma at index 4. In "PA1," there is
			// no next comma, so comma 0 itself is reported.
			if(commaCollection.Count > commaIndex + 1) {
				c = commaCollection[commaIndex + 1];
			}
			else {
				c = commaCollection[commaIndex];
			}
			ITextLocation tl = new OffsetColumnTextLocation(loc, c.Index, c.Length);
			ec.Add(tl, QCodeErrorId.PARSE_ERROR_WITH_EXTRA_COMMA);
		}
	}
}
