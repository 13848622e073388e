/*
 * Converts a record algorithm option: any RecordAlgorithm member name ignoring case, or the
 * aliases "SBC-1" and "ADPCM5". Other text reports the expected names and yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class RecordAlgorithmConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			RecordAlgorithm r;
			// Enum.TryParse is tried first, so numeric text is also taken as a member value.
			if (System.Enum.TryParse(value, true, out r))
			{
				result = r;
				return true;
			}

			if (string.Compare("sbc-1", value, true) == 0)
			{
				result = RecordAlgorithm.SBC1;
				return true;
			}

			if (string.Compare("adpcm5", value, true) == 0)
			{
				result = RecordAlgorithm.ADPCM;
				return true;
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "SBC-1 / ADPCM / KRecord");
			return false;
		}
	}
}
