/*
 * Accepts any integer StringUtils.TryParseInteger can read that is zero or more; negative or
 * unreadable text reports that a positive number was expected.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class UnsignedIntegerConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			int v;
			if (StringUtils.TryParseInteger(value, out v))
			{
				if (v >= 0)
				{
					result = v;
					return true;
				}
			}

			// On failure the result is 0 rather than null.
			result = 0;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "positive number");
			return false;
		}
	}
}
