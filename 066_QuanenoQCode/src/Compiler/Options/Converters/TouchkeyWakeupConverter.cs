/*
 * Maps "all" or "pa0", lowercased and trimmed, to a TouchKeyWakup value; any other text reports
 * the expected choices and yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class TouchkeyWakeupConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			switch (value.ToLower().Trim())
			{
				case "all":
					result = TouchKeyWakup.ALL;
					return true;
				case "pa0":
					result = TouchKeyWakup.PA0;
					return true;
				default:
					result = null;
					ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "all / pa0");
					return false;
			}
		}
	}
}
