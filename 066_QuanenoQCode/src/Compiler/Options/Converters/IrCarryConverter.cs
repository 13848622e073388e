/*
 * Maps low or high, ignoring case and surrounding spaces, to IrCarry.LOW or IrCarry.HIGH. Any
 * other text reports that Low / High was expected.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class IrCarryConverter : IOptionValueConverter
    {
        public IrCarryConverter()
        {

        }

        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            var hackvalue = value.ToLower().Trim();
            switch (hackvalue)
            {
                case "low":
                    result = IrCarry.LOW;
                    break;
                case "high":
                    result =IrCarry.HIGH; 
                    break;
                // Only the default case returns early; both matching cases break to the shared
                // return true.
                default:
                    ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "Low / High");
                    result = null;
                    return false;
            }
            return true;
        }
    }
}
