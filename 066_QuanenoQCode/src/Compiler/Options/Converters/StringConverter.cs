/*
 * Passes the option text through unchanged as the result, always succeeding and never reporting an
 * error.
 */
using Quaneno.Core;

// ReSharper disable once CheckNamespace
namespace Quaneno.QCode.Compiler.Options.Converters
{
	class StringConverter : IOptionValueConverter
	{
		public bool TryConvertFrom(string value, ITextLocation location, IErrorCollect ec, out object result)
		{
			result = value;
			return true;
		}
	}
}
