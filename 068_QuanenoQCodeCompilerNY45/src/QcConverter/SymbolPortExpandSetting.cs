/*
 * Replaces a port or pin symbol name with its value as text, using the symbol service given at
 * construction. Unknown names, and symbols of any other type, give false with a null replacement.
 */
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Transform;
using System;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class SymbolPortExpandSetting : ISymbolPortExpandSetting
    {
        private ISymbolService symbolService;
        public SymbolPortExpandSetting(ISymbolService symbolService)
        {
            this.symbolService = symbolService;
        }
        public bool TryExpandPortSymbol(string symbolName, out string replacedText)
        {
            replacedText = null;
            if (!symbolService.Contains(symbolName))
            {
                return false;
            }
            var symbol = symbolService.GetSymbol(symbolName);
            // Port symbols yield PortValue and Pin symbols yield PinValue, each turned into text
            // with ToString.
            switch (symbol.Type)
            {
                case SymbolType.Port:
                    replacedText = symbol.PortValue.ToString();
                    return true;

                case SymbolType.Pin:
                    replacedText = symbol.PinValue.ToString();
                    return true;

                default:
                    return false;
            }
        }
    }
}
