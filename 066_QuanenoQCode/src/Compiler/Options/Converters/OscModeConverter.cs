/*
 * Maps an oscillator mode name to an OscMode value by a linear search through a fixed text table.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Options;
using System;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class OscModeConverter : IOptionValueConverter {
		struct kvp_t {
			public string text;
			public OscMode value;

			public kvp_t(OscMode value, string text) {
				this.text = text;
				this.value = value;
			}
		}

		/// <summary>
		/// Several texts share one value. Every way of writing EXT and INT with a comma or plus
		/// gives EXTERNAL, and all three RC names give EXTERNAL_OSCILLATOR.
		/// </summary>
		kvp_t[] values = new kvp_t[] {
			new kvp_t(OscMode.INTERNAL_EXTERNAL_HIGH_SPEED,"E_HXT"),
			new kvp_t(OscMode.INTERNAL_EXTERNAL_LOW_SPEED,"E_LXT"),
			new kvp_t(OscMode.INTERNAL_EXTERNAL_OSCILLATOR,"E_XT"),
			new kvp_t(OscMode.INTERNAL,"INT"),
			new kvp_t(OscMode.EXTERNAL,"EXT"),
			new kvp_t(OscMode.EXTERNAL,"EXT,INT"),
			new kvp_t(OscMode.EXTERNAL,"EXT+INT"),
			new kvp_t(OscMode.EXTERNAL,"INT,EXT"),
			new kvp_t(OscMode.EXTERNAL,"INT+EXT"),
			new kvp_t(OscMode.EXTERNAL_OSCILLATOR,"I_HRC"),
			new kvp_t(OscMode.EXTERNAL_OSCILLATOR,"I_LRC"),
			new kvp_t(OscMode.EXTERNAL_OSCILLATOR,"IRC"),
		};

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result) {
			// Every space is removed first, so "int + ext" becomes "int+ext" and then matches the
			// table ignoring case.
			var text = value.Replace(" ", "").Trim();

			foreach(var kvp in values) {
				if(text.Equals(kvp.text, StringComparison.OrdinalIgnoreCase)) {
					result = kvp.value;
					return true;
				}
			}
			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			return false;
		}
	}
}
