/*
 * Maps an LDO voltage text such as "3.3v" or "1.8 V" to a LdoVoltage value by looking its number
 * up in a fixed table.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Options;
using System.Linq;
using System.Text.RegularExpressions;

namespace Quaneno.QCode.Compiler.Options.Converters {
	class LdoVoltageConverter : IOptionValueConverter {
		struct kvp_t {
			public string text;
			public LdoVoltage value;
		}
		/// <summary>
		/// Both the lookup and the error hint come from this table, so a new entry is accepted and
		/// listed in the hint at once. The current hint is "3.3v / 2.5v / 1.8v".
		/// </summary>
		kvp_t[] map = new kvp_t[] {
			new kvp_t(){text = "3.3", value=LdoVoltage.V3_3 },
			new kvp_t(){text = "2.5", value=LdoVoltage.V2_5 },
			new kvp_t(){text = "1.8", value=LdoVoltage.V1_8 },
		};

		private readonly Regex re = new Regex(@"^(?<VAL>\d+(\.\d+)?)\s*v$", RegexOptions.IgnoreCase);

		public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, IErrorCollect ec, out object result) {
			var m = re.Match(value);
			if(m.Success) {
				var x = m.Groups["VAL"].Value;
				foreach(var y in map) {
					// This is an exact string compare, so "3.30v" or "3v" match the pattern yet
					// still fail.
					if(y.text == x) {
						result = y.value;
						return true;
					}
				}
			}
			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED,
				string.Join(" / ", map.Select(o => o.text + "v")));
			return false;

		}
	}
}
