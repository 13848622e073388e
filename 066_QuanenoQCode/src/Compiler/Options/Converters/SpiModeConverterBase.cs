/*
 * Shares one conversion path among SPI mode options. TryConvertFrom trims and lowercases the text
 * and hands it to the subclass's tryConvert. An UNKNOWN result counts as failure, which reports
 * CONFIG_OPTION_VALUE_NOT_RECOGNIZED and yields null.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Util;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	internal abstract class SpiModeConverterBase : IOptionValueConverter
	{
		protected abstract SpiMode tryConvert(string value);

		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			var v = value.Trim().ToLowerInvariant();
			var r = tryConvert(v);
			if (r != SpiMode.UNKNOWN)
			{
				result = r;
				return true;
			}

			result = null;
			ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED);
			return false;
		}
	}
}
