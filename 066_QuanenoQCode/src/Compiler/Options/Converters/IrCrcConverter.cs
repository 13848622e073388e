/*
 * Maps 2, 4, 8 or disable, compared as lowercased and trimmed text, to an IrCrc value. An unknown
 * text is reported as not recognized, with the allowed list. An exception inside the try reports
 * that the list was expected instead.
 */
using System;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.Options.Converters
{
    class IrCrcConverter : IOptionValueConverter
    {
        public bool TryConvertFrom(string value, Quaneno.Core.ITextLocation location, QCode.Compiler.IErrorCollect ec, out object result)
        {
            try
            {
                var hackvalue = value.ToLower().Trim();
                // This is a text comparison, not parsing, so 02 or 4.0 fall to the default case.
                switch (hackvalue)
                {
                    case "2":
                        result = IrCrc.BIT2;
                        break;
                    case "4":
                        result = IrCrc.BIT4;
                        break;
                    case "8":
                        result = IrCrc.BIT8;
                        break;
                    case "disable":
                        result = IrCrc.DISABLE;
                        break;
                    default:
                        result = null;
                        ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_NOT_RECOGNIZED, "2 / 4 / 8 / Disable");
                        return false;
                }
                return true;
            }
            catch (Exception e)
            {
                result = null;
                ec.Add(location, QCodeErrorId.CONFIG_OPTION_VALUE_EXPECTED, "2 / 4 / 8 / Disable");
                return false;
            }
        }
    }
}
