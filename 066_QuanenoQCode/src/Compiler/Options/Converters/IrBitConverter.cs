/*
 * Parses an integer and accepts only 4, 8, 12 or 16, mapping each to the IrBit value of that
 * width. A number outside that set and a text that fails to parse both report the same
 * expected-values error.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class IrBitConverter : IOptionValueConverter
    {
        public IrBitConverter()
        {

        }

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            try
            {
                // For example, 10 parses but hits the default case, which returns false before the
                // return true after the switch.
                switch (Quaneno.Core.StringUtils.ParseInteger(value, 1024))
                {
                    case 4:
                        result = IrBit.BIT4;
                        break;
                    case 8:
                        result = IrBit.BIT8;
                        break;
                    case 12:
                        result = IrBit.BIT12;
                        break;
                    case 16:
                        result = IrBit.BIT16;
                        break;
                    default:
                        result = null;
                        ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "4 / 8 / 12 / 16");
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                result = null;
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "4 / 8 / 12 / 16");
                return false;
            }
        }
    }
}
