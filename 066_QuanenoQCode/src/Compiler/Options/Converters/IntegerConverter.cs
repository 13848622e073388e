/*
 * Parses any integer option through StringUtils.ParseInteger and turns any exception it throws
 * into a number-expected error with a null result.
 */
using System;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class IntegerConverter : IOptionValueConverter
    {
        public IntegerConverter()
        {

        }

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            try
            {
                // The value is passed untrimmed; any handling of spacing is left to ParseInteger.
                result = Quaneno.Core.StringUtils.ParseInteger(value, 1024);
                return true;
            }
            catch (Exception e)
            {
                result = null;
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "number");
                return false;
            }
        }
    }
}
